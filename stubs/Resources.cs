// Stand-in for the Resources and ResourcesManager modules (namespaces Welririx.Resources and
// Welririx.ResourcesManager.Scheduling): employees, budget numbers, contractors and usage groups.
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Resources
{
    public interface IBudgetNumber
    {
        int BudgetNumberKey { get; set; }
        string Code { set; }
        Result Load();
        void CopyFrom(IBudgetNumber source);
    }

    public interface IContactIdentity
    {
        int IdentityKey { get; set; }
        string ContractorId { get; set; }
        decimal ContractorRate { get; }
        Result LoadByKey();
        Result LoadByContractorId();
    }

    public interface IEmployee
    {
        string EmployeeID { get; set; }
        DateTime ExpireDate { get; }
        Result LoadByID();
    }
}

namespace Welririx.ResourcesManager.Scheduling
{
    public interface IUsageGroupType
    {
        int UsageGroupKey { set; }
        Result LoadByKey();
        Result GetCostingData(ref DataSet data);
    }

    public interface IUsageGroupTypeCollection : IComponent
    {

    }
}
