/*
 * Rule handlers and helpers for a group-inspection cost applet check edited contractor cost rows
 * against service contract rates and fill the contract line item from a popup or from typed
 * contract fields. They also load usage groups and add tool, labor, vehicle, fleet, plant and
 * extra item usage. Rules share components looked up by id in CompList, such as
 * "ContractorInspectionCost" and the "persist" and "persist2" labor costs that hold the charge
 * date and time ranges. PopupJobClassFromUsg stores the calling control's id under
 * SessionPopupSource for ReturnFromJobClass to consume. Extra item costs are written in a named
 * transaction through AddExtraItemUsageRecord, which is passed as a delegate to
 * ResourceUsageUtils.
 */
using System;
using System.Data;
using System.Linq;
using Welririx.Contract;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ConfigurationNew;
using Welririx.Core.ConfigurationNew.Derived.ResourceUsage;
using Welririx.Core.ServerApplication;
using Welririx.ResourcesManager.Scheduling;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.WorkManagement;
using Converter = Welririx.Core.Converter;

namespace Welririx.AssetManagement {

    public partial class GroupInspCostsAddApplet : VisualApplet {
        #region Rules
        /// <summary>
        /// Saves the first edited row of the professional usage grid once it fits a service
        /// contract rate; later updated rows in the same post are not read. The stored cost is
        /// reloaded by the row's gcCostKey and the edited cells are applied. Then the rates for the
        /// cost's contract, contractor contact and line item are scanned. The first rate whose
        /// quantity and date ranges fit decides whether the entered rate and the resulting cost are
        /// accepted. Any rejection adds a validation message or message box to the returned Result
        /// instead of saving.
        /// </summary>
        public Result OnUpdateServiceContract() {
            Result result = Result.Success;

            String gridDecName = GetDecoratedName("gridProfessionalUsage");
            GridState gridState = (GridState)GetControlValueContaining(gridDecName);
            if (gridState != null && gridState.UpdatedRows.Count > 0) {
                IGroupInspectionContractorCost iGroupInspCost = NewComponent<IGroupInspectionContractorCost>();
                iGroupInspCost.CostKey = Converter.CastToInt(gridState.UpdatedRows[0].Cells["gcCostKey"].Value);
                // The load result is only checked after the cells below are parsed, so the charge
                // dates are assigned even when the load failed; a failed load then skips all rate
                // checks.
                result += iGroupInspCost.LoadByKey();

                // A non-numeric usage or rate cell is passed to Converter; the charge dates below
                // are read with DateTime.Parse, which throws on an unparsable cell rather than
                // returning a failed Result. An empty charge-to cell leaves the end unset.
                double qty = Converter.CastToDouble(gridState.UpdatedRows[0].Cells["gcUsage"].Value);
                decimal rate = Converter.ConvertToDecimal(gridState.UpdatedRows[0].Cells["gcRate"].Value);

                iGroupInspCost.ChargeDateTime =
                    DateTime.Parse(gridState.UpdatedRows[0].Cells["gcChargeFrom"].Value.ToString());
                String chargeTo = gridState.UpdatedRows[0].Cells["gcChargeTo"].Value.ToString();
                iGroupInspCost.ChargeDateTimeEnd =
                    chargeTo.Trim().Length == 0 ? NullDefault.DateTimeDefault : DateTime.Parse(chargeTo);
                // Budget codes, comments and the whole rate search run only when the load
                // succeeded.
                if (result.IsSuccess) {
                    String destBudget = gridState.UpdatedRows[0].Cells["gcDestBudgetNum"].Value.ToString();
                    String sourceBudget = gridState.UpdatedRows[0].Cells["gcSourceBudgetNum"].Value.ToString();
                    iGroupInspCost.DestinationBudgetKey.Code = destBudget;
                    iGroupInspCost.SourceBudgetKey.Code = sourceBudget;
                    iGroupInspCost.Comments = gridState.UpdatedRows[0].Cells["gcComments"].Value.ToString();
                    // The rate collection is filtered by three keys taken from the freshly loaded
                    // cost rather than from grid cells, so the rates follow the stored contract,
                    // contractor contact and line item.
                    IServiceContractRateCollection iServiceRates = NewComponent<IServiceContractRateCollection>();
                    iServiceRates.Contract = iGroupInspCost.Contract.ContractKey;
                    iServiceRates.ContractorContact = iGroupInspCost.ContractorContact.IdentityKey;
                    iServiceRates.ContractLineItem = iGroupInspCost.ContractLineItem.ContractLineItemKey;

                    result += iServiceRates.Load();
                    // With no rates at all, the NoRatesEdit message is shown and nothing is saved.
                    if (iServiceRates.Count > 0) {
                        // qtyApproved and dateApproved record, across the whole loop, whether any
                        // rate matched on quantity and whether any then matched on dates; after
                        // the loop they choose between the quantity and effective-date messages.
                        bool usageApproved;
                        bool qtyApproved = false;
                        bool dateApproved = false;
                        foreach (IServiceContractRate iServiceRate in iServiceRates) {
                            // usageApproved is reset for each rate and only becomes true once this
                            // rate passes every date check.
                            usageApproved = false;
                            // Both quantity bounds are inclusive: with a range of 1 to 10, usages
                            // of 1 and 10 pass and 10.5 does not. Rates whose range misses the
                            // usage are skipped without a message.
                            if (iServiceRate.ApprovedMinimumQuantity <= qty &&
                                iServiceRate.ApprovedMaximumQuantity >= qty) {

                                qtyApproved = true;
                                // Usage is copied onto the cost as soon as the quantity fits, even
                                // if this rate is then skipped for its dates.
                                iGroupInspCost.Usage = qty;
                                // A rate's expire or effective date equal to
                                // NullDefault.DateTimeDefault means no limit on that side. The
                                // rate must cover both the charge start and the charge end;
                                // expiry compares dates only, so a rate expiring on the charge
                                // day is still valid for a charge later that same day.
                                if (iServiceRate.ExpireDate != NullDefault.DateTimeDefault &&
                                   iServiceRate.ExpireDate.Date < iGroupInspCost.ChargeDateTime.Date) {
                                    continue;
                                }
                                // The effective date is compared as a date against the full charge
                                // start, so a rate effective on the charge day passes: midnight of
                                // day D is not later than a charge at 09:00 on D.
                                if (iServiceRate.EffectiveDate != NullDefault.DateTimeDefault &&
                                   iServiceRate.EffectiveDate.Date > iGroupInspCost.ChargeDateTime) {
                                    continue;
                                }
                                // The same limits are applied to the charge end, so the rate must
                                // cover the whole charged span.
                                if (iServiceRate.ExpireDate != NullDefault.DateTimeDefault &&
                                   iServiceRate.ExpireDate.Date < iGroupInspCost.ChargeDateTimeEnd.Date) {
                                    continue;
                                }
                                // The effective-date test against the end is skipped when no
                                // charge end was entered, which an empty gcChargeTo cell leaves as
                                // NullDefault.DateTimeDefault.
                                if (iServiceRate.EffectiveDate != NullDefault.DateTimeDefault &&
                                   iServiceRate.EffectiveDate.Date > iGroupInspCost.ChargeDateTimeEnd &&
                                   iGroupInspCost.ChargeDateTimeEnd != NullDefault.DateTimeDefault) {
                                    continue;
                                }
                                // Reaching here sets dateApproved, so a later rejection of the
                                // rate below is reported by its own message rather than by
                                // NoEffectiveRate.
                                dateApproved = true;
                                usageApproved = true;

                                // For a variable-rate line item the entered rate must lie within
                                // the line item's inclusive MinimumRate to MaximumRate range; with
                                // 10 to 20, a rate of 20 is stored and 25 is rejected on the
                                // gcRate cell.
                                if (iGroupInspCost.ContractLineItem.IsVariableRate) {
                                    if (rate < iGroupInspCost.ContractLineItem.MinimumRate ||
                                        rate > iGroupInspCost.ContractLineItem.MaximumRate) {
                                        usageApproved = false;
                                        result += (SetValidationMessage(gridDecName + "!gcRate",
                                                                             LoadLocalString("MinMaxRate")));
                                    }
                                    else {
                                        iGroupInspCost.Rate = rate;
                                    }
                                }
                                else if (iGroupInspCost.Rate != rate) {
                                    // For a fixed-rate line item, an entered rate that differs
                                    // from the rate already stored on the cost is rejected on the
                                    // gcRate cell.
                                    result += (SetValidationMessage(gridDecName + "!gcRate", LoadLocalString("NonVariableRate")));
                                    usageApproved = false;
                                }
                                else {
                                    // A fixed-rate line item whose entered rate matched takes the
                                    // service rate's own Rate.
                                    iGroupInspCost.Rate = iServiceRate.Rate;
                                }
                                // A rejected rate ends the scan, so no later rate in the
                                // collection is tried.
                                if (usageApproved == false) {
                                    break;
                                }
                                // The cost is usage times rate, checked against the rate's
                                // inclusive approved cost range; 5 × 20 = 100 is saved with a
                                // range of 50 to 150 and refused with 120 to 200.
                                if (((decimal)iGroupInspCost.Usage * iGroupInspCost.Rate) >=
                                        iServiceRate.ApprovedMinimumCost &&
                                        ((decimal)iGroupInspCost.Usage *
                                        iGroupInspCost.Rate) <= iServiceRate.ApprovedMaximumCost) {
                                        result += iGroupInspCost.Update();
                                        // A failed update stops here, before the collection reload
                                        // and the grid refresh.
                                        if (!result.IsSuccess) {
                                            break;
                                        }
                                        // The shared "ContractorInspectionCostCollection"
                                        // component is reloaded for the current group inspection
                                        // before the grid is refreshed, so the refresh works from
                                        // the saved data; AcceptEdits runs last.
                                        IGroupInspectionContractorCostCollection iGroupInspectionContractorCost = CompList.GetById<IGroupInspectionContractorCostCollection>("ContractorInspectionCostCollection");
                                        iGroupInspectionContractorCost.GroupInspection = GroupInspectionKey;
                                        result += iGroupInspectionContractorCost.Load();
                                        result += gridState.Refresh();
                                        result += gridState.AcceptEdits();
                                        break;
                                }
                                else {
                                    // A cost outside the approved range shows MinMaxApprovedCost
                                    // and ends the scan without saving.
                                    result += OpenMessageBox(LoadLocalString("MinMaxApprovedCost"));
                                    break;
                                }
                            }
                        }
                        // No rate covered the usage at all, so the message is placed on the usage
                        // cell.
                        if (!qtyApproved) {
                            result += (SetValidationMessage(gridDecName + "!gcUsage", LoadLocalString("MinMaxApprovedQty")));
                        }
                        else if (!dateApproved) {
                            // Some rate fitted the usage, but every such rate was skipped for its
                            // dates.
                            result += OpenMessageBox(LoadLocalString("NoEffectiveRate"));
                        }
                    }
                    else {
                        result += OpenMessageBox(LoadLocalString("NoRatesEdit"));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// When a contractor cost row is opened for editing, the cost is reloaded by the grid's
        /// EditorKey. A cost whose contract key is above 1 shows CannotEditContrCost and calls
        /// AcceptEdits on the grid. Costs with a contract key of 0 or 1 are left to be edited.
        /// </summary>
        public Result OnSelectUpdateContractor() {
            Result result = Result.Success;
            string gridDecName = GetDecoratedName("gridProfessionalUsage");
            GridState gridState = (GridState)GetControlValueContaining(gridDecName);
            if (gridState != null) {
                IGroupInspectionContractorCost iGroupInspCost = NewComponent<IGroupInspectionContractorCost>();
                iGroupInspCost.CostKey = Converter.CastToInt(gridState.EditorKey);
                result += iGroupInspCost.LoadByKey();
                if (iGroupInspCost.Contract.ContractKey > 1) {
                    result += OpenMessageBox(LoadLocalString("CannotEditContrCost"));
                    result += gridState.AcceptEdits();
                }
            }
            return result;
        }

        /// <summary>
        /// Rule to popup an search to pick line item for professional cost
        /// </summary>
        /// <returns> </returns>
        public Result OnPopupLineItem() {
            // Reads the five contract edit boxes, trimmed, and opens the contract services popup
            // with them in the order contract ID, contractor, section, subsection, reference; the
            // popup answers through ReturnFromLineItemPopup.
            Result result = Result.Success;
            String contractID = "";
            String contractor = "";
            String section = "";
            String subsection = "";
            String reference = "";

            if ((GetControlValue(GetDecoratedName("ebContract")).ToString().Trim() != null)) {
                contractID = GetControlValue(GetDecoratedName("ebContract")).ToString().Trim();
            }
            if ((GetControlValue(GetDecoratedName("ebContractor")).ToString().Trim() != null)) {
                contractor = GetControlValue(GetDecoratedName("ebContractor")).ToString().Trim();
            }
            if ((GetControlValue(GetDecoratedName("ebSection")).ToString().Trim() != null)) {
                section = GetControlValue(GetDecoratedName("ebSection")).ToString().Trim();
            }
            if ((GetControlValue(GetDecoratedName("ebSubsection")).ToString().Trim() != null)) {
                subsection = GetControlValue(GetDecoratedName("ebSubsection")).ToString().Trim();
            }
            if ((GetControlValue(GetDecoratedName("ebReference")).ToString().Trim() != null)) {
                reference = GetControlValue(GetDecoratedName("ebReference")).ToString().Trim();
            }

            // result is replaced by the CallChildApplet outcome, which is returned as is.
            result = CallChildApplet("Welririx.Contract.ContractServicesPopupApplet",
                new EventDelegate(ReturnFromLineItemPopup), contractID,
                contractor, section, subsection, reference);

            return result;
        }

        // handles events raised by OnPopupLineItem
        public Result ReturnFromLineItemPopup(params object[] keys) {
            // The popup answers with at least three keys: contract key, contractor id and line
            // item key. Fewer than three keys leave the cost untouched. In every case Success is
            // returned, and the two LoadByKey results are not added to it.
            Result result = Result.Success;

            if (keys.Length > 2) {
                // Writes into the shared "ContractorInspectionCost" component, so other rules that
                // read that id see the picked contract, contractor and line item.
                IGroupInspectionContractorCost iGroupInspCost = CompList.GetById<IGroupInspectionContractorCost>("ContractorInspectionCost");
                // The contract and line item are set by key and then loaded; the contractor is set
                // by id only and is not loaded.
                iGroupInspCost.Contract.ContractKey = Converter.CastToInt(keys[0]);
                iGroupInspCost.Contract.LoadByKey();
                iGroupInspCost.ContractorContact.ContractorId = keys[1].ToString();
                iGroupInspCost.ContractLineItem.ContractLineItemKey = Converter.CastToInt(keys[2]);
                iGroupInspCost.ContractLineItem.LoadByKey();
            }

            return result;
        }

        /// <summary>
        /// Rule to search for line item for professional cost when the
        /// leavefield event is passed due to changes in the contract info.
        /// </summary>
        /// <returns> </returns>
        public Result OnChangeServiceContractInfo() {
            // Looks for a service contract line item matching the typed contract ID, section,
            // subsection and reference, and loads it into the shared "ContractorInspectionCost"
            // component; without a match the line item is cleared.
            Result result = Result.Success;

            String contractID = "";
            String section = "";
            String subsection = "";
            String reference = "";
            bool found = false;
            if ((GetControlValue(GetDecoratedName("ebContract")).ToString().Trim() != null)) {
                contractID = GetControlValue(GetDecoratedName("ebContract")).ToString().Trim();
            }
            if ((GetControlValue(GetDecoratedName("ebContractor")).ToString().Trim() != null)) {
                GetControlValue(GetDecoratedName("ebContractor")).ToString().Trim();
            }
            if ((GetControlValue(GetDecoratedName("ebSection")).ToString().Trim() != null)) {
                section = GetControlValue(GetDecoratedName("ebSection")).ToString().Trim();
            }
            if ((GetControlValue(GetDecoratedName("ebSubsection")).ToString().Trim() != null)) {
                subsection = GetControlValue(GetDecoratedName("ebSubsection")).ToString().Trim();
            }
            if ((GetControlValue(GetDecoratedName("ebReference")).ToString().Trim() != null)) {
                reference = GetControlValue(GetDecoratedName("ebReference")).ToString().Trim();
            }
            IServiceContractLineItemCollection iServiceLines = NewComponent<IServiceContractLineItemCollection>();
            // Load is called with no filter set, so every line item is scanned in memory; its
            // result is not checked.
            iServiceLines.Load();

            IGroupInspectionContractorCost iGroupInspCost = CompList.GetById<IGroupInspectionContractorCost>("ContractorInspectionCost");
            foreach (IServiceContractLineItem itemLine in iServiceLines) {
                // Each item's values are trimmed and lower-cased, while the typed values are only
                // lower-cased because they were trimmed when read, so a typed "c-1" matches a
                // stored " C-1 ". All four fields must match, and the first match wins.
                if (itemLine.Contract.ContractID.Trim().ToLower().Equals(contractID.ToLower()) &&
                    itemLine.Section.Trim().ToLower().Equals(section.ToLower()) &&
                    itemLine.Subsection.Trim().ToLower().Equals(subsection.ToLower()) &&
                    itemLine.Reference.Trim().ToLower().Equals(reference.ToLower())) {

                    iGroupInspCost.ContractLineItem.ContractLineItemKey = itemLine.ContractLineItemKey;
                    iGroupInspCost.ContractLineItem.LoadByKey();
                    found = true;
                    break;
                }
            }
            // The cleared line item gets back the typed section, subsection and reference; no line
            // item key is set.
            if (!found) {
                iGroupInspCost.ContractLineItem.Clear();
                iGroupInspCost.ContractLineItem.Section = section;
                iGroupInspCost.ContractLineItem.Subsection = subsection;
                iGroupInspCost.ContractLineItem.Reference = reference;
            }
            return result;
        }
        #endregion
        #region tool rates
        /// <summary>
        /// Add new tool usage
        /// </summary>
        /// <returns> </returns>
        public Result RuleAddToolUsage() {
            // Takes the tool code, quantity and comments from the shared "ToolInspectionCost"
            // component and refreshes gridToolUsage after a successful add.
            Result result = Result.Success;
            IGroupInspectionToolCost iGroupInspToolCost = CompList.GetById<IGroupInspectionToolCost>("ToolInspectionCost");

            // Nothing happens unless the page controls validate; child applet results are then
            // added to result.
            if (ValidatePageControls()) {
                result += ValidateChildApplets();

                // The add runs only for a successful result whose severity is exactly Information,
                // so a success carrying any other severity stops here and is returned.
                if (result.IsSuccess && result.Severity == ResultSeverity.Information) {
                    // result is replaced, not accumulated, so earlier results are dropped once the
                    // add runs.
                    result = AddNewToolUsage(iGroupInspToolCost.Tool.Code,
                                             iGroupInspToolCost.QuantityUsed,
                                            iGroupInspToolCost.Comments);

                    if (result.IsSuccess) UpdateCostsGrid("gridToolUsage");
                }
            }
            return result;
        }
        #endregion
        #region Resource Groups
        /// <summary>
        /// Updates the usage groups grid
        /// </summary>
        /// <returns>Result indicating success or failure.</returns>
        public Result RuleSelectUsageGroup() {
            // Fills the usage groups grid with the costing data of the chosen usage group type.
            Result result = Result.Success;
            DataSet dsResult = null;

            // The key is first read from the posted value of a control whose name contains
            // "ddbUsageGroup"; if that yields less than 1, the dropdown's SelectedValue is used
            // instead.
            int usageGroupKey = Converter.CastToInt(GetControlValueContaining("ddbUsageGroup"));
            if (usageGroupKey < 1) {
                DropDownBox ddbUsageGroup = (DropDownBox)FindControl("ddbUsageGroup");
                if (ddbUsageGroup != null) {
                    usageGroupKey = Converter.CastToInt(ddbUsageGroup.SelectedValue);
                }
            }
            // Keys of 1 or less load nothing and leave the grid as it was.
            if (usageGroupKey > 1) {
                IUsageGroupType iUsageGroupType = NewComponent<IUsageGroupType>();
                if (iUsageGroupType != null) {
                    iUsageGroupType.UsageGroupKey = usageGroupKey;
                    result = iUsageGroupType.LoadByKey();
                    // A lookup that succeeds but finds no row also leaves the grid unchanged.
                    if (result.IsSuccess && !result.IsNoDataFound) {
                        // GetCostingData fills dsResult through ref, and only its first table is
                        // shown.
                        result = iUsageGroupType.GetCostingData(ref dsResult);
                        // The posted grid state is preferred; when there is none, the Grid control
                        // itself is filled.
                        GridState gridState = (GridState)GetControlValue(GetDecoratedName("gridUsageGroups"));
                        if (gridState != null) {
                            if (dsResult != null && dsResult.Tables.Count > 0) {
                                gridState.AddData(dsResult.Tables[0]);
                            }
                            else {
                                // DS is NULL or has 0 tables, so clear the grid.
                                gridState.ClearData();
                            }
                            // Selections are cleared, so rows picked for a previous group are not
                            // read by RuleAddSelectedGroupUsages.
                            result += gridState.ClearSelections();
                        }
                        else {
                            Grid grid = (Grid)FindControl("gridUsageGroups");
                            if (grid != null) {
                                if (dsResult != null && dsResult.Tables.Count > 0) {
                                    grid.AddData(dsResult.Tables[0]);
                                }
                                else {
                                    // DS is NULL or has 0 tables, so clear the grid.
                                    grid.ClearData();
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Change equipment usage
        /// </summary>
        /// <returns>Result indicating success or failure.</returns>
        public Result RuleChangeUsage(params Object[] info) {
            // Calls SynchronizeDataView with an empty string on the usage groups grid state and
            // returns its result; a control value that is not a GridState leaves Success.
            Result result = Result.Success;
            Object myControl = GetControlValue(GetDecoratedName("gridUsageGroups"));
            if (myControl is GridState) {
                GridState gridState = (GridState)myControl;
                result = gridState.SynchronizeDataView("");
            }
            return result;
        }

        /// <summary>
        /// select job class for usage group type
        /// </summary>
        /// <returns></returns>
        public Result PopupJobClassFromUsg() {
            // The editor key of the usage groups grid starts with a resource kind letter. Only "E"
            // opens a popup, passing the rest of the key, so "E12" sends "12" to the job class
            // popup. Other kinds return Success without action. A null key throws at the Substring
            // call, and an empty one throws ArgumentOutOfRangeException.
            Result result = Result.Success;
            Object myControl = GetControlValue(GetDecoratedName("gridUsageGroups"));
            if (myControl is GridState) {
                GridState gridState = (GridState)myControl;
                String key = (String)gridState.EditorKey;
                String resourceKind = key.Substring(0, 1);

                String empType;
                switch (resourceKind) {
                    case "E":
                        // The current SourceID is stored first, so ReturnFromJobClass knows which
                        // control receives the chosen job class.
                        VContext.Session[SessionPopupSource] = VContext.SourceID;
                        empType = key.Substring(1);
                        CallChildApplet("Welririx.Resources.JobClassForEmployeePopupApplet", ReturnFromJobClass, empType);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// handles the call back from child applet JobClassForEmployeePopup.
        /// </summary>
        /// <param name="obj">Argumnents generated from Child Applet marker</param>
        /// <returns>Result indicating sucess or failure</returns>
        public Result ReturnFromJobClass(params Object[] obj) {
            // Without the session entry nothing is set. The entry is removed before the arguments
            // are checked, so a callback without a GridState still consumes it.
            Result result = Result.Success;
            if (VContext.Session[SessionPopupSource] != null) {
                String saveName = (String)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                if (obj != null && obj.Length > 0 && obj[0] is GridState) {
                    GridState gridState = obj[0] as GridState;
                    String fieldVal = gridState.SelectedKey.ToString();
                    // The popup grid's selected key, as a string, is written into the control
                    // whose id was saved.
                    SetControlValue(saveName, fieldVal);
                }
            }
            return result;
        }

        /// <summary>
        /// Rule to add all usage from group type.
        /// </summary>
        /// <returns>Result indicating success or failure.</returns>
        public Result RuleAddAllGroupUsages() {
            // Adds a usage for every row of the usage groups grid, using the value typed in
            // ebUsage for each row.
            Result result = Result.Success;
            Object myControl = GetControlValue(GetDecoratedName("gridUsageGroups"));
            if (myControl is GridState) {
                GridState gridState = (GridState)myControl;
                // Rows are read from gridData.Table, the whole table behind the view, so a filter
                // or sort on the view does not limit which rows are added.
                DataView gridData = gridState.Data;

                foreach (DataRow gridRow in gridData.Table.Rows) {

                    // Cells are fetched by column index: a missing column gives IndexOf -1, and
                    // GetValue then throws. A DBNull cell makes the string casts throw
                    // InvalidCastException.
                    string ordinal = (string)(gridRow.ItemArray.GetValue(
                        gridData.Table.Columns.IndexOf("gcOrdinal")));

                    string unitType = (string)(gridRow.ItemArray.GetValue(
                        gridData.Table.Columns.IndexOf("gcUnitType")));

                    string resourceID = (string)(gridRow.ItemArray.GetValue(
                        gridData.Table.Columns.IndexOf("gcID")));

                    double usage = Converter.CastToDouble(GetControlValueContaining("ebUsage"));

                    String jobClass = (string)(gridRow.ItemArray.GetValue(
                        gridData.Table.Columns.IndexOf("gcJobClass")));

                    double totalUsage = Converter.CastToDouble((gridRow.ItemArray.GetValue(
                        gridData.Table.Columns.IndexOf("gcTotalUsage"))));

                    // The first letter of gcOrdinal picks the kind. E adds labor with the row's
                    // job class. V, F and P add vehicle, fleet equipment and plant equipment with
                    // the unit type and the row's total usage. Any other letter adds nothing and
                    // leaves result as it was.
                    switch (ordinal.Substring(0, 1)) {
                        case "E":
                            result = AddNewLaborUsage(resourceID, jobClass, usage, "");
                            break;
                        case "V":
                            result = AddNewVehicleUsage(resourceID, unitType, "", usage, totalUsage, "");
                            break;
                        case "F":
                            result = AddNewFleetEquipmentUsage(resourceID, unitType, "", usage, totalUsage, "");
                            break;
                        case "P":
                            result = AddNewPlantEquipmentUsage(resourceID, unitType, "", usage, totalUsage, "");
                            break;
                    }
                    // The first failure stops the loop, and rows before it are not revisited; the
                    // current usages grid is only reloaded when every row succeeded.
                    if (!result.IsSuccess) {
                        break;
                    }
                }
                if (result.IsSuccess) LoadCurrentUsagesGrid();
            }
            return result;
        }

        /// <summary>
        /// Rule to add usage for a selected group type.
        /// </summary>
        /// <returns>Result indicating success or failure.</returns>
        public Result RuleAddSelectedGroupUsages() {
            // Uses the same per-row dispatch as RuleAddAllGroupUsages, but only over the selected
            // rows, reading cells by name; with no selection the SelectResources message is shown
            // and nothing is added.
            Result result = Result.Success;
            Object myControl = GetControlValue(GetDecoratedName("gridUsageGroups"));
            if (myControl is GridState) {
                GridState gridState = (GridState)myControl;
                double usage = Converter.CastToDouble(GetControlValueContaining("ebUsage"));

                if (gridState.SelectedRows.Count == 0) {
                    String message = LoadLocalString("SelectResources");
                    result += OpenMessageBox(message);
                }
                else {
                    foreach (GridState.GridRow gridRow in gridState.SelectedRows) {
                        // Cell values are cast straight to string, so a non-string cell throws
                        // InvalidCastException.
                        string ordinal = (string)(gridRow.Cells["gcOrdinal"].Value);

                        string unitType = (string)(gridRow.Cells["gcUnitType"].Value);

                        string resourceID = (string)(gridRow.Cells["gcID"].Value);

                        String jobClass = (string)(gridRow.Cells["gcJobClass"].Value);

                        double totalUsage = Converter.CastToDouble(gridRow.Cells["gcTotalUsage"].Value);

                        switch (ordinal.Substring(0, 1)) {
                            case "E":
                                result = AddNewLaborUsage(resourceID, jobClass, usage, "");
                                break;
                            case "V":
                                result = AddNewVehicleUsage(resourceID, unitType, "", usage, totalUsage, "");
                                break;
                            case "F":
                                result = AddNewFleetEquipmentUsage(resourceID, unitType, "", usage, totalUsage, "");
                                break;
                            case "P":
                                result = AddNewPlantEquipmentUsage(resourceID, unitType, "", usage, totalUsage, "");
                                break;
                        }
                        // The first failure stops the loop; the current usages grid is reloaded
                        // only if every selected row succeeded.
                        if (!result.IsSuccess) {
                            break;
                        }
                    }
                    if (result.IsSuccess) LoadCurrentUsagesGrid();
                }
            }
            return result;
        }
        #endregion
        #region Helper Functions
        #region AddExtraItem Methods
        /// <summary>
        /// Adds the new extra item.
        /// </summary>
        /// <param name="extraItem">The selected extra item.</param>
        /// <param name="quantity">The quantity.</param>
        /// <param name="comments">The comments.</param>
        /// <returns>Result indicating success or failure.</returns>
        private Result AddNewExtraItemUsage(string extraItem, double quantity, string comments) {
            // Adds extra item usage for the charge period held by "persist" (date range) and
            // "persist2" (time range). After CheckChargeFields passes, a transaction named
            // CostTransactionName is opened on the extra item cost collection. ResourceUsageUtils
            // then receives both ranges, the parameters and AddExtraItemUsageRecord as the
            // delegate that writes records. Success commits and reloads the collection for the
            // group inspection; failure rolls back.
            Result result = Result.Success;

            IGroupInspectionExtraItemCostCollection iExtraItemCostCollection = CompList.GetById<IGroupInspectionExtraItemCostCollection>("ExtraItemInspectionCostCollection");
            IGroupInspectionLaborCost iGrpInsp = CompList.GetById<IGroupInspectionLaborCost>("persist");
            IGroupInspectionLaborCost iGrpInspTime = CompList.GetById<IGroupInspectionLaborCost>("persist2");

            // CheckChargeFields replaces the initial Success; when it fails nothing is written,
            // but the resets at the end still run.
            result = CheckChargeFields(false);

            if (result.IsSuccess) {
                ResourceUsageParams extraParams = new ResourceUsageParams();
                extraParams.ExtraItemCode = extraItem;

                extraParams.Usage = quantity;
                extraParams.Comments = comments;

                result += iExtraItemCostCollection.BeginTransaction(CostTransactionName);
                // The costing call runs only if the transaction opened.
                if (result.IsSuccess)
                    result += ResourceUsageUtils.ResourceUsageDateAndTimeCosting(iGrpInsp.ChargeDateTime,
                        iGrpInsp.ChargeDateTimeEnd, iGrpInspTime.ChargeDateTime, iGrpInspTime.ChargeDateTimeEnd,
                        extraParams, AddExtraItemUsageRecord, CurrentUser);

                if (result.IsSuccess) {
                    result += iExtraItemCostCollection.CommitTransaction(CostTransactionName);
                    IGroupInspectionExtraItemCostCollection iGroupInspectionExtraItemCost = CompList.GetById<IGroupInspectionExtraItemCostCollection>("ExtraItemInspectionCostCollection");
                    iGroupInspectionExtraItemCost.GroupInspection = GroupInspectionKey;
                    result += iGroupInspectionExtraItemCost.Load();
                }
                else {
                    result += iExtraItemCostCollection.RollBackTransaction(CostTransactionName);
                }
            }

            // Whatever the outcome, a charge end not enabled by the DateChargeTo state and a time
            // range not enabled by TimeCharge are reset to DateTime.MinValue on the persisted
            // components.
            if ((String)GetStateValue("DateChargeTo") == "No") {
                iGrpInsp.ChargeDateTimeEnd = DateTime.MinValue;
            }
            if ((String)GetStateValue("TimeCharge") == "No") {
                iGrpInspTime.ChargeDateTime = DateTime.MinValue;
                iGrpInspTime.ChargeDateTimeEnd = DateTime.MinValue;
            }
            return result;
        }

        /// <summary>
        /// Adds the Extra item usage record.
        /// </summary>
        /// <param name="chargeStart">The beginning charge time.</param>
        /// <param name="chargeEnd">The ending charge time.</param>
        /// <param name="days">The days the resource was used.</param>
        /// <param name="percentageHours">The percentage of hours to be used for this item.</param>
        /// <param name="extraParams">Any extra parameters required to be passed to the operation.</param>
        /// <returns>Result indicating success or failure.</returns>
        private Result AddExtraItemUsageRecord(DateTime chargeStart, DateTime chargeEnd,
            double days, double percentageHours, ResourceUsageParams extraParams) {
            // Writes one extra item cost for one charge span, called through the delegate passed
            // in AddNewExtraItemUsage. The defaults and the record to add are both looked up by
            // the id "ExtraItemInspectionCost", and the "persist" labor cost supplies the rate
            // override and budgets.
            Result result = Result.Success;

            IGroupInspectionExtraItemCost extraItemDefaults = CompList.GetById<IGroupInspectionExtraItemCost>("ExtraItemInspectionCost");
            IGroupInspectionLaborCost labor = (IGroupInspectionLaborCost)CompList["persist"];
            IGroupInspectionExtraItemCost iExtraCost = CompList.GetById<IGroupInspectionExtraItemCost>("ExtraItemInspectionCost");

            // Get it into the list so we can save it
            iExtraCost.CopyFrom(extraItemDefaults); // Pick up some defaults

            // With days above 0, the usage is scaled by CalculateUsagePercentage from days and
            // percentageHours; with 0 or fewer days, the full usage is charged.
            double quantity = extraParams.Usage;
            if (days > 0) {
                result += ResourceUsageUtils.CalculateUsagePercentage(extraParams.Usage,
                    days, percentageHours, out quantity);
            }
            iExtraCost.ExtraItem.Code = extraParams.ExtraItemCode;
            iExtraCost.QuantityUsed = quantity;
            iExtraCost.Comments = extraParams.Comments;

            iExtraCost.ChargeDateTime = chargeStart;
            iExtraCost.ChargeDateTimeEnd = chargeEnd;
            iExtraCost.GroupInspection.GroupInspectionKey = GroupInspectionKey;

            // A nonzero rate on the "persist" labor cost overrides the extra item's own rate.
            if (labor.Rate != 0) iExtraCost.Rate = labor.Rate;
            else {
                iExtraCost.Rate = iExtraCost.ExtraItem.Rate;
            }
            // The total is computed in double and converted to decimal, so a rate of 12.5 with a
            // quantity of 4 gives 50.
            iExtraCost.TotalCost = (decimal)((double)iExtraCost.Rate * iExtraCost.QuantityUsed);
            // Budget keys of 1 or less on the labor cost are not copied; null is set instead.
            iExtraCost.DestinationBudgetKey = labor.DestinationBudgetKey.BudgetNumberKey > 1
                ? labor.DestinationBudgetKey
                : null;
            iExtraCost.SourceBudgetKey = labor.SourceBudgetKey.BudgetNumberKey > 1
                ? labor.SourceBudgetKey
                : null;

            // The "AddItemCost" transaction is opened while the caller's CostTransactionName
            // transaction is open. result becomes the Add outcome, so commit or rollback depends
            // on the add alone.
            result += iExtraCost.BeginTransaction("AddItemCost");
            if (result.IsSuccess) {
                result = iExtraCost.Add();

                if (result.IsSuccess)
                    result += iExtraCost.CommitTransaction("AddItemCost");
                else
                    result += iExtraCost.RollBackTransaction("AddItemCost");
            }
            return result;
        }

        /// <summary>
        /// Add the items from the Add Resource Group menu items in webClient.xml
        /// to the dropdown box.
        /// </summary>
        /// <param name="ddb">The drop down box</param>
        /// <returns>Operation result</returns>
        private Result AddDropdownItems(DropDownBox ddb) {
            // Fills the dropdown from the group inspection section of the "ResourceUsage"
            // configuration. Each menu item's Name becomes the text and its Id the value, and an
            // item is added only if the current user has its AccessId. A missing config or section
            // adds nothing.
            Result result = Result.Success;

            ResourceUsageConfig config = (ResourceUsageConfig)ConfigContext.GetConfig("ResourceUsage");
            if (config != null) {
                SectionConfigElement typeSection = config.Config.GetSectionGroupInspection();
                if (typeSection != null) {
                    foreach (ItemConfigElement item in typeSection.Menu.Items) {
                        string sAddResourceType = item.Name;
                        string sDetailPage = item.Id;
                        int nAccessId = item.AccessId;
                        DropDownItem ddi = new DropDownItem(sAddResourceType, sDetailPage);

                        if (CurrentUser.HasAccess(nAccessId))
                            ddb.AddItem(ddi);
                    }
                }
            }
            // if there are any ddb menu items, you need to load the startup page for the first
            // ddb menu item
            if (result.IsSuccess && ddb.Items.Count > 0)
                result = SwapDetailsPage(ddb.Items[0].Value);
            return result;
        }

        /// <summary>
        /// Updates the costs grid after a new cost has been added.
        /// </summary>
        /// <param name="stringCostGridName">The name of the grid to update.</param>
        private void UpdateCostsGrid(string stringCostGridName) {
            // Refreshes the named cost grid's posted state; the Refresh result is discarded, and a
            // missing grid state is ignored.
            GridState gridState = (GridState)GetControlValue(GetDecoratedName(stringCostGridName));
            if (gridState != null) {
                gridState.Refresh();
            }
        }
        #endregion
        #endregion
    }
}
