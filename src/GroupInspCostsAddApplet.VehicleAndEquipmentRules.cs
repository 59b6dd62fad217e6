/*
 * Handles the asset lookups, grid edits and add actions for vehicle, plant equipment and fleet
 * equipment cost lines on the group inspection cost page. Each popup event builds an optional
 * filter from the unit ID typed in the control that raised it, then opens AssetControlLookupApplet
 * with a callback for when it closes. The callbacks write the chosen asset key either into a
 * shared cost-line component or into a grid's edit row. The grid update rules read the first
 * updated row, find the matching collection item by key, save an edited copy and copy it back
 * before the grid redraws. State is shared through components fetched from CompList by string ids
 * such as "persist", "VehicleInspectionCost" and "PlantEquipmentInspectionCost", so the popup
 * callbacks must run before the add rules that read these values.
 */
using System;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.OutputCacheManager;
using Welririx.Core.Searching;
using Welririx.MessageRouter;
using Welririx.MessageRouter.Routers;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Common;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Systems;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Fleet;
using Welririx.AssetManagement.Plant;

namespace Welririx.AssetManagement
{
	public partial class GroupInspCostsAddApplet : VisualApplet
	{
		#region Asset Popup for the Vehicle field
		/// <summary>
		/// Raises an AssetControlLookupApplet popup.
		/// </summary>
		[WebCallable(true)]
		public Result EventAssetPopupVeh()
		{

			// Filter list for the lookup. It stays empty when the source control holds no unit ID,
			// so the lookup then opens without a prefilter.
			DBOperativeCollection ops = new DBOperativeCollection();
			// VContext.SourceID names the control that raised this event, and its current value is
			// taken as the typed unit ID. The cast assumes that value is a string or null.
			string unitId = (string)GetControlValue(VContext.SourceID);
			if (unitId != null && unitId.Length > 0)
			{
				// Limits the lookup to rows whose vehicle unit ID equals the typed text, using the
				// vehicle cost module code and property.
				ops.Add(new IDOperativeByCommonID(GroupInspectionVehicleCost.Config.Metadata.ModuleCode, GroupInspectionVehicleCost.Config.Properties.VehicleUnitID, ComparisonOperator.Equals, unitId));
			}
			// Opens the lookup as a child applet, and OnAssocPopupCloseVeh receives its result on
			// close. The arguments are the filter, the asset type, the control path under PagePath
			// and the caption, in that order.
			return CallChildApplet(
				"Welririx.AssetManagement.AssetControlLookupApplet",
				new EventDelegate(OnAssocPopupCloseVeh),
				new object[] { ops, AssetTypes.Vehicle, PagePath + "/AssetControl/AssetControlLookup_SingleField.ascx", "Vehicle" });
		}

		/// <summary>
		/// Used to Update the Vehicle field and the Hourse Worked field
		/// </summary>
		public Result OnAssocPopupCloseVeh(params object[] keys)
		{
			// Stays Success when the popup closes without a GridState, so closing with no
			// selection changes nothing.
			Result res = Result.Success;
			// "persist" is the labor-cost component whose HoursWorked the page shows. It is
			// fetched before the keys are checked.
			IGroupInspectionLaborCost persist = CompList.GetById<IGroupInspectionLaborCost>("persist");
			// The child applet returns its grid state as the first argument. Any other first
			// argument means there is no selection to apply.
			if (keys.Length > 0 && keys[0] is GridState)
			{
				GridState state = (GridState)keys[0];
				// The vehicle line being entered on the form. When it is absent, nothing is
				// applied and Success is returned.
				IGroupInspectionVehicleCost iLine = CompList.GetById<IGroupInspectionVehicleCost>("VehicleInspectionCost");
				if (iLine != null)
				{                   
					// The selected key may arrive boxed as Int32 or as its string form. For "42",
					// int.Parse gives 42. A key of any other type leaves AssetKey as it was.
					if (state.SelectedKey is Int32)
					{
						iLine.Vehicle.AssetKey = (Int32)state.SelectedKey;
					}
					else if (state.SelectedKey is string)
					{
						iLine.Vehicle.AssetKey = int.Parse(state.SelectedKey.ToString());
					}
					// Vehicle.Detail is read after AssetKey is set and cast to IVehicle. Its
					// TotalUsage becomes the hours worked that RuleAddVehicleUsage later passes
					// on.
					persist.HoursWorked = ((IVehicle)iLine.Vehicle.Detail).TotalUsage;
					// The vehicle type follows the unit type of the chosen vehicle. LoadByKey's
					// outcome becomes the method's result.
					iLine.VehicleType.Code = iLine.Vehicle.UnitType;
					res = iLine.VehicleType.LoadByKey();
				}
			}
			return res;
		}
		#endregion

		#region Rules for the Vehicle grids

		/// <summary>
		/// Update Vehicle Grid
		/// </summary>
		[WebCallable(true)]
		public Result RuleUpdateVehicleGrid(params object[] info)
		{
			Result res = Result.Success;
			// GetDecoratedName yields null when the page has no control of that name. The
			// type-usage grid is tried first, so if both names resolve, the vehicle-usage grid is
			// not read here.
			string strgridVehicleTypeUsage = GetDecoratedName("gridVehicleTypeUsage");
			string strgridVehicleUsage = GetDecoratedName("gridVehicleUsage");
			GridState state = null;
			if (strgridVehicleTypeUsage !=null)
			{
				state = (GridState)(GetControlValue(strgridVehicleTypeUsage));
			}
			else if(strgridVehicleUsage!=null)
			{
				state = (GridState)(GetControlValue(strgridVehicleUsage));
			}
			// Without a grid state there is nothing to save, and Success is returned.
			if (state != null)
			{

				// The collection behind the grid rows. The edited row is located in it by primary
				// key.
				IGroupInspectionVehicleCostCollection InspVehicleCost = CompList.GetById<IGroupInspectionVehicleCostCollection>("VehicleInspectionCostCollection");
				// Edits go into a fresh component, so the collection item stays unchanged unless
				// Update succeeds.
				IGroupInspectionVehicleCost InspVehicleCostNew = NewComponent<IGroupInspectionVehicleCost>();
				IGroupInspectionVehicleCost InspVehicleCostOld = null;
				IComponent oldComponent = null;

				// The initial 1 is replaced at once by the key read from the edited row.
				int pkRowEdited = 1;
				int index = 0;
			 
				// Only the first updated row is handled. Its gcCostVehicleKey cell holds the cost
				// record's primary key.
				pkRowEdited = (Int32)state.UpdatedRows[0].Cells["gcCostVehicleKey"].Value;
                // FindByKey fills oldComponent and its position by reference. The position is not
                // used afterwards.
                res = InspVehicleCost.FindByKey(pkRowEdited, ref oldComponent, ref index);
				if (oldComponent != null)
				{
					InspVehicleCostOld = (IGroupInspectionVehicleCost)oldComponent;
					// Copying the found item first keeps every field the grid does not edit.
					InspVehicleCostNew.CopyFrom(InspVehicleCostOld);
				}

				// Without a matching item, FindByKey's result is returned and nothing is saved.
				if (res.IsSuccess && InspVehicleCostOld != null )
				{
					if (res.IsSuccess)
					{
						// Each cast expects the cell to hold exactly that type. For example,
						// gcQuantityUsed must hold a boxed Double and gcChargeFrom a DateTime.
						InspVehicleCostNew.QuantityUsed = (Double)state.UpdatedRows[0].Cells["gcQuantityUsed"].Value;
						InspVehicleCostNew.VehicleType.Code = (String)state.UpdatedRows[0].Cells["gcVehicleType"].Value;
						InspVehicleCostNew.ChargeDateTime = (DateTime)state.UpdatedRows[0].Cells["gcChargeFrom"].Value;
						InspVehicleCostNew.ChargeDateTimeEnd = (DateTime)state.UpdatedRows[0].Cells["gcChargeTo"].Value;
						InspVehicleCostNew.Comments = (string)state.UpdatedRows[0].Cells["gcComments"].Value;
						// Fresh budget components replace the copied ones, each loaded by the code
						// shown in its cell. The Load results are not checked, so they do not stop
						// the save.
						InspVehicleCostNew.SourceBudgetKey = NewComponent<IBudgetNumber>();
						InspVehicleCostNew.SourceBudgetKey.Code = (state.UpdatedRows[0].Cells["gcSourceBudgetNum"].Value).ToString();
						InspVehicleCostNew.SourceBudgetKey.Load();
						InspVehicleCostNew.DestinationBudgetKey =  NewComponent<IBudgetNumber>();
						InspVehicleCostNew.DestinationBudgetKey.Code = (state.UpdatedRows[0].Cells["gcDestBudgetNum"].Value).ToString();
						InspVehicleCostNew.DestinationBudgetKey.Load();
						// A vehicle cell that is empty or a single space sets AssetKey to 1
						// without loading. Otherwise the hidden gcCompKey cell supplies the key,
						// and the LoadByKey result decides whether the save goes on.
						if ((((string)state.UpdatedRows[0].Cells["gcVehicle"].Value).Equals("")) || (state.UpdatedRows[0].Cells["gcVehicle"].Value).Equals(" "))
						{
							InspVehicleCostNew.Vehicle.AssetKey = 1;
						}
						else
						{
							InspVehicleCostNew.Vehicle.AssetKey = (Int32)state.UpdatedRows[0].Cells["gcCompKey"].Value;
							res = InspVehicleCostNew.Vehicle.LoadByKey();
						}

						// The rate is taken only when the row contains a gcRate column, found by
						// scanning the cells by column ID. Without that column, the copied rate is
						// kept.
						foreach (GridState.GridCell cell in state.UpdatedRows[0].Cells)
						{
							if (cell.Column.ID.Equals("gcRate"))
							{
								InspVehicleCostNew.Rate = (Decimal)cell.Value;
							}
						}
					}
					if (res.IsSuccess)
					{
						// After a successful Update, the edited values are copied back into the
						// collection item so the grid redraws from it. The vehicle, type and both
						// budget components are copied one by one after the parent copy.
						res = InspVehicleCostNew.Update();
						if (res.IsSuccess)
						{
							InspVehicleCostOld.CopyFrom(InspVehicleCostNew);
							InspVehicleCostOld.Vehicle.CopyFrom(InspVehicleCostNew.Vehicle);
							InspVehicleCostOld.VehicleType.CopyFrom(InspVehicleCostNew.VehicleType);
							InspVehicleCostOld.SourceBudgetKey.CopyFrom(InspVehicleCostNew.SourceBudgetKey);
							InspVehicleCostOld.DestinationBudgetKey.CopyFrom(InspVehicleCostNew.DestinationBudgetKey);
							// Redraws the grid from the collection, which now holds the saved
							// values.
							state.Refresh(true); //refresh grid after updation
						}
					}
				}
			}
			return res;
		}
		#endregion

		/// <summary>
		/// Call server method AddNewVehicleUsage
		/// </summary>
		[WebCallable(true)]
		public Result RuleAddVehicleUsage()
		{
			Result result = Result.Success;
			// The line holds the values typed on the entry form. persist supplies the hours worked
			// that the popup callback set.
			IGroupInspectionVehicleCost line = CompList.GetById<IGroupInspectionVehicleCost>("VehicleInspectionCost");
			IGroupInspectionLaborCost persist = CompList.GetById<IGroupInspectionLaborCost>("persist");  
			// Page controls must validate first. If they fail, the initial Success is returned and
			// nothing is added.
			if (ValidatePageControls())
			{
				// The += merges the child applets' validation outcome into the running result.
				result += ValidateChildApplets();

				// Severity must be exactly Success, so warnings from validation also block the
				// add.
				if (result.IsSuccess && (result.Severity == Welririx.Core.ResultSeverity.Success))
				{
					// Passes the chosen vehicle's ID, type code, operator employee ID, quantity,
					// hours worked and comments. Only a successful add redraws the vehicle-usage
					// grid.
					result = AddNewVehicleUsage(line.Vehicle.ID, line.VehicleType.Code, line.Operator.EmployeeID, line.QuantityUsed, persist.HoursWorked, line.Comments);
					if (result.IsSuccess)
					{
						UpdateCostsGrid("gridVehicleUsage");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Call server method AddNewVehicleUsage
		/// </summary>
		[WebCallable(true)]
		public Result RuleAddVehicleTypeUsage()
		{
			Result result = Result.Success;
			// Unlike RuleAddVehicleUsage, this rule does not read persist, because no specific
			// vehicle is involved.
			IGroupInspectionVehicleCost line = CompList.GetById<IGroupInspectionVehicleCost>("VehicleInspectionCost");
			if (ValidatePageControls())
			{
				result += ValidateChildApplets();

				if (result.IsSuccess && (result.Severity == Welririx.Core.ResultSeverity.Success))
				{
					// A type-only usage entry. The unit ID is empty and hours worked is zero, so
					// the type code alone identifies the asset.
					result = AddNewVehicleUsage(String.Empty, line.VehicleType.Code, line.Operator.EmployeeID, line.QuantityUsed, 0d, line.Comments);
					if (result.IsSuccess)
					{
						// The entry appears in the type-usage grid, not the vehicle-usage grid.
						UpdateCostsGrid("gridVehicleTypeUsage");
					}
				}
			}
			return result;
		}
        #region Asset inline popup lookup for the Plant Equipment Unit type field

        /// <summary>
        /// Raises an AssetControlLookupApplet popup.
        /// </summary>
        [WebCallable(true)]
        public Result EventAssetInlinePopupPlantEQ()
        {

            // Same filter scheme as the vehicle popup, but keyed on the plant equipment cost unit
            // ID.
            DBOperativeCollection ops = new DBOperativeCollection();
            string unitId = (string)GetControlValue(VContext.SourceID);
            if (unitId != null && unitId.Length > 0)
            {
                ops.Add(new IDOperativeByCommonID(GroupInspectionPlantEquipmentCost.Config.Metadata.ModuleCode, GroupInspectionPlantEquipmentCost.Config.Properties.EquipmentUnitID, ComparisonOperator.Equals, unitId));
            }
            // In this inline variant, the close callback fills the grid's edit row rather than the
            // entry form.
            return CallChildApplet(
                "Welririx.AssetManagement.AssetControlLookupApplet",
                new EventDelegate(OnAssocInlinePopupClosePlantEQ),
                new object[] { ops, AssetTypes.PlantEquipment, PagePath + "/AssetControl/AssetControlLookup_SingleField.ascx", "Plant Equipment" });
        }

        /// <summary>
        /// Used to Fill the 
        /// plant equipment fields after closing the Asset Inline Popup Lookup
        /// </summary>
        [WebCallable(true)]
        public Result OnAssocInlinePopupClosePlantEQ(params object[] info)
        {
            Result result = Result.Success;
            // Null info, an empty array, or a first element that is not a GridState leaves the
            // result at Success with nothing changed.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState state = info[0] as GridState;

                // The type-usage grid takes precedence when both names resolve. The chosen grid's
                // edit row receives the selected key.
                String strgridPlantEqTypeUsage = GetDecoratedName("gridPlantEqTypeUsage");
                String strgridPlantEqUsage = GetDecoratedName("gridPlantEqUsage");
                if (strgridPlantEqTypeUsage != null)
                {
                    // SourceID is the edit-row unit field that opened the popup. It also serves as
                    // the base name for the sibling type and rate fields.
                    result = SetPlantFieldsAfterAssetInlinePopup(state, VContext.SourceID, strgridPlantEqTypeUsage);
                }
                else if (strgridPlantEqUsage != null)
                {
                    result = SetPlantFieldsAfterAssetInlinePopup(state, VContext.SourceID, strgridPlantEqUsage);
                }


            }
            return result;
        }

        /// <summary>
        /// Based upon the result of the Lookup 
        /// sets the value of the containing fields
        /// </summary>
        private Result SetPlantFieldsAfterAssetInlinePopup(GridState state, string unitIDFieldName, string compkeyGridName)
        {
            // Starts as NoDataFound, so a lookup closed without a selection reports that and sets
            // no focus.
            Result result = Result.NoDataFound;
            if (state.SelectedKey != null)
            {
                // Writes the chosen asset's ID, read from the first selected row's "Asset.ID"
                // cell, into the unit field. This result is what the method returns unless the
                // focus step replaces it.
                result = SetControlValue(unitIDFieldName, Converter.CastToString(state.SelectedRows[0].Cells["Asset.ID"].Value));

                //Refresh the Eq unit type and rate values under the edit row
                GridState gridState = null;
                if (compkeyGridName != null)
                {
                    gridState = (GridState)(GetControlValue(compkeyGridName));
                }
                if (gridState != null)
                {
                    // Only a grid with a gcCompKey column receives the key and the derived type
                    // and rate.
                    GridColumn compKeyColumn = gridState.Columns["gcCompKey"];
                    if (compKeyColumn != null)
                    {
                        IGroupInspectionPlantEquipmentCost iCost = CompList.GetById<IGroupInspectionPlantEquipmentCost>("PlantEquipmentInspectionCost");
                        // Setting AssetKey on the shared plant cost line lets UnitType and Detail
                        // below describe the chosen equipment.
                        iCost.EquipmentUnit.AssetKey = Converter.CastToInt(state.SelectedKey);
                        // Stores the key in the editor record's hidden gcCompKey cell.
                        // RuleUpdatePlantEquipmentGrid later reads that cell from the updated row.
                        gridState.SetCellValue("_EDITOR_RECORD_", gridState.Columns["gcCompKey"], Converter.CastToInt(state.SelectedKey));
                        // Sibling field names are derived by text replacement. For example,
                        // "row_gcEquipment" becomes "row_gcEquipmentType" here and "row_gcRate"
                        // below. The results of these two writes are not kept.
                        this.SetControlValue(unitIDFieldName.Replace("gcEquipment", "gcEquipmentType"), Converter.CastToString(iCost.EquipmentUnit.UnitType));
                        // The rate comes from the unit type of the equipment's detail, cast to
                        // IPlantEquipment and converted to double.
                        this.SetControlValue(unitIDFieldName.Replace("gcEquipment", "gcRate"), Converter.CastToDouble(((IPlantEquipment)iCost.EquipmentUnit.Detail).UnitType.Rate));
                    }
                }
                // Focus returns to the unit field only after the ID was written successfully. The
                // AddCommand result then becomes the method's result.
                if ((result.IsSuccess == true) && (result.IsNoDataFound == false))
                {
                    result = this.Page.AddCommand(new CmdSetFocus(unitIDFieldName));
                }
            }
            return result;
        }

        #endregion

        #region Asset popup for the Plant Equipment field

        /// <summary>
        /// Raises an AssetControlLookupApplet popup.
        /// </summary>
        [WebCallable(true)]
        public Result EventAssetPopupPlantEQ()
        {
            // Same filter as the inline plant lookup. This popup's callback fills the entry form's
            // equipment line instead of a grid row.
            DBOperativeCollection ops = new DBOperativeCollection();
            string unitId = (string)GetControlValue(VContext.SourceID);
            if (unitId != null && unitId.Length > 0)
            {
                ops.Add(new IDOperativeByCommonID(GroupInspectionPlantEquipmentCost.Config.Metadata.ModuleCode, GroupInspectionPlantEquipmentCost.Config.Properties.EquipmentUnitID, ComparisonOperator.Equals, unitId));
            }
            // Closing the lookup calls OnAssocPopupClosePlantEQ with the lookup's grid state as
            // the first key.
            return CallChildApplet(
                "Welririx.AssetManagement.AssetControlLookupApplet",
                new EventDelegate(OnAssocPopupClosePlantEQ),
                new object[] { ops, AssetTypes.PlantEquipment, PagePath + "/AssetControl/AssetControlLookup_SingleField.ascx", "Plant Equipment" });
        }

        /// <summary>
        /// Used to Update the Plant Equipment field and the Hourse Worked field
        /// </summary>
        public Result OnAssocPopupClosePlantEQ(params object[] keys)
        {
            Result res = Result.Success;
            // Fetched for the hours worked that the chosen equipment's total usage supplies below.
            IGroupInspectionLaborCost persist = CompList.GetById<IGroupInspectionLaborCost>("persist");
            if (keys.Length > 0 && keys[0] is GridState)
            {
                GridState state = (GridState)keys[0];
                IGroupInspectionPlantEquipmentCost iLine = CompList.GetById<IGroupInspectionPlantEquipmentCost>("PlantEquipmentInspectionCost");
                if (iLine != null)
                {
                    // Accepts an Int32 key or its string form, as in the vehicle callback. Other
                    // key types leave AssetKey unchanged.
                    if (state.SelectedKey is Int32)
                    {
                        iLine.EquipmentUnit.AssetKey = (Int32)state.SelectedKey;
                    }
                    else if (state.SelectedKey is string)
                    {
                        iLine.EquipmentUnit.AssetKey = int.Parse(state.SelectedKey.ToString());
                    }
                    // Detail is cast to IPlantEquipment. Its TotalUsage becomes the hours worked
                    // that RuleAddPlantEquipmentUsage passes on.
                    persist.HoursWorked = ((IPlantEquipment)iLine.EquipmentUnit.Detail).TotalUsage;
                    // The equipment type follows the chosen unit's type. Its LoadByKey result is
                    // returned.
                    iLine.EquipmentType.Code = iLine.EquipmentUnit.UnitType;
                    res = iLine.EquipmentType.LoadByKey();
                }
            }
            return res;
        }
        #endregion

        #region Rules for the Plant Equipment grids

        /// <summary>
        /// Update Plant Equipment Grid
        /// </summary>
        [WebCallable(true)]
        public Result RuleUpdatePlantEquipmentGrid(params object[] info)
        {
            Result res = Result.Success;
            // Unlike the vehicle rule, the usage grid is tried before the type-usage grid here.
            string strgridPlantEqUsage = GetDecoratedName("gridPlantEqUsage");
            string strgridPlantEqTypeUsage = GetDecoratedName("gridPlantEqTypeUsage");
            GridState state = null;
            if (strgridPlantEqUsage != null)
            {
                state = (GridState)(GetControlValue(strgridPlantEqUsage));
            }
            else if(strgridPlantEqTypeUsage!=null)
            {
                state = (GridState)(GetControlValue(strgridPlantEqTypeUsage));
            }
            // Without a grid state, nothing is saved and Success is returned.
            if (state != null)
            {

                IGroupInspectionPlantEquipmentCostCollection InspPlantEqCost = CompList.GetById<IGroupInspectionPlantEquipmentCostCollection>("PlantEquipmentInspectionCostCollection");
                // A fresh component receives the edits, so the collection item changes only after
                // a successful Update.
                IGroupInspectionPlantEquipmentCost InspPlantEqCostNew = NewComponent<IGroupInspectionPlantEquipmentCost>();
                IGroupInspectionPlantEquipmentCost InspPlantEqCostOld = null;
                IComponent oldComponent = null;

                int pkRowEdited = 1;
                int index = 0;
            
                // The key cell here is gcCostKey, while the vehicle grid uses gcCostVehicleKey.
                // Only the first updated row is processed.
                pkRowEdited = (Int32)state.UpdatedRows[0].Cells["gcCostKey"].Value;
                // FindByKey fills oldComponent and its index by reference. A missing item ends the
                // rule with FindByKey's result.
                res = InspPlantEqCost.FindByKey(pkRowEdited, ref oldComponent, ref index);
                if (oldComponent != null)
                {
                    InspPlantEqCostOld = (IGroupInspectionPlantEquipmentCost)oldComponent;
                    InspPlantEqCostNew.CopyFrom(InspPlantEqCostOld);
                }
                  
                if (res.IsSuccess && InspPlantEqCostOld != null)
                {
                    if (res.IsSuccess)
                    {
                        // The quantity comes from gcUsage rather than gcQuantityUsed. The casts
                        // expect the exact cell types.
                        InspPlantEqCostNew.QuantityUsed = (Double)state.UpdatedRows[0].Cells["gcUsage"].Value;
                        InspPlantEqCostNew.EquipmentType.Code = (String)state.UpdatedRows[0].Cells["gcEquipmentType"].Value;
                        InspPlantEqCostNew.ChargeDateTime = (DateTime)state.UpdatedRows[0].Cells["gcChargeFrom"].Value;
                        InspPlantEqCostNew.ChargeDateTimeEnd = (DateTime)state.UpdatedRows[0].Cells["gcChargeTo"].Value;
                        InspPlantEqCostNew.Comments = (string)state.UpdatedRows[0].Cells["gcComments"].Value;
                        // Fresh budget components are loaded from the code text in each budget
                        // cell. Their Load results are ignored.
                        InspPlantEqCostNew.SourceBudgetKey = NewComponent<IBudgetNumber>();
                        InspPlantEqCostNew.SourceBudgetKey.Code = (state.UpdatedRows[0].Cells["gcSourceBudgetNum"].Value).ToString();
                        InspPlantEqCostNew.SourceBudgetKey.Load();
                        InspPlantEqCostNew.DestinationBudgetKey = NewComponent<IBudgetNumber>();
                        InspPlantEqCostNew.DestinationBudgetKey.Code = (state.UpdatedRows[0].Cells["gcDestBudgetNum"].Value).ToString();
                        InspPlantEqCostNew.DestinationBudgetKey.Load();
                        // A blank or single-space equipment cell sets AssetKey to 1 without
                        // loading. Otherwise the key written by the inline lookup into gcCompKey
                        // is loaded, and its result gates the save.
                        if (((string)state.UpdatedRows[0].Cells["gcEquipment"].Value).Equals("") || (state.UpdatedRows[0].Cells["gcEquipment"].Value).Equals(" "))
                        {
                            InspPlantEqCostNew.EquipmentUnit.AssetKey = 1;
                        }
                        else
                        {
                            InspPlantEqCostNew.EquipmentUnit.AssetKey = (Int32)state.UpdatedRows[0].Cells["gcCompKey"].Value;
                            res = InspPlantEqCostNew.EquipmentUnit.LoadByKey();
                        }

                        // The rate is set only when a gcRate column is present in the row.
                        // Otherwise the copied rate remains.
                        foreach (GridState.GridCell cell in state.UpdatedRows[0].Cells)
                        {
                            if (cell.Column.ID.Equals("gcRate"))
                            {
                                InspPlantEqCostNew.Rate = (Decimal)cell.Value;
                            }
                        }
                    }
                    if (res.IsSuccess)
                    {
                        // Once saved, the collection item receives the edited values, and its
                        // nested components are copied one by one, before the grid refresh.
                        res = InspPlantEqCostNew.Update(); 
                        if (res.IsSuccess)
                        {
                            InspPlantEqCostOld.CopyFrom(InspPlantEqCostNew);
                            InspPlantEqCostOld.EquipmentUnit.CopyFrom(InspPlantEqCostNew.EquipmentUnit);
                            InspPlantEqCostOld.EquipmentType.CopyFrom(InspPlantEqCostNew.EquipmentType);
                            InspPlantEqCostOld.SourceBudgetKey.CopyFrom(InspPlantEqCostNew.SourceBudgetKey);
                            InspPlantEqCostOld.DestinationBudgetKey.CopyFrom(InspPlantEqCostNew.DestinationBudgetKey);
                            // Redraws the grid from the collection item that now holds the saved
                            // values.
                            state.Refresh(true); //refresh grid after updation
                        }
                    }
                }
            }
            return res;
        }

        #endregion

        /// <summary>
        /// Call server method AddNewPlantEquipmentUsage
        /// </summary>
        [WebCallable(true)]
        public Result RuleAddPlantEquipmentUsage()
        {
            Result result = Result.Success;
            // Reads the equipment entered on the form together with the hours worked left in
            // persist by OnAssocPopupClosePlantEQ.
            IGroupInspectionPlantEquipmentCost line = CompList.GetById<IGroupInspectionPlantEquipmentCost>("PlantEquipmentInspectionCost");
            IGroupInspectionLaborCost persist = CompList.GetById<IGroupInspectionLaborCost>("persist");
            // Page-control validation failing returns the initial Success with nothing added.
            if (ValidatePageControls())
            {
                result += ValidateChildApplets();

                // Any validation warning lowers the severity below Success and blocks the add.
                if (result.IsSuccess && (result.Severity == Welririx.Core.ResultSeverity.Success))
                {
                    // Passes the equipment ID, type code, operator employee ID, quantity, hours
                    // worked and comments. Only a successful add redraws the plant usage grid.
                    result = AddNewPlantEquipmentUsage(line.EquipmentUnit.ID, line.EquipmentType.Code, line.Operator.EmployeeID, line.QuantityUsed, persist.HoursWorked, line.Comments);
                    if (result.IsSuccess)
                    {
                        UpdateCostsGrid("gridPlantEqUsage");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Call server method AddNewPlantEquipmentUsage
        /// </summary>
        [WebCallable(true)]
        public Result RuleAddPlantEquipmentTypeUsage()
        {
            Result result = Result.Success;
            IGroupInspectionPlantEquipmentCost line = CompList.GetById<IGroupInspectionPlantEquipmentCost>("PlantEquipmentInspectionCost");
            if (ValidatePageControls())
            {
                result += ValidateChildApplets();

                if (result.IsSuccess && (result.Severity == Welririx.Core.ResultSeverity.Success))
                {
                    // A type-only entry with an empty unit ID and zero hours worked. It is shown
                    // in the type-usage grid.
                    result = AddNewPlantEquipmentUsage(String.Empty, line.EquipmentType.Code, line.Operator.EmployeeID, line.QuantityUsed, 0d, line.Comments);
                    if (result.IsSuccess)
                    {
                        UpdateCostsGrid("gridPlantEqTypeUsage");
                    }
                }
            }
            return result;
        }

        #region Asset inline popup lookup for the Fleet Equipment Unit type field

        /// <summary>
        /// Raises an AssetControlLookupApplet popup.
        /// </summary>
        [WebCallable(true)]
        public Result EventAssetInlinePopupFleetEQ()
        {

            // Filter on the fleet equipment cost unit ID when the source control holds typed text.
            DBOperativeCollection ops = new DBOperativeCollection();
            string unitId = (string)GetControlValue(VContext.SourceID);
            if (unitId != null && unitId.Length > 0)
            {
                ops.Add(new IDOperativeByCommonID(GroupInspectionFleetEquipmentCost.Config.Metadata.ModuleCode, GroupInspectionFleetEquipmentCost.Config.Properties.EquipmentUnitID, ComparisonOperator.Equals, unitId));
            }
            // Closing the lookup calls OnAssocInlinePopupCloseFleetEQ, which fills the fleet
            // grid's edit row.
            return CallChildApplet(
                "Welririx.AssetManagement.AssetControlLookupApplet",
                new EventDelegate(OnAssocInlinePopupCloseFleetEQ),
                new object[] { ops, AssetTypes.FleetEquipment, PagePath + "/AssetControl/AssetControlLookup_SingleField.ascx", "Fleet Equipment" });
        }

        /// <summary>
        /// Used to Fill the 
        /// fleet equipment fields after closing the Asset Inline Popup Lookup
        /// </summary>
        [WebCallable(true)]
        public Result OnAssocInlinePopupCloseFleetEQ(params object[] info)
        {
            Result result = Result.Success;
            // Anything other than a GridState as the first argument leaves Success and changes
            // nothing.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState state = info[0] as GridState;

                // The fleet type-usage grid takes precedence over the usage grid when both names
                // resolve.
                string strgridFleetEqTypeUsage = GetDecoratedName("gridFleetEqTypeUsage");
                string strgridFleetEqUsage = GetDecoratedName("gridFleetEqUsage");
                if (strgridFleetEqTypeUsage != null)
                {
                    result = SetFleetFieldsAfterAssetInlinePopup(state, VContext.SourceID, strgridFleetEqTypeUsage);
                }
                else if (strgridFleetEqUsage != null)
                {
                    result = SetFleetFieldsAfterAssetInlinePopup(state, VContext.SourceID, strgridFleetEqUsage);
                }


            }
            return result;
        }

        /// <summary>
        /// Based upon the result of the Lookup 
        /// sets the value of the containing fields
        /// </summary>
        private Result SetFleetFieldsAfterAssetInlinePopup(GridState state, string unitIDFieldName, string compkeyGridName)
        {
            // Starts as NoDataFound, so closing without a selection returns it and sets no focus.
            Result result = Result.NoDataFound;
            if (state.SelectedKey != null)
            {
                // Writes the selected row's "Asset.ID" text into the unit field that raised the
                // popup.
                result = SetControlValue(
                    unitIDFieldName,
                    Converter.CastToString(state.SelectedRows[0].Cells["Asset.ID"].Value)
                    );

                //Refresh the Eq unit type and rate values under the edit row
                GridState gridState = null;
                if (compkeyGridName != null)
                {
                    gridState = (GridState)(GetControlValue(compkeyGridName));
                }
                if (gridState != null)
                {
                    // The key, type and rate are filled only for grids with a gcCompKey column.
                    GridColumn compKeyColumn = gridState.Columns["gcCompKey"];
                    if (compKeyColumn != null)
                    {
                        // The shared fleet cost line is reused to resolve the chosen unit's type
                        // and detail.
                        IGroupInspectionFleetEquipmentCost iCost = CompList.GetById<IGroupInspectionFleetEquipmentCost>("FleetEquipmentInspectionCost");
                        iCost.EquipmentUnit.AssetKey = Converter.CastToInt(state.SelectedKey);
                        // Puts the key into the editor record's hidden gcCompKey cell for a later
                        // grid update to read.
                        gridState.SetCellValue("_EDITOR_RECORD_", gridState.Columns["gcCompKey"], Converter.CastToInt(state.SelectedKey));
                        // Derives the sibling field names by replacing "gcEquipment" in the unit
                        // field's name, as in the plant version.
                        this.SetControlValue(unitIDFieldName.Replace("gcEquipment", "gcEquipmentType"), Converter.CastToString(iCost.EquipmentUnit.UnitType));
                        // Detail is cast to IFleetEquipment, and its unit type's rate is converted
                        // to double.
                        this.SetControlValue(unitIDFieldName.Replace("gcEquipment", "gcRate"), Converter.CastToDouble(((IFleetEquipment)iCost.EquipmentUnit.Detail).UnitType.Rate));
                    }
                }
                if ((result.IsSuccess == true) && (result.IsNoDataFound == false))
                {
                    // Focus returns to the unit field only after a successful ID write.
                    result = this.Page.AddCommand(new CmdSetFocus(unitIDFieldName));
                }
            }
            return result;
        }

        #endregion

        #region Asset popup for the Fleet Equipment field

        /// <summary>
        /// Raises an AssetControlLookupApplet popup.
        /// </summary>
        [WebCallable(true)]
        public Result EventAssetPopupFleetEQ()
        {
            // Builds the fleet unit ID filter as the inline variant does.
            DBOperativeCollection ops = new DBOperativeCollection();
            string unitId = (string)GetControlValue(VContext.SourceID);
            if (unitId != null && unitId.Length > 0)
            {
                ops.Add(new IDOperativeByCommonID(GroupInspectionFleetEquipmentCost.Config.Metadata.ModuleCode, GroupInspectionFleetEquipmentCost.Config.Properties.EquipmentUnitID, ComparisonOperator.Equals, unitId));
            }
            // This popup hands its close result to OnAssocPopupCloseFleetEQ rather than to the
            // inline callback.
            return CallChildApplet(
                "Welririx.AssetManagement.AssetControlLookupApplet",
                new EventDelegate(OnAssocPopupCloseFleetEQ),
                new object[] { ops, AssetTypes.FleetEquipment, PagePath + "/AssetControl/AssetControlLookup_SingleField.ascx", "Fleet Equipment" });
        }

        #endregion
    }
}
