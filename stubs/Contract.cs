// Stand-in for the Contract module (namespace Welririx.Contract): service contracts, their line items
// and rates, and the popup that picks a line item.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web.Controls;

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

    /// <summary>
    /// The line items of the service contracts, searched by contract, section, subsection and reference;
    /// hands back the chosen line item's contract key, the contract's contractor ID and the line-item key.
    /// </summary>
    public class ContractServicesPopupApplet : StandInSearchApplet
    {
        public Result InitView(string contractID, string contractor, string section, string subsection, string reference)
        {
            Table = "ServiceContractLineItem";
            Fields = new[] { "Contract.ContractID", "Section", "Subsection", "Reference" };
            Shown = new[] { "Contract.ContractID", "Section", "Subsection", "Reference", "Description", "Contract.ContractKey", "Contract.ContractorContact.ContractorId" };
            string[] typed = { contractID, section, subsection, reference };
            for (int i = 0; i < Fields.Length; i++) Prefill[Fields[i]] = typed[i];
            return Open();
        }

        public override Result SelectRecord()
        {
            GridState gs = (GridState)GetControlValueContaining("grid");
            if (gs.SelectedRows.Count == 0) return Result.Success;
            GridState.GridRow row = gs.SelectedRows[0];
            return Close(true, new[] { row.Cells["Contract.ContractKey"].Value, row.Cells["Contract.ContractorContact.ContractorId"].Value, gs.SelectedKey });
        }
    }
}
