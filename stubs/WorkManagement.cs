// Stand-in for the WorkManagement module (namespace Welririx.WorkManagement): labour costs, cost
// distribution types and the resource-usage costing helpers.
using System;
using Welririx.Core;
using Welririx.AssetManagement;
using Welririx.UI.Web;

namespace Welririx.WorkManagement
{
    public enum DistributionType
    {
        ByEntity,
        ByLength,
        ByArea
    }

    public interface ILaborCost
    {
        IJobClassification JobClassification { get; }
        Result CalculateHoursWorked(double hoursWorked, int days, int percentageHours, ref double hoursRegular);
    }

    public class ResourceUsageParams
    {
        public string EmployeeID { get; set; }
        public string JobClass { get; set; }
        public string ContractorID { get; set; }
        public int ContractKey { get; set; }
        public int LineItemKey { get; set; }
        public int RateKey { get; set; }
        public bool VariableRate { get; set; }
        public string EquipmentAssetID { get; set; }
        public string EquipmentType { get; set; }
        public string OperatorID { get; set; }
        public string ToolCode { get; set; }
        public string ExtraItemCode { get; set; }
        public double Usage { get; set; }
        public double TotalUsage { get; set; }
        public string Comments { get; set; }
    }

    public static class ResourceUsageUtils
    {
        public delegate Result AddUsageRecord(DateTime chargeStart, DateTime chargeEnd, double days, double percentageHours, ResourceUsageParams parameters);

        /// <summary>
        /// Splits a charge range into days: the record callback runs once a day with that day's start
        /// and end (the day at the charge times), the number of days and the day's share of the hours.
        /// </summary>
        public static Result ResourceUsageDateAndTimeCosting(DateTime chargeDate, DateTime chargeDateEnd, DateTime chargeTime, DateTime chargeTimeEnd, ResourceUsageParams parameters, AddUsageRecord addRecord, CurrentUserInfo user)
        {
            Result result = Result.Success;
            DateTime last = chargeDateEnd < chargeDate ? chargeDate.Date : chargeDateEnd.Date;
            int days = (int)(last - chargeDate.Date).TotalDays + 1;
            TimeSpan from = chargeTime == DateTime.MinValue ? TimeSpan.Zero : chargeTime.TimeOfDay;
            TimeSpan to = chargeTimeEnd == DateTime.MinValue ? new TimeSpan(0, 23, 59, 59, 999) : chargeTimeEnd.TimeOfDay;
            for (int i = 0; i < days && result.IsSuccess; i++)
            {
                DateTime day = chargeDate.Date.AddDays(i);
                result += addRecord(day + from, day + to, days, 1.0 / days, parameters);
            }
            return result;
        }

        /// <summary>The part of a usage that falls on one day.</summary>
        public static Result CalculateUsagePercentage(double usage, double days, double percentageHours, out double result)
        {
            result = usage * percentageHours;
            return Result.Success;
        }
    }
}
