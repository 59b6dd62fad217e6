using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Security;
using Welririx.Core;
using Welririx.Core.DataAccess;
using Welririx.Core.DbPort;
using Welririx.Core.Exceptions;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.ResourcesManager;
using Welririx.ResourcesManager.Scheduling;
using Welririx.AssetManagement.Fleet;
using Welririx.AssetManagement.Plant;
using Welririx.Contract;
using Welririx.Resources;
using Welririx.Core.Business;
using Welririx.WorkManagement;

namespace Welririx.AssetManagement
{
	/// <summary>
	/// This applet serves the functionality of adding resource costs to WO that is associated with Group Inspection.
	/// </summary>
	public partial class GroupInspCostsAddApplet: VisualApplet
	{
		public GroupInspCostsAddApplet()
		{
		}

		protected const string SV_GROUPINSPKEY = "SV_GROUPINSPKEY";

		protected string SessionPopupSource
		{
			get
			{
				// The key is tied to the applet instance, so two open copies of this page keep
				// separate popup sources.
				return VContext.InstanceId + "_SOURCE";
			}
		}

		private int GroupInspectionKey
		{
			get
			{
				// The cast throws if no key has been stored yet, so InitView with a key above 1
				// must run before this is read.
				return (int)GetStateValue(SV_GROUPINSPKEY);
			}
			set
			{
				SaveStateValue(SV_GROUPINSPKEY, value);
			}
		}

		#region Costant Definition

		protected const string CostTransactionName = "AddGICost";

		#endregion

		#region Public Method

		public Result InitView(int GroupInspKey)
		{
			Result result = Result.Success;


			// Only keys above 1 load anything. A key of 0 or 1 sets no state, opens no window and
			// still returns Success.
			if (GroupInspKey > 1)
			{
				GroupInspectionKey = GroupInspKey;
				IGroupInspection groupInspectionComponentLocal = (IGroupInspection)NewComponent(typeof(IGroupInspection));
				groupInspectionComponentLocal.GroupInspectionKey = GroupInspKey;
				result = groupInspectionComponentLocal.LoadByKey();

				// These ids are the ones EventDeleteCost looks up by cost-type letter. Renaming
				// one breaks delete for that type.
				CompList.Add(groupInspectionComponentLocal.GroupInspLaborCosts, "LaborInspectionCostCollection");
				CompList.Add(groupInspectionComponentLocal.GroupInspVehicleCosts, "VehicleInspectionCostCollection");
				CompList.Add(groupInspectionComponentLocal.GroupInspPlantEquipmentCosts, "PlantEquipmentInspectionCostCollection");
				CompList.Add(groupInspectionComponentLocal.GroupInspFleetEquipmentCosts, "FleetEquipmentInspectionCostCollection");
				CompList.Add(groupInspectionComponentLocal.GroupInspContractorCosts, "ContractorInspectionCostCollection");
				CompList.Add(groupInspectionComponentLocal.GroupInspToolCosts, "ToolInspectionCostCollection");
				CompList.Add(groupInspectionComponentLocal.GroupInspExtraItemCosts, "ExtraItemInspectionCostCollection");

				// To override the pages initial viewing size

				result = this.OpenWindow(PagePath + PAGEURL, 800, 636);
			}

			return result;

		}

		public override Result InitView()
		{

			Result result = Result.Success;

			result = this.SetViewPage(PagePath + PAGEURL);

			return result;
		}


		/// <summary>
		/// Sets the default date, category and default the view to usage page.
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			try
			{
				result = base.SetDefaultValues();
				if (result.IsSuccess)
				{
					//need to clear component list as we need to create new componenets here
					result = CompList.Clear();
					if (result.IsSuccess)
					{
						//create tempory components to populate based on drop down displayed
						IGroupInspectionLaborCost tempLabor = (IGroupInspectionLaborCost)NewComponent(typeof(IGroupInspectionLaborCost));
						CompList.Add(tempLabor, "LaborInspectionCost");
						IGroupInspectionVehicleCost tempVehicle = (IGroupInspectionVehicleCost)NewComponent(typeof(IGroupInspectionVehicleCost));
						CompList.Add(tempVehicle, "VehicleInspectionCost");
						IGroupInspectionPlantEquipmentCost tempPlantEquip = (IGroupInspectionPlantEquipmentCost)NewComponent(typeof(IGroupInspectionPlantEquipmentCost));
						CompList.Add(tempPlantEquip, "PlantEquipmentInspectionCost");
						IGroupInspectionFleetEquipmentCost tempFleetEquip = (IGroupInspectionFleetEquipmentCost)NewComponent(typeof(IGroupInspectionFleetEquipmentCost));
						CompList.Add(tempFleetEquip, "FleetEquipmentInspectionCost");
						IGroupInspectionContractorCost tempContract = (IGroupInspectionContractorCost)NewComponent(typeof(IGroupInspectionContractorCost));
						CompList.Add(tempContract, "ContractorInspectionCost");
						IGroupInspectionToolCost tempTool = (IGroupInspectionToolCost)NewComponent(typeof(IGroupInspectionToolCost));
						CompList.Add(tempTool, "ToolInspectionCost");
						IGroupInspectionExtraItemCost tempExtraItem = (IGroupInspectionExtraItemCost)NewComponent(typeof(IGroupInspectionExtraItemCost));
						CompList.Add(tempExtraItem, "ExtraItemInspectionCost");

						//this is just for dummy saving as the grid does some data binding things in save click
						//otherwise it will save the payperiod twice to the same component
						IGroupInspectionLaborCost chargeDateRange = (IGroupInspectionLaborCost)NewComponent(typeof(IGroupInspectionLaborCost));
						// The two "persist" labour components are placeholders that the grid binds
						// to on save. This keeps a save from writing the pay period twice into one
						// cost component.
						CompList.Add(chargeDateRange, "persist");
						IGroupInspectionLaborCost chargeTimeRange = (IGroupInspectionLaborCost)NewComponent(typeof(IGroupInspectionLaborCost));
						CompList.Add(chargeTimeRange, "persist2");
						// for some mysterious reason binding to dateCompleted gets short changed
						// ie shows the user the component.detail.datecompleted instead
						// ie this page can't find/update/bind to Grid Grid.Grid_0
						chargeDateRange.ChargeDateTime = DateTime.Today;

						// Get the usage group types
						IUsageGroupTypeCollection tempGroupTypes = (IUsageGroupTypeCollection)NewComponent(typeof(IUsageGroupTypeCollection));
						tempGroupTypes.Load();
						CompList.Add(tempGroupTypes, "UsageGroups");
					}
				}
			}
			catch (Exception e)
			{
				// Any exception while building the components becomes an error result, so the page
				// does not crash.
				result = new Result(this,
					1026L, ResultSeverity.Error,
					"There was an error while setting the Default Values on this page", e);
			}

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result = base.InitialLoad();

			if (result.IsSuccess)
			{
				//add the proper drop down options
				DropDownBox cbox = (DropDownBox)FindControl("DropDownBoxCostType");
				if (cbox != null)
				{
					result = AddDropdownItems(cbox);
				}
				result += LoadCurrentUsagesGrid();
			}

			return result;
		}

		/// <summary>
		/// This method is used to clean up in our saved state settings.
		/// It clears them out if all is successful.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// These values are cleared together so a later use of the page starts without a stale
			// inspection key, dates or budget target.
			this.ClearStateValue(SV_GROUPINSPKEY);
			this.ClearStateValue("DateChargeTo");
			this.ClearStateValue("TimeCharge");
			this.ClearStateValue("SV_SourceId");
			//for budget control numbers in popup, will store the control id to update the value of
			this.ClearStateValue("BudgetControlID");

			base.CleanUpStateSettings();
		}

		#endregion

		#region Rule Methods

		/// <summary>
		/// This rule adds a new resource to the dummy object based on the type
		/// </summary>
		/// <param name="keys"></param>
		/// <returns></returns>
		public Result RuleDropdownSelect(params object[] keys)
		{
			Result result = Result.Success;

			//clear out the payrate and hours for new resource in case they have been typed in
			IGroupInspectionLaborCost tempComp;
			//reload the component
			tempComp = CompList.GetById<IGroupInspectionLaborCost>("persist");

			// The shared "persist" component keeps the rate and hours typed for the previous type.
			// They are zeroed before the details page is swapped.
			tempComp.Rate = 0;
			tempComp.HoursWorked = 0;

			object value = GetControlValue("DropDownBoxCostType");

			result = SwapDetailsPage(value);

			//return the value back
			return result;
		}

		/// <summary>
		/// This method will swap the UI/Page out of the views pane when the user selects a different cost drop-down option
		/// </summary>
		/// <param name="costType">different cost type selected from ddl</param>
		/// <returns>result</returns>
		private Result SwapDetailsPage(object costType)
		{
			Result result = Result.Success;
			bool addAllVisible = false;
			bool addEnabled = false;

			// The contractor temp component is cleared only for ServiceContract and Professional,
			// which both use it.
			IGroupInspectionContractorCost tempComp = (IGroupInspectionContractorCost)CompList.GetByID("ContractorInspectionCost");

			//swap the proper page out of the first view pane
			switch ((string)costType)
			{
				case "ServiceContract":
					// code that uses empCode as component value
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewContractedServices.ascx");
					if (tempComp != null) tempComp.Clear();
					addEnabled = CurrentUser.HasAccess(43210);// Group Inspection Contracted Services Resource Type
					break;
				case "Labor":
					// code that uses rate and worked as component values
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewLabor.ascx");
					addEnabled = CurrentUser.HasAccess(43198); // Group Inspection Labor Resource Type
					break;
				case "ExtraItem":
					// code that uses item id and quantity as component values
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewExtraItem.ascx");
					// Results are accumulated with += so that a failure in clearing one field is
					// not lost.
					result += SetControlValueContaining("editBoxExtraItem", "");
					result += SetControlValueContaining("editBoxQuantityUsed", "");
					result += SetControlValueContaining("editBoxComments", "");
					addEnabled = CurrentUser.HasAccess(43182); // Group Inspection Extra Item Resource Type
					break;
				case "FleetEquipment":
					// code that uses unit id as component values
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewFleetEquipment.ascx");
					addEnabled = CurrentUser.HasAccess(43186); // Group Inspection Fleet Equipment Resource Type 
					break;
				case "FleetEquipmentType":
					// code that uses unit type as component value
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewFleetEquipmentType.ascx");
					addEnabled = CurrentUser.HasAccess(43190); // Group Inspection Fleet Equipment Type Resource Type 
					break;
				case "LaborJobClass":
					// code that uses job class as component value
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewJobClass.ascx");
					addEnabled = CurrentUser.HasAccess(43194); // Group Inspection Labor Job Class Resource Type
					break;
				case "PlantEquipment":
					// code that uses unit id as component value
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewPlantEquipment.ascx");
					addEnabled = CurrentUser.HasAccess(43202); // Group Inspection Plant Equipment Resource Type
					break;
				case "PlantEquipmentType":
					// code that uses unit type as component value
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewPlantEquipmentType.ascx");
					addEnabled = CurrentUser.HasAccess(43206); // Group Inspection Plant Equipment Type Resource Type
					break;
				case "Professional":
					// code that uses empCode as component value
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewProfessional.ascx");
					if (tempComp != null) tempComp.Clear();
					addEnabled = CurrentUser.HasAccess(43178); // Group Inspection Professional Resource Type
					break;
				case "Tool":
					// code that uses empCode as component value
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewTool.ascx");
					addEnabled = CurrentUser.HasAccess(43214); // Group Inspection Tool Resource Type
					break;
				case "Vehicle":
					// code that uses unit id as component value
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewVehicle.ascx");
					addEnabled = CurrentUser.HasAccess(43222); // Group Inspection Vehicle Resource Type
					break;
				case "VehicleType":
					// code that uses unit type as component value
					SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewVehicleType.ascx");
					addEnabled = CurrentUser.HasAccess(43226); // Group Inspection Vehicle Type Resource Type
					break;
				case "UsageGroup":
					// code that uses usage groups
					result += SwapView("UserControlContainer1", PagePath + "/GroupInspCostNewUsageGroups.ascx");
					result += RuleSelectUsageGroup();
					addEnabled = CurrentUser.HasAccess(43218); // Group Inspection Usage Group Resource Type
					if (addEnabled)
						addAllVisible = true;
					break;
			}
			// Cost types that don't match a case leave both flags false, which hides Add All and
			// disables Add. Only UsageGroup can show Add All.
			result += Page.AddCommand(new CmdSetInternalButtonVisible("AddAllButton", addAllVisible));
			result += Page.AddCommand(new CmdSetInternalButtonDisabled("AddButton", !addEnabled));

			return result;
		}

		/// <summary>
		/// Deletes the correct cost based on the Type categorization
		/// </summary>
		/// <param name="keys"></param>
		/// <returns></returns>
		public Result EventDeleteCost(params object[] keys)
		{
			Result result = Result.Success;

			//get the underlying GridState object
			object tempGSResult = GetControlValue(this.GetDecoratedName("gridResourceUsage"));
			//if it's no 0, do as we wish
			if (tempGSResult != null && tempGSResult is GridState)
			{
				GridState tempGS = (GridState)tempGSResult;

				if (tempGS.DeletedKeys.Count > 0)
				{
					string key = (string)tempGS.DeletedKeys[0];
					// Deleted row keys are a one-letter cost type followed by the numeric cost
					// key, so "L42" deletes labour cost 42. A non-numeric tail makes int.Parse
					// throw. Only the first deleted key is handled per call.
					int tempKey = int.Parse(key.Substring(1));
					IComponent tempCompToDelete;

					//determine the type of resource to delete and call it's delete rule
					switch (key.Substring(0, 1))
					{
						case "C":
							IGroupInspectionContractorCostCollection contractors = CompList.GetById<IGroupInspectionContractorCostCollection>("ContractorInspectionCostCollection");
							result = contractors.FindByKey(tempKey, out tempCompToDelete);
							if (result.IsSuccess)
							{
								result = tempCompToDelete.Delete();
							}
							break;
						case "L":
							IGroupInspectionLaborCostCollection labor = CompList.GetById<IGroupInspectionLaborCostCollection>("LaborInspectionCostCollection");
							result = labor.FindByKey(tempKey, out tempCompToDelete);
							if (result.IsSuccess)
							{
								result = tempCompToDelete.Delete();
							}
							break;
						case "F":
							IGroupInspectionFleetEquipmentCostCollection fleet = CompList.GetById<IGroupInspectionFleetEquipmentCostCollection>("FleetEquipmentInspectionCostCollection");
							result = fleet.FindByKey(tempKey, out tempCompToDelete);
							if (result.IsSuccess)
							{
								result = tempCompToDelete.Delete();
							}
							break;
						case "P":
							IGroupInspectionPlantEquipmentCostCollection plant = CompList.GetById<IGroupInspectionPlantEquipmentCostCollection>("PlantEquipmentInspectionCostCollection");
							result = plant.FindByKey(tempKey, out tempCompToDelete);
							if (result.IsSuccess)
							{
								result = tempCompToDelete.Delete();
							}
							break;
						case "X":
							IGroupInspectionExtraItemCostCollection extraitem = CompList.GetById<IGroupInspectionExtraItemCostCollection>("ExtraItemInspectionCostCollection");
							result = extraitem.FindByKey(tempKey, out tempCompToDelete);
							if (result.IsSuccess)
							{
								result = tempCompToDelete.Delete();
							}
							break;
						case "T":
							IGroupInspectionToolCostCollection tool = CompList.GetById<IGroupInspectionToolCostCollection>("ToolInspectionCostCollection");
							result = tool.FindByKey(tempKey, out tempCompToDelete);
							if (result.IsSuccess)
							{
								result = tempCompToDelete.Delete();
							}
							break;
						case "V":
							IGroupInspectionVehicleCostCollection vehicle = CompList.GetById<IGroupInspectionVehicleCostCollection>("VehicleInspectionCostCollection");
							result = vehicle.FindByKey(tempKey, out tempCompToDelete);
							if (result.IsSuccess)
							{
								result = tempCompToDelete.Delete();
							}
							break;

					}
				}
			}
			return result;
		}

		// called by the static imagebutton, decides what resource rule to fire off
		// by what's displayed in the ui
		public Result RuleAddResource()
		{
			Result result = Result.Success;

			// get the value out of the displayed ddl
			string costDisplayed = GetControlValue("DropDownBoxCostType").ToString();

			//call the appropriate rules
			switch (costDisplayed)
			{
				case "ServiceContract":
					result += RuleAddContractedServicesUsage();
					break;
				case "Labor":
					result += RuleAddLaborUsage();
					break;
				case "ExtraItem":
					result += RuleAddExtraItemUsage();
					break;
				case "FleetEquipment":
					result += RuleAddFleetEquipmentUsage();
					break;
				case "FleetEquipmentType":
					result += RuleAddFleetEquipmentTypeUsage();
					break;
				case "LaborJobClass":
					result += RuleAddJobClassUsage();
					break;
				case "PlantEquipment":
					result += RuleAddPlantEquipmentUsage();
					break;
				case "PlantEquipmentType":
					result += RuleAddPlantEquipmentTypeUsage();
					break;
				case "Professional":
					result += RuleAddProfessionalUsage();
					break;
				case "Tool":
					result += RuleAddToolUsage();
					break;
				case "UsageGroup":
					result += RuleAddSelectedGroupUsages();
					break;
				case "Vehicle":
					result += RuleAddVehicleUsage();
					break;
				case "VehicleType":
					result += RuleAddVehicleTypeUsage();
					break;
			}
			return result;
		}

		/// <summary>
		/// Called by the Find-all button - determines what resource to add by what's displayed in the UI
		///  and calls the appropriate rule to determine what to add
		/// </summary>
		/// <returns></returns>
		public Result RuleAddAll()
		{
			Result result = Result.Success;

			// get the value out of the ddl
			string costDisplayed = GetControlValue("DropDownBoxCostType").ToString();

			//call the appropriate rules
			switch (costDisplayed)
			{
				// Add All only has an action for usage groups. Other types do nothing and return
				// Success.
				case "UsageGroup":
					result += RuleAddAllGroupUsages();
					break;
			}

			return result;
		}

		public Result BudgetPopup()
		{
			Result vResult = Result.Success;

			//save off the sub-grid this was clicked in, so we can put the budgetnumber back in it later
			SaveStateValue("BudgetControlID", VContext.SourceID);

			// The field's current value is passed to the popup as its starting value.
			vResult = this.CallChildApplet("Welririx.Resources.BudgetNumberPopupApplet", OnBudgetNumberPopupAppletClosed, GetControlValue(VContext.SourceID));

			return vResult;
		}
		public Result OnBudgetNumberPopupAppletClosed(params object[] keys)
		{
			Result vResult = Welririx.Core.Result.Success;

			// A close with no grid state or no selected row leaves the field unchanged and returns
			// Success.
			if (keys.Length > 0 && keys[0] is GridState)
			{
				GridState state = keys[0] as GridState;
				if (state.SelectedRows.Count > 0)
				{
					//set the code column of the grid, not the UI because it could be closed (asset group in an update row scenario)
					vResult = this.SetControlValue((string)GetStateValue("BudgetControlID"), state.SelectedRows[0].Cells.GetByInternalColumnID("Code").Value);
				}
			}
			return vResult;
		}

		/// <summary>
		/// Override of SetValidation. After executing super method check if hours worked is greater than zero.
		/// <br>If so, validate for invalid data in Regular hours function and Payperiod.</br>
		/// <br>If invalid, return any errors back to client validation function.</br>
		/// <br>If valid, return to super method UpdateGridRows passing in the GridState object.</br>
		/// </summary>
		/// <param name="gs">A reference to an expanded update grid (GridState) object.
		/// Casting of data should be done using ChangingSavingStateExtensions' extension methods.</param>
		/// <returns>Result.</returns>
		protected override Result UpdateGridRows(GridState gs)
		{
			Result vResult = Result.Success;
			bool okToContinue = true;
			// Contains is used because grid ids arrive decorated with their container names.
			if (gs.ID.Contains("gridProfessionalUsage"))
			{
				if (vResult.IsSuccess)
				{
					int compKey = Converter.CastToInt(gs.EditorKey);
					IGroupInspectionContractorCost tempCont = (IGroupInspectionContractorCost)NewComponent(typeof(IGroupInspectionContractorCost));
					tempCont.CostKey = compKey;
					vResult += tempCont.Load();
					// A cost counts as contract-bound when either key is above 1. Only then is an
					// edited rate checked against the contract line.
					if (tempCont.Contract.ContractKey > 1 || tempCont.GroupAssessmentKey > 1)
					{
						//update the row
						if (vResult.IsSuccess && !vResult.IsNoDataFound)
						{
							//if there's a contract associated, make sure the rate wasn't changed, unless it's a variable rate one
							decimal rate = decimal.Parse(gs.UpdatedRows[0].Cells["gcRate"].Value.ToString());
							// decimal.Parse throws if the rate cell is empty or not numeric.
							if (rate != tempCont.Rate)
							{
								// A changed rate is accepted only on variable-rate contract lines.
								// Otherwise the row is not saved and a message is shown on the
								// rate column.
								if (tempCont.ContractRate.ContractLineItem.IsVariableRate)
								{
									vResult += base.UpdateGridRows(gs);
								}
								else
								{
									vResult += SetValidationMessage(gs.ID + "!gcRate", LoadLocalString("NonVariableRate"));
								}
							}
							else
							{
								vResult += base.UpdateGridRows(gs);
							}
						}
					}
					else
					{
						if (vResult.IsSuccess && !vResult.IsNoDataFound)
						{
							vResult += base.UpdateGridRows(gs);
						}
					}
					// Results with this code are turned into a validation message on the
					// contractor column. The accumulated result is replaced, so the earlier
					// outcome is dropped.
					if (!vResult.IsSuccess && vResult.Code == 0x6f4c14)
					{
						vResult = SetValidationMessage(gs.ID + "!gcContractor", vResult.Description);
					}
				}
			}
			else if (gs.ID.Contains("gridFleetEqUsage") || gs.ID.Contains("gridFleetEqTypeUsage"))
			{
				//check that the budget numbers are good, and that a valid equipment exists
				IBudgetNumber bn = (IBudgetNumber)NewComponent(typeof(IBudgetNumber));
				// All three cells are read unconditionally, so a missing cell or a null value
				// throws here.
				string toString = gs.UpdatedRows[0].Cells["gcDestBudgetNum"].Value.ToString();
				string fromString = gs.UpdatedRows[0].Cells["gcSourceBudgetNum"].Value.ToString();
				string equipmentString = gs.UpdatedRows[0].Cells["gcEquipment"].Value.ToString();

				// Empty fields are skipped, so blank budget numbers and equipment are allowed.
				// Only non-empty values that load no data are rejected.
				if (toString != "")
				{
					bn.Code = toString;
					vResult += bn.Load();
					if (vResult.IsSuccess && vResult.IsNoDataFound)
					{
						okToContinue = false;
						vResult += SetValidationMessage(gs.ID + "!gcDestBudgetNum", LoadLocalString("InvalidBudgetNumber"));
					}
				}
				if (fromString != "")
				{
					// The same budget number component is reused with the new code for the source
					// check.
					bn.Code = fromString;
					vResult += bn.Load();
					if (vResult.IsSuccess && vResult.IsNoDataFound)
					{
						okToContinue = false;
						vResult += SetValidationMessage(gs.ID + "!gcSourceBudgetNum", LoadLocalString("InvalidBudgetNumber"));
					}
				}
				if (equipmentString != "")
				{
					IFleetEquipment fleetEq = (IFleetEquipment)NewComponent(typeof(IFleetEquipment));
					fleetEq.ID = equipmentString;
					vResult += fleetEq.LoadByID();
					if (vResult.IsSuccess && vResult.IsNoDataFound)
					{
						okToContinue = false;
						vResult += SetValidationMessage(gs.ID + "!gcEquipment", LoadLocalString("InvalidFleetEquipmentID"));
					}
				}

				// Any invalid value blocks the update. All invalid fields still get their messages
				// first.
				if (okToContinue)
				{
					vResult += this.RuleUpdateFleetEquipmentGrid();

				}

			}
			else if (gs.ID.Contains("gridPlantEqUsage") || gs.ID.Contains("gridPlantEqTypeUsage"))
			{
				//check that the budget numbers are good, and that a valid equipment exists
				IBudgetNumber bn = (IBudgetNumber)NewComponent(typeof(IBudgetNumber));
				string toString = gs.UpdatedRows[0].Cells["gcDestBudgetNum"].Value.ToString();
				string fromString = gs.UpdatedRows[0].Cells["gcSourceBudgetNum"].Value.ToString();
				string equipmentString = gs.UpdatedRows[0].Cells["gcEquipment"].Value.ToString();

				if (toString != "")
				{
					bn.Code = toString;
					vResult += bn.Load();
					if (vResult.IsSuccess && vResult.IsNoDataFound)
					{
						okToContinue = false;
						vResult += SetValidationMessage(gs.ID + "!gcDestBudgetNum", LoadLocalString("InvalidBudgetNumber"));
					}
				}
				if (fromString != "")
				{
					bn.Code = fromString;
					vResult += bn.Load();
					if (vResult.IsSuccess && vResult.IsNoDataFound)
					{
						okToContinue = false;
						vResult += SetValidationMessage(gs.ID + "!gcSourceBudgetNum", LoadLocalString("InvalidBudgetNumber"));
					}
				}
				if (equipmentString != "")
				{
					IPlantEquipment plantEq = (IPlantEquipment)NewComponent(typeof(IPlantEquipment));
					plantEq.ID = equipmentString;
					vResult += plantEq.LoadByID();
					if (vResult.IsSuccess && vResult.IsNoDataFound)
					{
						okToContinue = false;
						vResult += SetValidationMessage(gs.ID + "!gcEquipment", LoadLocalString("InvalidPlantEquipmentID"));
					}
				}

				if (okToContinue)
				{
					vResult += this.RuleUpdatePlantEquipmentGrid();
				}

			}
			else if (gs.ID.Contains("gridVehicleUsage") || gs.ID.Contains("gridVehicleTypeUsage"))
			{
				//check that the budget numbers are good, and that a valid equipment exists
				IBudgetNumber bn = (IBudgetNumber)NewComponent(typeof(IBudgetNumber));
				string toString = gs.UpdatedRows[0].Cells["gcDestBudgetNum"].Value.ToString();
				string fromString = gs.UpdatedRows[0].Cells["gcSourceBudgetNum"].Value.ToString();
				string vehString = gs.UpdatedRows[0].Cells["gcVehicle"].Value.ToString();

				if (toString != "")
				{
					bn.Code = toString;
					vResult += bn.Load();
					if (vResult.IsSuccess && vResult.IsNoDataFound)
					{
						okToContinue = false;
						vResult += SetValidationMessage(gs.ID + "!gcDestBudgetNum", LoadLocalString("InvalidBudgetNumber"));
					}
				}
				if (fromString != "")
				{
					bn.Code = fromString;
					vResult += bn.Load();
					if (vResult.IsSuccess && vResult.IsNoDataFound)
					{
						okToContinue = false;
						vResult += SetValidationMessage(gs.ID + "!gcSourceBudgetNum", LoadLocalString("InvalidBudgetNumber"));
					}
				}
				if (vehString != "")
				{
					IVehicle veh = (IVehicle)NewComponent(typeof(IVehicle));
					veh.ID = vehString;
					vResult += veh.LoadByID();
					if (vResult.IsSuccess && vResult.IsNoDataFound)
					{
						okToContinue = false;
						vResult += SetValidationMessage(gs.ID + "!gcVehicle", LoadLocalString("InvalidVehicleID"));
					}
				}

				if (okToContinue)
				{
					vResult += this.RuleUpdateVehicleGrid();

				}
			}
			else if (gs.ID.Contains("gridLaborUsage") || gs.ID.Contains("gridJobClassUsage"))
			{
				//check that the employee or job class and the pay type are given, and that the hours are valid
				string emp = gs.UpdatedRows[0].Cells["gcEmployee"].Value.ToString();
				string jobClass = gs.UpdatedRows[0].Cells["gcJobClass"].Value.ToString();
				string payType = gs.UpdatedRows[0].Cells["gcPayType"].Value.ToString();
				double hoursWorked = Converter.CastToDouble(gs.UpdatedRows[0].Cells["gcHoursWorked"].Value);
				DateTime serviceDateFrom = (DateTime)gs.UpdatedRows[0].Cells["gcChargeFrom"].Value;
				DateTime serviceDateTo = (DateTime)gs.UpdatedRows[0].Cells["gcChargeTo"].Value;

				// The pay type is checked only when an employee or job class is given, so at most
				// one of these two messages appears.
				if (emp.Trim() == "" && jobClass.Trim() == "")
				{
					okToContinue = false;
					vResult += SetValidationMessage(gs.ID + "!gcEmployee", LoadLocalString("EmpOrClassRequired"));
				}
				else if (payType.Trim() == "")
				{
					okToContinue = false;
					vResult += SetValidationMessage(gs.ID + "!gcPayType", LoadLocalString("Required"));
				}

				if (okToContinue)
				{
					// One day is added so the range is inclusive. From the 1st to the 3rd gives 3
					// days, not 2.
					TimeSpan dateDiff = serviceDateTo.AddDays(1) - serviceDateFrom;

					DateTime[] datesWorked = null;
					// The day array is built before the empty-date check below. Its length is the
					// day count passed to CalculateHoursWorked.
					vResult += DateUtils.GetDays(ref datesWorked, serviceDateFrom, 0, dateDiff.Days, false, true, true, CurrentUser);

					double regularHours = hoursWorked;

					// Hours are recalculated only when both dates are set.
					if (!Component.IsEmptyValue(serviceDateFrom) && !Component.IsEmptyValue(serviceDateTo))
					{
						ILaborCost tempCost = (ILaborCost)NewComponent(typeof(ILaborCost));
						tempCost.JobClassification.Code = jobClass;
						// regularHours starts as the full hours worked and is passed by ref to be
						// recalculated. A failed calculation blocks the grid update.
						vResult += tempCost.CalculateHoursWorked(hoursWorked, datesWorked.Length, 1, ref regularHours);
						if (!vResult.IsSuccess)
						{
							okToContinue = false;
						}
					}
				}
				if (okToContinue)
				{
					vResult += base.UpdateGridRows(gs);
				}
			}
			else
			{
				vResult += base.UpdateGridRows(gs);
			}

			return vResult;
		}

		#endregion

		/// <summary>
		/// Opens the vehicle asset look-up.
		/// </summary>
		/// <returns>The result.</returns>
		public Result EventAssetInlinePopupVeh()
		{
			DBOperativeCollection dbc = new DBOperativeCollection();
			string assetID = (string)GetControlValue(base.VContext.SourceID);
			if (assetID != null && assetID.Length > 0)
			{
				// A typed partial ID filters the lookup by prefix. Without it the lookup opens
				// unfiltered.
				dbc.Add(new IDOperativeByCommonID("AssetManagement", "Asset.ID", ComparisonOperator.StartsWith, assetID));
			}
			return CallChildApplet("Welririx.AssetManagement.AssetControlLookupApplet",
				new EventDelegate(this.OnAssocInlinePopupCloseVeh), dbc, Welririx.CommonConstants.LayerGroupTypes.VEH, string.Concat(this.PagePath, "/AssetControl/AssetControlLookup_SingleField.ascx"), "Vehicle");
		}

		public Result OnAssocInlinePopupCloseVeh(params object[] info)
		{
			// The result defaults to NoDataFound, so a close with no grid state reports no
			// selection.
			Result vResult = Welririx.Core.Result.NoDataFound;

			if (info != null && info.Length > 0)
			{
				if (info[0] is GridState)
				{
					GridState state = info[0] as GridState;

					//get the sub-level grids we'll need to act upon later
					string vehicleTypeGridName = base.GetDecoratedName("gridVehicleTypeUsage");
					string vehicleGridName = base.GetDecoratedName("gridVehicleUsage");

					// The vehicle-type grid takes precedence. The vehicle grid is used only when
					// the type grid's name isn't found.
					if (vehicleTypeGridName != null)
						vResult = SetVehicleFieldsAfterAssetInlinePopup(state, base.VContext.SourceID, vehicleTypeGridName);
					else if (vehicleGridName != null)
						vResult = SetVehicleFieldsAfterAssetInlinePopup(state, base.VContext.SourceID, vehicleGridName);
				}
			}
			return vResult;
		}

		/// <summary>
		/// This method sets the vehicle fields from the asset component, set in the asset inline popup, so that all we have to do client-side
		///  is set the related fields and prefill rate
		/// </summary>
		/// <param name="state">The grid state containing the values of the selected asset in the popup.</param>
		/// <param name="unitIDFieldName">The name of the main field represents the vehicle IDs.</param>
		/// <param name="compkeyGridName">The name of the child grid containing the Component keys</param>
		/// <returns>The result of this calling.</returns>
		private Result SetVehicleFieldsAfterAssetInlinePopup(GridState state, string unitIDFieldName, string compkeyGridName)
		{
			//update the first fleet field - for now, it's just showing the code
			Result vResult = Welririx.Core.Result.NoDataFound;

			// A set SelectedKey is taken to mean SelectedRows holds at least one row.
			if (state.SelectedKey != null)
			{
				vResult = SetControlValue(unitIDFieldName, Converter.CastToString(state.SelectedRows[0].Cells["Asset.ID"].Value));

				if (compkeyGridName != null)
				{
					GridState resourceGrid = (GridState)GetControlValue(compkeyGridName);
					if (resourceGrid != null)
					{
						GridColumn column = resourceGrid.Columns["gcCompKey"];
						if (column != null)
						{
							//following is for populating the vehicle properties
							IGroupInspectionVehicleCost gic = CompList.GetById<IGroupInspectionVehicleCost>("VehicleInspectionCost");
							// The asset key is set on the shared vehicle cost component before its
							// unit type and rate are read below.
							gic.Vehicle.AssetKey = Converter.CastToInt(state.SelectedKey);

							// The selected asset key is also written to the editor record's hidden
							// key column so the grid row refers to that asset.
							resourceGrid.SetCellValue("_EDITOR_RECORD_", resourceGrid.Columns["gcCompKey"], Converter.CastToInt(state.SelectedKey));

							//update the component type field
							SetControlValue(unitIDFieldName.Replace("gcVehicle", "gcVehicleType"), Converter.CastToString(gic.Vehicle.UnitType));

							//update the rate field
							SetControlValue(unitIDFieldName.Replace("gcVehicle", "gcRate"), Converter.CastToDouble(gic.Vehicle.Detail.UnitType.Rate));
						}
					}
				}
			}
			return vResult;
		}

	}
}
