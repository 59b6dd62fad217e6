/*
 * Server-side logic for the group-inspection cost applet. It builds the summary grid of costs
 * already recorded, resets the entry components when a new cost is started, and drives the lookup
 * popups and current-usage readings. LoadCurrentUsagesGrid loads four cost collections filtered by
 * GroupInspectionKey into one DataTable and hands it to the grid, or to its saved GridState when
 * the grid control is not found. OnClear uses the DropDownBoxCostType value to pick a cost
 * component and clears it along with the shared 'persist' and 'persist2' components, then resets
 * child budget-number and asset applets found through ChildDelegates. Each popup opener passes an
 * EventDelegate to CallChildApplet, and the matching return method writes the chosen value back
 * into an edit box.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.UserContext;
using Welririx.Core.Utils;
using Welririx.Data;
using Welririx.ExceptionManagement;
using Welririx.ExceptionManagement.Fault;
using Welririx.Logging;

using Welririx.Office;
using Welririx.Privilege;
using Welririx.Resources;
using Welririx.Search;

using Welririx.UI.Web.Controls;

using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;
using Welririx.UI.Web;
using Welririx.Search.Query;
namespace Welririx.AssetManagement
{
    public partial class GroupInspCostsAddApplet : VisualApplet
    {
        /// <summary>
        /// The explicit values fix each code's number, so reordering members does not change the
        /// integers other code stores or compares.
        /// </summary>
        public enum AppletErrorCode
        {
            NEEDChargeFrom = 1, NEEDWorkTime = 2, DATESIncorrect = 3
        }
        /// <summary>
        /// Static, so every instance of the applet shares this one page path.
        /// </summary>
        protected static string PAGEURL = "/GroupInspCostsAdd.aspx";
        /// <summary>
        /// Loads the Current Usage Grid with the resources used during the inspection
        /// </summary>
        /// <returns></returns>
        public Welririx.Core.Result LoadCurrentUsagesGrid()
        {
            // Starts as success. Each collection Load and the final AddData add their Result to
            // it, so a failed load appears in the returned result while rows from the other
            // collections are still added.
            Result r = Result.Success;
            // The object arrays below fill these eleven columns by position, so every array must
            // list its values in exactly this column order.
            DataTable dt = new DataTable();
            dt.Columns.Add("gcSummaryCostKey", typeof (int));
            dt.Columns.Add("gcSummaryUsageType", typeof (string));
            dt.Columns.Add("gcSummaryItemType", typeof (string));
            dt.Columns.Add("gcSummaryItem", typeof (string));
            dt.Columns.Add("gcSummaryDescription", typeof (string));
            dt.Columns.Add("gcSummaryUsage", typeof (string));
            dt.Columns.Add("gcSummaryUnits", typeof (string));
            dt.Columns.Add("gcSummaryChargeFrom", typeof (DateTime));
            dt.Columns.Add("gcSummaryChargeEnd", typeof (DateTime));
            dt.Columns.Add("gcSummaryComments", typeof (string));
            // The ordinal is the cost key with a one-letter prefix per usage type (F, P, V, L), so
            // rows from different tables stay distinct even when their keys are equal; for
            // example, fleet cost 12 and labor cost 12 become F12 and L12.
            dt.Columns.Add("gcSummaryOrdinal", typeof(string));
            //Fleet EQ Costs
            IGroupInspectionFleetEquipmentCostCollection feqCollect = NewComponent<IGroupInspectionFleetEquipmentCostCollection>();
            // The collection is filtered by GroupInspectionKey before Load, so only costs of the
            // current group inspection are listed.
            feqCollect.GroupInspection = GroupInspectionKey;
            r += feqCollect.Load();
            foreach (IGroupInspectionFleetEquipmentCost cost in feqCollect)
            {
                // Fleet rows put the equipment type code in the item-type column, the unit ID as
                // the item, the type description as the description, and QuantityUsed as the
                // usage, with units 'Equipment'.
                dt.Rows.Add(new object[] { cost.CostKey, "Fleet Equipment", cost.EquipmentType.Code,
                                            cost.EquipmentUnit.ID, cost.EquipmentType.Description, cost.QuantityUsed, "Equipment",
                                            cost.ChargeDateTime, cost.ChargeDateTimeEnd, cost.Comments
                                                                        ,"F"+cost.CostKey});
            }
            //PlantEQ Costs
            IGroupInspectionPlantEquipmentCostCollection peqCollect = NewComponent<IGroupInspectionPlantEquipmentCostCollection>();
            peqCollect.GroupInspection = GroupInspectionKey;
            r += peqCollect.Load();
            foreach (IGroupInspectionPlantEquipmentCost cost in peqCollect)
            {
                // Plant rows use the fleet layout, differing only in the usage-type text and the P
                // prefix.
                dt.Rows.Add(new object[] { cost.CostKey, "Plant Equipment", cost.EquipmentType.Code,
                                            cost.EquipmentUnit.ID, cost.EquipmentType.Description, cost.QuantityUsed, "Equipment",
                                            cost.ChargeDateTime, cost.ChargeDateTimeEnd, cost.Comments
                                            ,"P" + cost.CostKey});
            }

            //Vehicle Cost
            IGroupInspectionVehicleCostCollection vehCollect = NewComponent<IGroupInspectionVehicleCostCollection>();
            vehCollect.GroupInspection = GroupInspectionKey;
            r += vehCollect.Load();
            foreach (IGroupInspectionVehicleCost cost in vehCollect)
            {
                // Vehicle rows take the code and description from VehicleType and the item from
                // Vehicle.ID, and also use 'Equipment' as the units.
                dt.Rows.Add(new object[] { cost.CostKey, "Vehicle", cost.VehicleType.Code,
                                            cost.Vehicle.ID, cost.VehicleType.Description, cost.QuantityUsed, "Equipment",
                                            cost.ChargeDateTime, cost.ChargeDateTimeEnd, cost.Comments
                                            ,"V" + cost.CostKey});
            }

            // Labour Cost
            IGroupInspectionLaborCostCollection labourCollect = NewComponent<IGroupInspectionLaborCostCollection>();
            labourCollect.GroupInspection = GroupInspectionKey;
            r += labourCollect.Load();
            foreach (IGroupInspectionLaborCost cost in labourCollect)
            {
                // Labor rows use a different layout: the job classification code is the item type,
                // the employee ID is the item, the pay-type code goes in the description column,
                // and HoursWorked is the usage, with units 'Hours'.
                dt.Rows.Add(new object[] { cost.CostKey, "Labor", cost.JobClassification.Code,
                                            cost.Employee.EmployeeID, cost.PayType.Code, cost.HoursWorked, "Hours",
                                            cost.ChargeDateTime, cost.ChargeDateTimeEnd, cost.Comments
                                            ,"L" + cost.CostKey});
            }

            // When the grid control exists in this request, the table is added to it directly.
            // Otherwise the rows go into the GridState found under an ID containing
            // 'gridResourceUsage'. If neither is found, no rows are added and r is unchanged.
            Grid g = (Grid)FindControl("gridResourceUsage");
            if (g != null)
                r += g.AddData(dt);
            else
            {
                GridState gState = (GridState)GetControlValueContaining("gridResourceUsage");
                if (gState != null)
                    r += gState.AddData(dt);
            }

            return r;
        }
        /// <summary>
        /// Clear the controls to create a new cost
        /// </summary>
        /// <returns></returns>
        public Result OnClear()
        {
            Result r = Result.Success;
            // 'persist' and 'persist2' are labor-cost components shared by all cost types. Every
            // named case clears both, so values carried from the previous entry are reset whatever
            // type is selected.
            IGroupInspectionLaborCost persist = CompList.GetById<IGroupInspectionLaborCost>("persist");
            IGroupInspectionLaborCost persistTime = CompList.GetById<IGroupInspectionLaborCost>("persist2");
            // The drop-down value selects the component to reset. A value no case matches,
            // including null, goes to default, leaves everything untouched and returns success.
            string selectedUsageType = (string)GetControlValue("DropDownBoxCostType");
            switch (selectedUsageType)
            {
                case "Labor":
                    IGroupInspectionLaborCost laborCost = CompList.GetById<IGroupInspectionLaborCost>("LaborInspectionCost");
                    laborCost.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    // After the clear, the charge date gets the value from
                    // ServerApplication.GetDateToday, so the new entry starts with a default
                    // charge date.
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    // The returned Result is discarded, so a failure while clearing budget numbers
                    // does not appear in OnClear's result.
                    ClearBudgetNumbers();
                    break;
                // ServiceContract and Professional both reset the same ContractorInspectionCost
                // component.
                case "ServiceContract":
                    IGroupInspectionContractorCost contractorCost = CompList.GetById<IGroupInspectionContractorCost>("ContractorInspectionCost");
                    contractorCost.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    break;
                case "ExtraItem":
                    IGroupInspectionExtraItemCost extraItemCost = CompList.GetById<IGroupInspectionExtraItemCost>("ExtraItemInspectionCost");
                    extraItemCost.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    break;
                // The asset-based types (FleetEquipment, PlantEquipment, Vehicle) also clear the
                // asset picker and set their current-usage box to 0. Their matching 'Type' cases
                // skip both steps.
                case "FleetEquipment":
                    IGroupInspectionFleetEquipmentCost fleetEQCost = CompList.GetById<IGroupInspectionFleetEquipmentCost>("FleetEquipmentInspectionCost");
                    fleetEQCost.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    ClearAssetControl();
                    // Zero is the same value OnFEQChange writes when no asset ID is entered, so a
                    // cleared form and an empty search box look the same.
                    r += SetControlValueContaining("ebFEQCurrentUsage",0);
                    break;
                case "FleetEquipmentType":
                    IGroupInspectionFleetEquipmentCost fleetEQCostType = CompList.GetById<IGroupInspectionFleetEquipmentCost>("FleetEquipmentInspectionCost");
                    fleetEQCostType.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    break;
                // LaborJobClass resets the same LaborInspectionCost component as Labor, reusing
                // the laborCost variable declared in that case.
                case "LaborJobClass":
                    laborCost = CompList.GetById<IGroupInspectionLaborCost>("LaborInspectionCost");
                    laborCost.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    break;

                case "PlantEquipment":
                    IGroupInspectionPlantEquipmentCost plantEQCost = CompList.GetById<IGroupInspectionPlantEquipmentCost>("PlantEquipmentInspectionCost");
                    plantEQCost.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    ClearAssetControl();
                    r += SetControlValueContaining("ebPEQCurrentUsage", 0);
                    break;
                case "PlantEquipmentType":
                    IGroupInspectionPlantEquipmentCost plantEQCostType = CompList.GetById<IGroupInspectionPlantEquipmentCost>("PlantEquipmentInspectionCost");
                    plantEQCostType.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    break;
                case "Professional":
                    IGroupInspectionContractorCost proCost = CompList.GetById<IGroupInspectionContractorCost>("ContractorInspectionCost");
                    proCost.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    break;
                // Tool has its own ToolInspectionCost component and, like the Type cases, no asset
                // picker or usage box to reset.
                case "Tool":
                    IGroupInspectionToolCost toolCost = CompList.GetById<IGroupInspectionToolCost>("ToolInspectionCost");
                    toolCost.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    break;
                case "Vehicle":
                    IGroupInspectionVehicleCost vehCost = CompList.GetById<IGroupInspectionVehicleCost>("VehicleInspectionCost");
                    vehCost.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    ClearAssetControl();
                    r += SetControlValueContaining("ebVEHCurrentUsage", 0);
                    break;
                case "VehicleType":
                    IGroupInspectionVehicleCost vehCostType = CompList.GetById<IGroupInspectionVehicleCost>("VehicleInspectionCost");
                    vehCostType.Clear();
                    persist.Clear();
                    persistTime.Clear();
                    persist.ChargeDateTime = ServerApplication.GetDateToday();
                    ClearBudgetNumbers();
                    break;
                default:
                    break;
            }
            return r;
        }
        /// <summary>
        /// ClearBudgetNumbers
        /// </summary>
        /// <returns></returns>
        private Result ClearBudgetNumbers()
        {
            Result r = Result.Success;
            VisualApplet child;
            IGroupInspectionLaborCost persist = CompList.GetById<IGroupInspectionLaborCost>("persist");
            ValidateChildApplets();// must run this to initialize the Child Delegates
            // For each child delegate whose AppletID contains the budget-number applet ID, an
            // applet instance is built from this page, the delegate's moniker and the current
            // context data, and told to run ClearBudgetNumber.
            foreach (VisualDelegate d in this.ChildDelegates)
            {
                if (d.AppletID.Contains("Welririx.Resources.BudgetNumberControlApplet"))
                {
                    // Assigning r replaces the results from earlier matches, so the returned
                    // Result reflects only the last budget-number child handled.
                    r = VisualApplet.GetAppletInstance(out child, new VisualContext(null, this.Page, null, d.AppletID, d.Moniker, this.VContext.Data));
                    if (r.IsSuccess)
                        r += child.Execute("ClearBudgetNumber");
                }
            }
            // The source and destination budget keys on 'persist' are set to 0 even when no
            // budget-number child matched or an instance could not be built.
            persist.DestinationBudgetKey.BudgetNumberKey = 0;
            persist.SourceBudgetKey.BudgetNumberKey = 0;
            return r;
        }
        /// <summary>
        /// Opens the Job Classification popup.  The Resource Type determines which popup to open.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Result OpenJobClassPopup(params object[] parameters)
        {
            Result r = Result.Success;
            // With an employee ID entered, the employee-specific job-class popup opens and returns
            // through ReturnFromJobClassPopup. With an empty box, SystemPopupSearch is used
            // instead.
            string empId = GetControlValueContaining("editboxEmployee").ToString();
            if (empId.Length > 0)
                r += CallChildApplet("Welririx.Resources.JobClassForEmployeePopupApplet", new Welririx.UI.Web.Events.EventDelegate(ReturnFromJobClassPopup), empId);
            else
                // Just default to SystemPopupSearch
                r += SystemPopupSearch();
            return r;
        }
        /// <summary>
        /// Sets the returned Job Classification Type 
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Result ReturnFromJobClassPopup(params object[] parameters)
        {
            Result r = Result.Success;
            // Only a GridState with at least one selected row is used, and its first selected
            // row's 'Code' cell goes into the job classification box. Null or empty parameters, a
            // non-GridState value or no selection leave the box unchanged and return success.
            if (parameters != null && parameters.Length > 0 && parameters[0] is GridState)
            {
                GridState gridState = (GridState)parameters[0];
                if (gridState.SelectedRows.Count > 0)
                {
                    r += SetControlValueContaining("editboxJobClassification", gridState.SelectedRows[0].Cells.GetByInternalColumnID("Code").Value.ToString());
                }
            }
            return r;
        }
        /// <summary>
        /// Opens the Contractor ID popup. 
        /// </summary>
        /// <returns></returns>
        public Result OnContractorPopup()
        {
            Result result = Result.Success;

            // The current contractor box value is passed to the lookup as its starting value; the
            // selection comes back through OnContractorPopupClosed.
            string contId = (string)GetControlValContaining("editboxContractor");

            result = CallChildApplet("Welririx.Resources.ContractorLookupApplet", new Welririx.UI.Web.Events.EventDelegate(OnContractorPopupClosed), contId);
            return result;
        }
        /// <summary>
        /// Fill in the Contractor key arguemnt  with the Contractor Key returned from the popup.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>

        public Result OnContractorPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            // The first parameter is cast to an int identity key, and -1 is treated as no
            // selection, leaving the box as it is.
            int identityKey = (int)val[0];

            if (identityKey != -1)
            {
                IContactIdentity comp = NewComponent<IContactIdentity>();
                comp.IdentityKey = identityKey;
                // The Result of LoadByKey is not checked here, so the box receives whatever
                // ContractorId the component holds after the load.
                comp.LoadByKey();

                SetControlValueContaining("editboxContractor", comp.ContractorId);
            }

            // result is never reassigned in this method, so every call that does not throw returns
            // success.
            return result;
        }
        /// <summary>
        /// Opens the Contractor ID popup. 
        /// </summary>
        /// <returns></returns>
        public Result OnGridColumnContractorPopup()
        {
            Result result = Result.Success;
            // The ID of the control that raised the event is saved as SV_SourceId, so the closed
            // handler can write the contractor ID back into that same control. The lookup opens
            // with an empty search value.
            this.SaveStateValue("SV_SourceId", this.VContext.SourceID);
            result = CallChildApplet("Welririx.Resources.ContractorLookupApplet", new Welririx.UI.Web.Events.EventDelegate(OnGridColumnContractorPopupClosed), "");
            return result;
        }

        public Result OnGridColumnContractorPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            // The same -1 rule applies as in OnContractorPopupClosed. Here, though, the value is
            // written only when LoadByKey succeeded with data and a saved source ID exists.
            int identityKey = (int)val[0];

            if (identityKey != -1)
            {
                IContactIdentity comp = NewComponent<IContactIdentity>();
                comp.IdentityKey = identityKey;
                result += comp.LoadByKey();
                // check if any results were returned
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    Object vstate = GetStateValue("SV_SourceId");
                    if (vstate != null)
                    {
                        // The cast expects SV_SourceId to hold the string stored by
                        // OnGridColumnContractorPopup.
                        result += SetControlValueContaining((String)vstate, comp.ContractorId);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Fleet Equipment changed
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Result OnFEQChange(params object[] parameters)
        {
            Result r = Result.Success;
            // Two kinds of caller are handled: a grid selection passes a GridState whose
            // SelectedKey is the asset key, and any other call reads the ID from the fleet asset
            // search box.
            Welririx.AssetManagement.Fleet.IFleetEquipment e = NewComponent<Welririx.AssetManagement.Fleet.IFleetEquipment>();
            if (parameters != null && parameters.Length > 0 && parameters[0] is GridState)
            {
                GridState gState = (GridState)parameters[0];
                // Converter.CastToInt turns SelectedKey into the AssetKey that LoadByKey uses.
                e.AssetKey = Converter.CastToInt(gState.SelectedKey);
                r += e.LoadByKey();

                // TotalUsage is written only when the load succeeded and found data; otherwise the
                // current-usage box keeps its previous value.
                if (r.IsSuccess && !r.IsNoDataFound)
                {
                    r += SetControlValueContaining("ebFEQCurrentUsage", e.TotalUsage);
                }
            }
            else
            {
                // When GetDecoratedName returns null, nothing is read or written and success is
                // returned.
                string sDecoratedName = GetDecoratedName("AssetControl_FEQ_SearchEdit_ebID");
                if (sDecoratedName != null)
                {
                    string id = GetControlValueContaining("AssetControl_FEQ_SearchEdit_ebID").ToString();
                    double currentusage = 0;
                    // An empty ID writes 0. A non-empty ID writes TotalUsage after LoadByID, whose
                    // result is added to r but does not decide whether the value is written.
                    if (id.Length > 0)
                    {
                        e.ID = id;
                        r += e.LoadByID();
                        currentusage = e.TotalUsage;
                    }
                    r += SetControlValueContaining("ebFEQCurrentUsage", currentusage);
                }
            }
            return r;
        }
        /// <summary>
        /// Plant FEquipment Changed
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Result OnPEQChange(params object[] parameters)
        {
            Result r = Result.Success;
            // Same flow as OnFEQChange, using the plant equipment component, the PEQ search box
            // and ebPEQCurrentUsage.
            Welririx.AssetManagement.Plant.IPlantEquipment e = NewComponent<Welririx.AssetManagement.Plant.IPlantEquipment>();
            if (parameters != null && parameters.Length > 0 && parameters[0] is GridState)
            {
                GridState gState = (GridState)parameters[0];
                e.AssetKey = Converter.CastToInt(gState.SelectedKey);
                r += e.LoadByKey();
                if (r.IsSuccess && !r.IsNoDataFound)
                {
                    r += SetControlValueContaining("ebPEQCurrentUsage", e.TotalUsage);
                }
            }
            else
            {
                // if a SearchEdit is used
                string sDecoratedName = GetDecoratedName("AssetControl_PEQ_SearchEdit_ebID");
                if (sDecoratedName != null)
                {
                    string id = GetControlValueContaining("AssetControl_PEQ_SearchEdit_ebID").ToString();
                    double currentusage = 0;
                    if (id.Length > 0)
                    {
                        e.ID = id;
                        r += e.LoadByID();
                        currentusage = e.TotalUsage;
                    }
                    r += SetControlValueContaining("ebPEQCurrentUsage", currentusage);
                }
            }
            return r;
        }
        /// <summary>
        /// Vehicle changed
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Result OnVEHChange(params object[] parameters)
        {
            Result r = Result.Success;
            // Same flow as OnFEQChange, using the vehicle component, the VEH search box and
            // ebVEHCurrentUsage.
            Welririx.AssetManagement.Fleet.IVehicle e = NewComponent<Welririx.AssetManagement.Fleet.IVehicle>();
            if (parameters != null && parameters.Length > 0 && parameters[0] is GridState)
            {
                GridState gState = (GridState)parameters[0];
                e.AssetKey = Converter.CastToInt(gState.SelectedKey);
                r += e.LoadByKey();
                if (r.IsSuccess && !r.IsNoDataFound)
                {
                    r += SetControlValueContaining("ebVEHCurrentUsage", e.TotalUsage);
                }
            }
            else
            {
                string sDecoratedName = GetDecoratedName("AssetControl_VEH_SearchEdit_ebID");
                if (sDecoratedName != null)
                {
                    string id = GetControlValueContaining("AssetControl_VEH_SearchEdit_ebID").ToString();
                    double currentusage = 0;
                    if (id.Length > 0)
                    {
                        e.ID = id;
                        r += e.LoadByID();
                        currentusage = e.TotalUsage;
                    }
                    r += SetControlValueContaining("ebVEHCurrentUsage", currentusage);
                }
            }
            return r;
        }

        /// <summary>
        /// ClearAssetControl
        /// </summary>
        /// <returns></returns>
        private Result ClearAssetControl()
        {
            Result r = Result.Success;
            VisualApplet child;
            ValidateChildApplets();// must run this to initialize the Child Delegates
            // Mirrors ClearBudgetNumbers: each child delegate whose AppletID contains the
            // AssetControl ID gets an instance and runs ClearAssetControl. Because r is replaced
            // on every match, only the last child's outcome is returned.
            foreach (VisualDelegate d in this.ChildDelegates)
            {
                if (d.AppletID.Contains("Welririx.AssetManagement.AssetControl"))
                {
                    r = VisualApplet.GetAppletInstance(out child, new VisualContext(null, this.Page, null, d.AppletID, d.Moniker, this.VContext.Data));
                    if (r.IsSuccess)
                        r += child.Execute("ClearAssetControl");
                }
            }
            return r;
        }
    }

}
