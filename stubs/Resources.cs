// Stand-in for the Resources and ResourcesManager modules (namespaces Welririx.Resources and
// Welririx.ResourcesManager.Scheduling): employees, budget numbers, contractors and usage groups, the
// popups that pick them and the budget-number field a page hosts.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using UIControl = System.Web.UI.Control;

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

    /// <summary>The budget numbers, searched by code from the field's value; hands back the grid of the chosen one.</summary>
    public class BudgetNumberPopupApplet : StandInSearchApplet
    {
        public Result InitView(object code)
        {
            Table = "BudgetNumber";
            Fields = new[] { "Code" };
            Shown = new[] { "Code", "Description" };
            Prefill["Code"] = Converter.CastToString(code);
            return Open();
        }
    }

    /// <summary>The employees who hold a job class; the caller takes the chosen row's first cell (the employee ID).</summary>
    public class EmployeeByJobClassPopupApplet : StandInSearchApplet
    {
        public Result InitView(string jobClass)
        {
            Table = "Employee";
            Fields = new[] { "EmployeeID", "Name" };
            Shown = new[] { "EmployeeID", "Name" };
            Fixed.Add(new Filter("EmployeeID", ComparisonOperator.In, EmployeeJobClasses.Of("JobClassification.Code", jobClass, "Employee.EmployeeID")));
            return Open();
        }
    }

    /// <summary>The job classes an employee holds, handed back as the grid of the chosen one (column Code).</summary>
    public class JobClassForEmployeePopupApplet : StandInSearchApplet
    {
        public Result InitView(string employeeId)
        {
            Table = "JobClassification";
            KeyBind = "Code";
            Shown = new[] { "Code", "Description" };
            Fixed.Add(new Filter("Code", ComparisonOperator.In, EmployeeJobClasses.Of("Employee.EmployeeID", employeeId, "JobClassification.Code")));
            return Open();
        }
    }

    /// <summary>A contractor, also found by its contractor ID alone.</summary>
    public class ContactIdentityComponent : ComponentBase
    {
        public Result LoadByContractorId()
        {
            return LoadBy("ContractorId");
        }
    }

    /// <summary>A budget number: loaded by its code.</summary>
    public class BudgetNumberComponent : ComponentBase
    {
        public override Result Load()
        {
            return LoadBy("Code");
        }
    }

    /// <summary>The contractors, searched by ID from the field's value; hands back the chosen one's identity key, -1 for none.</summary>
    public class ContractorLookupApplet : StandInSearchApplet
    {
        public Result InitView(string contractorId)
        {
            Table = "ContactIdentity";
            Fields = new[] { "ContractorId", "Name" };
            Shown = new[] { "ContractorId", "Name", "ContractorRate" };
            Prefill["ContractorId"] = contractorId;
            return Open();
        }

        public override Result SelectRecord()
        {
            GridState gs = (GridState)GetControlValueContaining("grid");
            return Close(true, new object[] { gs.SelectedRows.Count == 0 ? -1 : Converter.CastToInt(gs.SelectedKey) });
        }
    }

    /// <summary>Which employee holds which job class (table EmployeeJobClass).</summary>
    internal static class EmployeeJobClasses
    {
        internal static List<object> Of(string path, object value, string wanted)
        {
            return Store.Select(Schema.ByTable("EmployeeJobClass"), new[] { new Filter(path, ComparisonOperator.Equals, value) }).Select(r => r[wanted]).ToList();
        }
    }

    /// <summary>
    /// The budget-number field hosted in a container of a page (UserControlContainer Applet, Bind = the page
    /// applet's budget-number component, e.g. "persist.SourceBudgetKey"): a box for its code with the page's
    /// BudgetPopup; checking it loads the budget number of that code into the component.
    /// </summary>
    public class BudgetNumberControlApplet : HostedFieldApplet, ICodeView
    {
        void ICodeView.BuildView(UIControl container)
        {
            container.Controls.Add(new EditBox { ID = container.ID + "_ebBudgetNumber", Bind = Bind + ".Code", Popup = "BudgetPopup" });
        }

        internal override Result Validate()
        {
            IComponent budget = Bound;
            string code = Converter.CastToString(budget.GetProperty("Code")).Trim();
            if (code.Length == 0) return budget.Clear();
            IBudgetNumber found = Store.New<IBudgetNumber>();
            found.Code = code;
            if (found.Load().IsNoDataFound) return Result.Error("There is no budget number " + code + ".");
            budget.SetProperty("BudgetNumberKey", found.BudgetNumberKey);
            return Result.Success;
        }

        public Result ClearBudgetNumber()
        {
            return Bound.Clear();
        }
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

    /// <summary>
    /// A usage group: its resources (table UsageGroupResource) as costing rows, one a resource, keyed by
    /// the ordinal (E employee, V vehicle, F fleet, P plant unit, then the resource ID), with the unit's
    /// type and total usage from its detail table, or the employee's job class in the group.
    /// </summary>
    public class UsageGroupTypeComponent : ComponentBase
    {
        private static readonly Dictionary<string, string> units = new Dictionary<string, string> { { "V", "Vehicle" }, { "F", "FleetEquipment" }, { "P", "PlantEquipment" } };

        public Result GetCostingData(ref DataSet data)
        {
            DataTable t = new DataTable("Costing");
            foreach (string c in new[] { "gcOrdinal", "gcID", "gcUnitType", "gcJobClass" }) t.Columns.Add(c, typeof(string));
            t.Columns.Add("gcTotalUsage", typeof(double));
            foreach (Dictionary<string, object> r in Store.Select(Schema.ByTable("UsageGroupResource"), new[] { new Filter("UsageGroupType.UsageGroupKey", ComparisonOperator.Equals, KeyValue) }))
            {
                string kind = Converter.CastToString(r["Kind"]), id = Converter.CastToString(r["ResourceID"]);
                Dictionary<string, object> unit = units.ContainsKey(kind) ? Store.Select(Schema.ByTable(units[kind]), new[] { new Filter("ID", ComparisonOperator.Equals, id) }).FirstOrDefault() : null;
                object jobClass, unitType = null, total = null;
                r.TryGetValue("JobClassification.Code", out jobClass);
                if (unit != null)
                {
                    unit.TryGetValue("UnitType.Code", out unitType);
                    unit.TryGetValue("TotalUsage", out total);
                }
                t.Rows.Add(kind + id, id, Converter.CastToString(unitType), Converter.CastToString(jobClass), Converter.CastToDouble(total));
            }
            data = new DataSet();
            data.Tables.Add(t);
            return Result.Success;
        }
    }
}
