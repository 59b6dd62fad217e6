// Stand-in for the Contract module (namespace Welririx.Contract): service contracts, their line items
// and rates.
using System;
using System.Collections;
using Welririx.Core;

namespace Welririx.Contract
{
    public interface IServiceContract
    {
        int ContractKey { get; set; }
        string ContractID { get; set; }
        void LoadByKey();
        void LoadByID();
    }

    public interface IServiceContractLineItem
    {
        int ContractLineItemKey { get; set; }
        IServiceContract Contract { get; }
        string Section { get; set; }
        string Subsection { get; set; }
        string Reference { get; set; }
        bool IsVariableRate { get; }
        decimal MinimumRate { get; }
        decimal MaximumRate { get; }
        void LoadByKey();
        void Clear();
    }

    public interface IServiceContractLineItemCollection : IEnumerable
    {
        void Load();
    }

    public interface IServiceContractRate
    {
        int RateKey { get; set; }
        decimal Rate { get; }
        double ApprovedMinimumQuantity { get; }
        double ApprovedMaximumQuantity { get; }
        decimal ApprovedMinimumCost { get; }
        decimal ApprovedMaximumCost { get; }
        DateTime EffectiveDate { get; }
        DateTime ExpireDate { get; }
        IServiceContractLineItem ContractLineItem { get; }
        void LoadByKey();
    }

    public interface IServiceContractRateCollection : IEnumerable
    {
        int Contract { set; }
        int ContractLineItem { set; }
        int ContractorContact { set; }
        int Count { get; }
        Result Load();
    }
}
