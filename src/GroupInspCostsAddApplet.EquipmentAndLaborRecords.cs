using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.AssetManagement;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.WorkManagement;

namespace Welririx.AssetManagement {
    public partial class GroupInspCostsAddApplet : VisualApplet {

        /// <summary>
        /// add a fleet equipment usage record
        /// </summary>
        /// <param name="fleetUnitID"></param>
        /// <param name="equipmentType"></param>
        /// <param name="operatorID"></param>
        /// <param name="usage"></param>
        /// <param name="totalUsage"></param>
        /// <param name="comments"></param>
        /// <returns></returns>
        Result AddNewFleetEquipmentUsage(string fleetUnitID, string equipmentType, string operatorID, double usage, double totalUsage, string comments) {
            // Adding stops at the first failed check of the charge fields. In that case the
            // persisted ranges are left as they are.
            Result result = Result.Success;

            //get the persist date fields
            IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
            IGroupInspectionLaborCost chargeTimeRange = CompList.GetById<IGroupInspectionLaborCost>("persist2");

            //validate charge card fields on Additional fields tab
            result = CheckChargeFields(true);
            if (result.IsSuccess) {
                // Passes the persisted date range and time range, read after the charge fields
                // were checked, to the full overload.
                result = AddNewFleetEquipmentUsage(fleetUnitID, equipmentType, operatorID, usage, totalUsage, comments,
                    chargeDateRange.ChargeDateTime, chargeDateRange.ChargeDateTimeEnd, chargeTimeRange.ChargeDateTime, chargeTimeRange.ChargeDateTimeEnd);
            }

            return result;
        }

        //--------------------------------------------------------------------
        // method declarations

        /// <summary>
        /// add a fleet equipment usage record
        /// </summary>
        /// <param name="fleetUnitID"></param>
        /// <param name="equipmentType"></param>
        /// <param name="operatorID"></param>
        /// <param name="usage"></param>
        /// <param name="totalUsage"></param>
        /// <param name="comments"></param>
        /// <param name="ChargeDate"></param>
        /// <param name="ChargeDateEnd"></param>
        /// <param name="ChargeTime"></param>
        /// <param name="ChargeTimeEnd"></param>
        /// <returns></returns>
        Result AddNewFleetEquipmentUsage(string fleetUnitID, string equipmentType, string operatorID, double usage, double totalUsage, string comments, DateTime ChargeDate, DateTime ChargeDateEnd, DateTime ChargeTime, DateTime ChargeTimeEnd) {
            Result result = Result.Success;
            IGroupInspectionFleetEquipmentCostCollection feqColl = CompList.GetById<IGroupInspectionFleetEquipmentCostCollection>("FleetEquipmentInspectionCostCollection");
            IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
            IGroupInspectionLaborCost chargeTimeRange = CompList.GetById<IGroupInspectionLaborCost>("persist2");


            ResourceUsageParams feqParams = new ResourceUsageParams();
            feqParams.EquipmentAssetID = fleetUnitID;
            feqParams.EquipmentType = equipmentType;
            feqParams.OperatorID = operatorID;
            feqParams.Usage = usage;
            feqParams.TotalUsage = totalUsage;
            feqParams.Comments = comments;
                                    
            // A single named transaction wraps every record added over the date and time range. If
            // any record fails, all of them are rolled back together.
            result += feqColl.BeginTransaction(CostTransactionName);

            if (result.IsSuccess) {
                // Calls the record callback once for each slice of the charge range, passing that
                // slice's start, end, day count and share of hours.
                result += ResourceUsageUtils.ResourceUsageDateAndTimeCosting(ChargeDate, ChargeDateEnd, ChargeTime, ChargeTimeEnd, feqParams, AddFleetEquipmentUsageRecord, CurrentUser);
            }

            if (result.IsSuccess) {
                result += feqColl.CommitTransaction(CostTransactionName);

                //reload the collection of fleet equipment costs
                result += feqColl.Load();

                //Call to update Labor usage
                if (fleetUnitID.Length > 0) {
                    result += OnFEQChange();
                }
            }
            else {
                result += feqColl.RollBackTransaction(CostTransactionName);
            }

            //if state indicates the Hide Charge end date checkbox is unchecked then reset ChargeDateTimeEnd in relevant persist
            if ((string)GetStateValue("DateChargeTo") == "No") {
                chargeDateRange.ChargeDateTimeEnd = DateTime.MinValue;
            }

            //if state indicates the Hide Charge card time checkbox is unchecked then reset ChargeDateTime and ChargeDateTimeEnd in relevant persist
            if ((string)GetStateValue("TimeCharge") == "No") {
                chargeTimeRange.ChargeDateTime = DateTime.MinValue;
                chargeTimeRange.ChargeDateTimeEnd = DateTime.MinValue;
            }

            return result;
        }

        /// <summary>
        /// Creates and initialises a new fleet equipment cost record
        /// </summary>
        /// <param name="chargeStart"></param>
        /// <returns></returns>
        Result AddFleetEquipmentUsageRecord(DateTime chargeStart, DateTime chargeEnd, double days, double percentageHours, ResourceUsageParams feqParams
        ) {

            Result result = Result.Success;
            IGroupInspectionFleetEquipmentCost feqCost = NewComponent<IGroupInspectionFleetEquipmentCost>();
            IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
            Welririx.AssetManagement.Fleet.IFleetEquipment feq = NewComponent<Welririx.AssetManagement.Fleet.IFleetEquipment>();
            IGroupInspectionFleetEquipmentCost instanceTemplate = CompList.GetById<IGroupInspectionFleetEquipmentCost>("FleetEquipmentInspectionCost");

            // An empty unit ID skips loading, so the unit stays unloaded and the type code falls
            // back to the one the caller passed.
            if (feqParams.EquipmentAssetID.Length > 0) {
                feq.ID = feqParams.EquipmentAssetID;
                result = feq.LoadByID();
            }

            //irrespective of asset or not - copy all the comps in the unit cost cleared out by the new button
            feqCost.CopyFrom(instanceTemplate);

            // The entered usage is used as is unless the range covers days. In that case it is
            // recalculated from the day count and the share of hours in each day.
            double usagePercentage = feqParams.Usage;

            if (days > 0) {
                //validate the hours worked based on number of days and % of hours in the day
                result += ResourceUsageUtils.CalculateUsagePercentage(feqParams.Usage, days, percentageHours, out usagePercentage);
            }

            if (feq.IsLoaded) {                      
                // The unit's running total grows by this entry's quantity, for example 1200 plus 4
                // gives 1204. A total usage supplied by the caller that is above zero then
                // replaces the running total outright.
                feq.TotalUsage = feq.TotalUsage + usagePercentage;
                if (feqParams.TotalUsage > 0) {
                    feq.TotalUsage = feqParams.TotalUsage;
                }
                feqCost.EquipmentUnit.AssetKey = feq.AssetKey;
                feqCost.EquipmentType.Code = feq.UnitType.Code; 
            }
            else {
                // An asset key of 1 marks a cost that has no loaded unit. Every later check uses a
                // key above 1, so such a cost never updates a unit and never takes its rate from a
                // unit type.
                feqCost.EquipmentUnit.AssetKey = 1;
                feqCost.EquipmentType.Code = feqParams.EquipmentType;
            }

            feqCost.Operator.EmployeeID = feqParams.OperatorID;
            feqCost.QuantityUsed = usagePercentage;
            feqCost.Comments = feqParams.Comments;
            feqCost.ChargeDateTime = chargeStart;
            feqCost.ChargeDateTimeEnd = chargeEnd;
            feqCost.GroupInspection.GroupInspectionKey = GroupInspectionKey;
            // The rate is chosen in this order: the rate entered on the persist component, then
            // the rate of the equipment type code, then the rate of the loaded unit's type. A code
            // of a single space counts as no code. If none of these applies, the rate stays as
            // copied from the template.
            if (chargeDateRange.Rate != 0) {
                feqCost.Rate = chargeDateRange.Rate;
            }
            else if (feqCost.EquipmentType != null && feqCost.EquipmentType.Code.Length > 0 && !feqCost.EquipmentType.Code.Equals(" ")) {
                //equipment type entered useing shortcut key so load rate from equipment type
                feqCost.Rate = feqCost.EquipmentType.Rate;
            }
            else if (feq.AssetKey > 1) {
                feqCost.Rate = feq.UnitType.Rate;
            }

            // Prices the entry as rate times quantity used, for example a rate of 12.5 and a
            // quantity of 4 gives a total cost of 50. The rate is widened to double for the
            // multiply and the product is cast back to decimal.
            feqCost.TotalCost = (decimal)((double)feqCost.Rate * feqCost.QuantityUsed);
            // A budget key of 1 or less is stored as null, so the cost gets no source or
            // destination budget.
            feqCost.DestinationBudgetKey = chargeDateRange.DestinationBudgetKey.BudgetNumberKey > 1 ? chargeDateRange.DestinationBudgetKey : null;
            feqCost.SourceBudgetKey = chargeDateRange.SourceBudgetKey.BudgetNumberKey > 1 ? chargeDateRange.SourceBudgetKey : null;

            if (result.IsSuccess) {
                result = feqCost.Add();
            }

            // The unit's usage total is written back only when the cost was added, the unit is a
            // real asset, the total is positive and the user holds the unit's system license. The
            // charge start is passed as the time of the update.
            if (result.IsSuccess && feq.AssetKey > 1 && feq.TotalUsage > 0 && CurrentUser.HasLicense(feq.SystemLicense)) {
                feq.TotalUsageSourceType = TotalUsageSourceType.HandHeldInspection;
                feq.TotalUsageSource = feqCost.GroupInspection.GroupInspectionKey;
                result = feq.Update(chargeStart);
            }

            return result;
        }

        /// <summary>
        /// add a plant equipment usage record
        /// </summary>
        /// <param name="plantUnitID"></param>
        /// <param name="equipmentType"></param>
        /// <param name="operatorID"></param>
        /// <param name="usage"></param>
        /// <param name="totalUsage"></param>
        /// <param name="comments"></param>
        /// <returns></returns>
        Result AddNewPlantEquipmentUsage(string plantUnitID, string equipmentType, string operatorID, double usage, double totalUsage, string comments) {
            Result result = Result.Success;

            //get the persist date fields
            IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
            IGroupInspectionLaborCost chargeTimeRange = CompList.GetById<IGroupInspectionLaborCost>("persist2");

            //validate charge card fields on Additional fields tab
            result = CheckChargeFields(true);

            if (result.IsSuccess) {
                result = AddNewPlantEquipmentUsage(plantUnitID, equipmentType, operatorID, usage, totalUsage, comments,
                    chargeDateRange.ChargeDateTime, chargeDateRange.ChargeDateTimeEnd, chargeTimeRange.ChargeDateTime, chargeTimeRange.ChargeDateTimeEnd);
            }

            return result;
        }

        /// <summary>
        /// add a plant equipment usage record
        /// </summary>
        /// <param name="plantUnitID"></param>
        /// <param name="equipmentType"></param>
        /// <param name="operatorID"></param>
        /// <param name="usage"></param>
        /// <param name="totalUsage"></param>
        /// <param name="comments"></param>
        /// <param name="ChargeDate"></param>
        /// <param name="ChargeDateEnd"></param>
        /// <param name="ChargeTime"></param>
        /// <param name="ChargeTimeEnd"></param>
        /// <returns></returns>
        Result AddNewPlantEquipmentUsage(string plantUnitID, string equipmentType, string operatorID, double usage, double totalUsage, string comments, DateTime ChargeDate, DateTime ChargeDateEnd, DateTime ChargeTime, DateTime ChargeTimeEnd) {
            Result result = Result.Success;
            IGroupInspectionPlantEquipmentCostCollection peqColl = CompList.GetById<IGroupInspectionPlantEquipmentCostCollection>("PlantEquipmentInspectionCostCollection");
            IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
            IGroupInspectionLaborCost chargeTimeRange = CompList.GetById<IGroupInspectionLaborCost>("persist2");

            ResourceUsageParams peqParams = new ResourceUsageParams();
            peqParams.EquipmentAssetID = plantUnitID;
            peqParams.EquipmentType = equipmentType;
            peqParams.OperatorID = operatorID;
            peqParams.Usage = usage;
            peqParams.TotalUsage = totalUsage;
            peqParams.Comments = comments;
                       
            result += peqColl.BeginTransaction(CostTransactionName);

            if (result.IsSuccess) {
                result += ResourceUsageUtils.ResourceUsageDateAndTimeCosting(ChargeDate, ChargeDateEnd, ChargeTime, ChargeTimeEnd, peqParams, AddPlantEquipmentUsageRecord, CurrentUser);
            }

            if (result.IsSuccess) {
                result += peqColl.CommitTransaction(CostTransactionName);

                //reload the collection of plant equipment costs
                result += peqColl.Load();

                //Call to update Labor usage
                if (plantUnitID.Length > 0) {
                    result += OnPEQChange();
                }


            }
            else {
                result += peqColl.RollBackTransaction(CostTransactionName);
            }

            //if state indicates the Hide Charge end date checkbox is unchecked then reset ChargeDateTimeEnd in relevant persist
            if ((string)GetStateValue("DateChargeTo") == "No") {
                chargeDateRange.ChargeDateTimeEnd = DateTime.MinValue;
            }

            //if state indicates the Hide Charge card time checkbox is unchecked then reset ChargeDateTime and ChargeDateTimeEnd in relevant persist
            if ((string)GetStateValue("TimeCharge") == "No") {
                chargeTimeRange.ChargeDateTime = DateTime.MinValue;
                chargeTimeRange.ChargeDateTimeEnd = DateTime.MinValue;
            }

            return result;
        }

        /// <summary>
        /// Creates and initialises a new plant equipment cost record
        /// </summary>
        /// <param name="chargeStart"></param>
        /// <returns></returns>
        Result AddPlantEquipmentUsageRecord(DateTime chargeStart, DateTime chargeEnd, double days, double percentageHours, ResourceUsageParams peqParams
        ) {
            Result result = Result.Success;
            IGroupInspectionPlantEquipmentCost peqCost = NewComponent<IGroupInspectionPlantEquipmentCost>();
            IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
            Welririx.AssetManagement.Plant.IPlantEquipment peq = NewComponent<Welririx.AssetManagement.Plant.IPlantEquipment>();
            IGroupInspectionPlantEquipmentCost instanceTemplate = CompList.GetById<IGroupInspectionPlantEquipmentCost>("PlantEquipmentInspectionCost");

            if (peqParams.EquipmentAssetID.Length > 0) {
                peq.ID = peqParams.EquipmentAssetID;
                result = peq.LoadByID();
            }

            //irrespective of asset or not - copy all the comps in the unit cost cleared out by the new button
            peqCost.CopyFrom(instanceTemplate);

            double usagePercentage = peqParams.Usage;
            if (days > 0) {
                //validate the hours worked based on number of days and % of hours in the day
                result += ResourceUsageUtils.CalculateUsagePercentage(peqParams.Usage, days, percentageHours, out usagePercentage);
            }

            // Same accumulate-then-override rule as for fleet units. A supplied total above zero
            // wins over the running sum.
            if (peq.IsLoaded) {                
                peq.TotalUsage = peq.TotalUsage + usagePercentage;
                if (peqParams.TotalUsage > 0) {
                    peq.TotalUsage = peqParams.TotalUsage;
                }
                peqCost.EquipmentUnit.AssetKey = peq.AssetKey;
                peqCost.EquipmentType.Code = peq.UnitType.Code;
            }
            else {
                peqCost.EquipmentUnit.AssetKey = 1;
                peqCost.EquipmentType.Code = peqParams.EquipmentType;
            }

            peqCost.Operator.EmployeeID = peqParams.OperatorID;
            peqCost.QuantityUsed = usagePercentage;
            peqCost.Comments = peqParams.Comments;
            peqCost.ChargeDateTime = chargeStart;
            peqCost.ChargeDateTimeEnd = chargeEnd;
            peqCost.GroupInspection.GroupInspectionKey = GroupInspectionKey;
            if (chargeDateRange.Rate != 0) {
                peqCost.Rate = chargeDateRange.Rate;
            }

            else if (peqCost.EquipmentType != null && peqCost.EquipmentType.Code.Length > 0 && !peqCost.EquipmentType.Code.Equals(" ")) {
                //equipment type entered using shortcut key so load rate from equipment type
                peqCost.Rate = peqCost.EquipmentType.Rate;
            }
            else if (peq.AssetKey > 1) {
                peqCost.Rate = peq.UnitType.Rate;
            }

            // Same pricing as for fleet, for example a rate of 20 and a quantity of 2.5 gives 50.
            peqCost.TotalCost = (decimal)((double)peqCost.Rate * peqCost.QuantityUsed);
            peqCost.DestinationBudgetKey = chargeDateRange.DestinationBudgetKey.BudgetNumberKey > 1 ? chargeDateRange.DestinationBudgetKey : null;
            peqCost.SourceBudgetKey = chargeDateRange.SourceBudgetKey.BudgetNumberKey > 1 ? chargeDateRange.SourceBudgetKey : null;
            // Each plant cost record also gets its own nested transaction. This is so that a
            // failed usage update on the unit rolls back that record's add.
            result += peqCost.BeginTransaction("AddPEQCost");
            if (result.IsSuccess) {
                result = peqCost.Add();

                // Same conditions as for fleet units: the cost was added, the asset key is above
                // 1, the total is positive and the user is licensed.
                if (result.IsSuccess && peq.AssetKey > 1 && peq.TotalUsage > 0 && CurrentUser.HasLicense(peq.SystemLicense)) {
                    peq.TotalUsageSourceType = TotalUsageSourceType.HandHeldInspection;
                    peq.TotalUsageSource = peqCost.GroupInspection.GroupInspectionKey;
                    result = peq.Update(chargeStart);
                }

                if (result.IsSuccess) {
                    result += peqCost.CommitTransaction("AddPEQCost");
                }
                else {
                    result += peqCost.RollBackTransaction("AddPEQCost");
                }
            }
                        
            return result;

        }

    /// <summary>
    /// add a new labor usage record
    /// </summary>
    /// <param name="employeeID"></param>
    /// <param name="hoursWorked"></param>
    /// <param name="comments"></param>
    /// <returns></returns>
    Result AddNewLaborUsage(string employeeID, string jobClassification, double hoursWorked, string comments)
        {

            Result result = Result.Success;

            //get the persist date fields
            IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
            IGroupInspectionLaborCost chargeTimeRange = CompList.GetById<IGroupInspectionLaborCost>("persist2");

            //validate charge card fields on Additional fields tab
            result = CheckChargeFields(true);

            if (result.IsSuccess) {
                result = AddNewLaborUsage(employeeID, jobClassification, hoursWorked, comments,
                    chargeDateRange.ChargeDateTime, chargeDateRange.ChargeDateTimeEnd, chargeTimeRange.ChargeDateTime, chargeTimeRange.ChargeDateTimeEnd);
            }

            return result;
        }

        /// <summary>
        /// add a new labor usage record
        /// </summary>
        /// <param name="employeeID"></param>
        /// <param name="hoursWorked"></param>
        /// <param name="comments"></param>
        /// <param name="ChargeDate"></param>
        /// <param name="ChargeDateEnd"></param>
        /// <param name="ChargeTime"></param>
        /// <param name="ChargeTimeEnd"></param>
        /// <returns></returns>
        Result AddNewLaborUsage(string employeeID, string jobClassification, double hoursWorked, string comments, DateTime ChargeDate, DateTime ChargeDateEnd, DateTime ChargeTime, DateTime ChargeTimeEnd) {
            Result result = Result.Success;
            IGroupInspectionLaborCostCollection laborColl = CompList.GetById<IGroupInspectionLaborCostCollection>("LaborInspectionCostCollection");
            IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
            IGroupInspectionLaborCost chargeTimeRange = CompList.GetById<IGroupInspectionLaborCost>("persist2");

            bool hasEmployeeLicence = true;
            // An empty employee ID skips the employee checks and goes straight to adding the labor
            // cost.
            if (employeeID != "") {
                IEmployee employee = NewComponent<IEmployee>();
                if (null != employee) {
                    employee.EmployeeID = employeeID;
                    result = employee.LoadByID();

                    // A load that finds no data counts as an invalid employee, just as a failed
                    // load does.
                    if (result.IsSuccess && !result.IsNoDataFound) {
                        // An expiry date equal to the null default means the employee does not
                        // expire. Otherwise the employee must not expire before the end of the
                        // charge range.
                        if (employee.ExpireDate != NullDefault.DateTimeDefault && employee.ExpireDate < ChargeDateEnd) {
                            OpenMessageBox(LoadLocalString("ExpiredEmployee", employeeID), CmdShowMessageBox.MessageBoxType.Warning);
                            hasEmployeeLicence = false;
                        }
                    }
                    else {
                        OpenMessageBox(LoadLocalString("InvalidEmployee", employeeID), CmdShowMessageBox.MessageBoxType.Warning);
                        hasEmployeeLicence = false;
                    }
                }
            }
            // When the employee check fails, no transaction is started and nothing is added. The
            // persisted ranges are still reset below.
            if (hasEmployeeLicence) {
                ResourceUsageParams laborParams = new ResourceUsageParams();
                laborParams.EmployeeID = employeeID;
                laborParams.JobClass = jobClassification;
                laborParams.Usage = hoursWorked;
                laborParams.Comments = comments;

                result += laborColl.BeginTransaction(CostTransactionName);

                if (result.IsSuccess) {
                    result += ResourceUsageUtils.ResourceUsageDateAndTimeCosting(ChargeDate, ChargeDateEnd, ChargeTime, ChargeTimeEnd, laborParams, AddLaborUsageRecord, CurrentUser);
                }

                if (result.IsSuccess) {
                    result += laborColl.CommitTransaction(CostTransactionName);

                    //reload the collection of labor costs
                    result += laborColl.Load();
                }
                else {
                    result += laborColl.RollBackTransaction(CostTransactionName);
                }

            }

            //if state indicates the Hide Charge end date checkbox is unchecked then reset ChargeDateTimeEnd in relevant persist
            if ((string)GetStateValue("DateChargeTo") == "No") {
                chargeDateRange.ChargeDateTimeEnd = DateTime.MinValue;
            }

            //if state indicates the Hide Charge card time checkbox is unchecked then reset ChargeDateTime and ChargeDateTimeEnd in relevant persist
            if ((string)GetStateValue("TimeCharge") == "No") {
                chargeTimeRange.ChargeDateTime = DateTime.MinValue;
                chargeTimeRange.ChargeDateTimeEnd = DateTime.MinValue;
            }

            return result;
        }

        /// <summary>
        /// Creates and initialises a new labor cost record from an employee
        /// </summary>
        /// <param name="chargeStart"></param>
        /// <param name="days"></param>
        /// <param name="percentageHours"></param>
        /// <param name="laborParams"></param>
        /// <returns></returns>
        Result AddLaborUsageRecord(DateTime chargeStart, DateTime chargeEnd, double days, double percentageHours, ResourceUsageParams laborParams
        ) {
            Result result = Result.Success;
            IGroupInspectionLaborCost costDatesTimes = CompList.GetById<IGroupInspectionLaborCost>("persist");
            IGroupInspectionLaborCost instanceTemplate = CompList.GetById<IGroupInspectionLaborCost>("LaborInspectionCost");
            IGroupInspectionLaborCost laborCost = NewComponent<IGroupInspectionLaborCost>();

            laborCost.CopyFrom(instanceTemplate);

            laborCost.Employee.EmployeeID = laborParams.EmployeeID;
            laborCost.JobClassification.Code = laborParams.JobClass;
            laborCost.PayType.Code = costDatesTimes.PayType.Code;
            laborCost.GroupInspection.GroupInspectionKey = GroupInspectionKey;
            // Labor always takes its rate and pay type from the persist component. There is no
            // fallback to a rate from the job classification here.
            laborCost.Rate = costDatesTimes.Rate;
            laborCost.DestinationBudgetKey = costDatesTimes.DestinationBudgetKey.BudgetNumberKey > 1 ? costDatesTimes.DestinationBudgetKey : null;
            laborCost.SourceBudgetKey = costDatesTimes.SourceBudgetKey.BudgetNumberKey > 1 ? costDatesTimes.SourceBudgetKey : null;
            laborCost.Comments = laborParams.Comments;
            // The per-record transaction is nested inside the collection transaction started by
            // the caller. Rolling back here leaves the outer transaction to be rolled back by the
            // caller.
            result += laborCost.BeginTransaction("AddLaborCost");
            
            laborCost.ChargeDateTime = chargeStart;
            laborCost.ChargeDateTimeEnd = chargeEnd;

            double hoursWorkedPercentage = laborParams.Usage;
            // Hours are recalculated only when the range covers days. Otherwise the entered hours
            // are stored as is.
            if (days > 0) {
                //validate the hours worked based on number of days and % of hours in the day
                result += laborCost.CalculateHoursWorked(laborParams.Usage, days, percentageHours, ref hoursWorkedPercentage);
            }

            // The cost is added only if starting the transaction and the hours calculation both
            // succeeded.
            if (result.IsSuccess) {
                //Override properties with the correct values
                laborCost.HoursWorked = hoursWorkedPercentage;

                result = laborCost.Add(); //update time in service is now done on the inspect task                               
            }

            if (result.IsSuccess) {
                result += laborCost.CommitTransaction("AddLaborCost");
            }
            else {
                result += laborCost.RollBackTransaction("AddLaborCost");
            }

            return result;
        }

        /// <summary>
        /// add a new professional usage record
        /// </summary>
        /// <param name="contractorID"></param>
        /// <param name="workHours"></param>
        /// <param name="comments"></param>
        /// <returns></returns>
        Result AddNewProfessionalUsage(string contractorID, double workHours, string comments) {
            Result result = Result.Success;
            IGroupInspectionContractorCostCollection profColl = CompList.GetById<IGroupInspectionContractorCostCollection>("ContractorInspectionCostCollection");
            IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
            IGroupInspectionLaborCost chargeTimeRange = CompList.GetById<IGroupInspectionLaborCost>("persist2");

            //validate charge card fields on Additional fields tab
            result = CheckChargeFields(true);
            // Contractor usage reads the persisted ranges directly instead of taking them as
            // parameters. A failed charge field check skips the add but still runs the resets
            // below.
            if (result.IsSuccess) {

                ResourceUsageParams profParams = new ResourceUsageParams();
                profParams.ContractorID = contractorID;
                profParams.Usage = workHours;
                profParams.Comments = comments;

                result += profColl.BeginTransaction(CostTransactionName);

                if (result.IsSuccess) {
                    // Each slice of the range becomes one contractor record through the record
                    // callback, all inside the single collection transaction.
                    result += ResourceUsageUtils.ResourceUsageDateAndTimeCosting(chargeDateRange.ChargeDateTime, chargeDateRange.ChargeDateTimeEnd, 
                        chargeTimeRange.ChargeDateTime, chargeTimeRange.ChargeDateTimeEnd, profParams, AddProfessionalUsageRecord, CurrentUser);
                }

                if (result.IsSuccess) {
                    result += profColl.CommitTransaction(CostTransactionName);

                    //reload the collection of professional costs
                    result += profColl.Load();
                }
                else {
                    result += profColl.RollBackTransaction(CostTransactionName);
                }

            }

            //if state indicates the Hide Charge end date checkbox is unchecked then reset ChargeDateTimeEnd in relevant persist
            if ((string)GetStateValue("DateChargeTo") == "No") {
                chargeDateRange.ChargeDateTimeEnd = DateTime.MinValue;
            }

            //if state indicates the Hide Charge card time checkbox is unchecked then reset ChargeDateTime and ChargeDateTimeEnd in relevant persist
            if ((string)GetStateValue("TimeCharge") == "No") {
                chargeTimeRange.ChargeDateTime = DateTime.MinValue;
                chargeTimeRange.ChargeDateTimeEnd = DateTime.MinValue;
            }

            return result;
        }
    }
}
