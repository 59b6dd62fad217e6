/*
 * Rule and popup handlers for a web applet that records group inspection costs: fleet equipment by
 * unit or by type, extra items, labor by employee or job class, and professional or contracted
 * contractor services. Each add rule reads input from a named component in CompList, runs
 * ValidatePageControls and ValidateChildApplets, calls the matching AddNew… helper and then
 * refreshes that cost type's grid through UpdateCostsGrid. The "persist" labor component is shared
 * state. OnAssocPopupCloseFleetEQ writes hours into it, and the fleet and contracted-service rules
 * later read its hours, charge dates and rate. RuleUpdateFleetEquipmentGrid edits an existing
 * fleet row in place instead of adding one.
 */
using System;
using Welririx.Contract;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement
{
	public partial class GroupInspCostsAddApplet : VisualApplet
	{
		/// <summary>
		/// Runs when the fleet equipment popup closes; the first key must be a GridState, and if it
		/// is not, or the cost component is missing, Success is returned and nothing changes.
		/// </summary>
		public Result OnAssocPopupCloseFleetEQ(params object[] keys)
		{
			var result = Result.Success;
			var groupInspCostCreateComp = CompList.GetById<IGroupInspectionLaborCost>("persist");
			if (keys.Length > 0 && keys[0] is GridState)
			{
				var state = (GridState)keys[0];
				var comp = CompList.GetById<IGroupInspectionFleetEquipmentCost>("FleetEquipmentInspectionCost");
				if (comp != null)
				{
					// SelectedKey may arrive boxed as an Int32 or as a String that must parse as
					// an integer; any other type leaves the current AssetKey in place.
					if (state.SelectedKey is Int32)
					{
						comp.EquipmentUnit.AssetKey = (Int32)state.SelectedKey;
					}
					else if (state.SelectedKey is String)
					{
						comp.EquipmentUnit.AssetKey = Int32.Parse(state.SelectedKey.ToString());
					}
					// The chosen unit's TotalUsage becomes HoursWorked on the shared "persist"
					// component, which RuleAddFleetEquipmentUsage passes on as the hours of the
					// new usage.
					groupInspCostCreateComp.HoursWorked = ((Fleet.IFleetEquipment)comp.EquipmentUnit.Detail).TotalUsage;
					comp.EquipmentType.Code = comp.EquipmentUnit.UnitType;
					// The returned result is whatever loading the equipment type by its unit-type
					// code gives.
					result = comp.EquipmentType.LoadByKey();
				}
			}
			return result;
		}

		/// <summary>
		/// Applies an inline grid edit to one fleet equipment cost; the unit grid's state is used
		/// when its decorated name resolves, otherwise the type grid's.
		/// </summary>
		public Result RuleUpdateFleetEquipmentGrid(params object[] info)
		{
			var result = Result.Success;
			var gridName = GetDecoratedName("gridFleetEqUsage");
			var gridType = GetDecoratedName("gridFleetEqTypeUsage");
			GridState state = null;
			if (gridName != null)
			{
				state = (GridState)GetControlValue(gridName);
			}
			else if (gridType != null)
			{
				state = (GridState)GetControlValue(gridType);
			}
			if (state != null)
			{
				var compList = CompList.GetById<IGroupInspectionFleetEquipmentCostCollection>("FleetEquipmentInspectionCostCollection");
				var eqUsageUpdate = NewComponent<IGroupInspectionFleetEquipmentCost>();
				IGroupInspectionFleetEquipmentCost eqUsageUpdateHolder = null;
				var costKey = 1;
				var idx = 0;
				// Only the first updated row is read, so at least one row must be present; edits
				// to any further rows are ignored.
				costKey = (int)state.UpdatedRows[0].Cells["gcCostKey"].Value;
				IComponent tempFleetEquipmentHolder = null;
				// FindByKey leaves the holder null when no item has this cost key, in which case
				// every later step is skipped and the find result is returned.
				result = compList.FindByKey(costKey, ref tempFleetEquipmentHolder, ref idx);
				if (tempFleetEquipmentHolder != null)
				{
					eqUsageUpdateHolder = (IGroupInspectionFleetEquipmentCost)tempFleetEquipmentHolder;
					// Edits go into a separate working copy, so the collection item stays
					// unchanged unless Update succeeds.
					eqUsageUpdate.CopyFrom(eqUsageUpdateHolder);
				}
				if (result.IsSuccess && eqUsageUpdateHolder != null)
				{
					eqUsageUpdate.QuantityUsed = (double)state.UpdatedRows[0].Cells["gcUsage"].Value;
					eqUsageUpdate.EquipmentType.Code = (string)state.UpdatedRows[0].Cells["gcEquipmentType"].Value;
					eqUsageUpdate.ChargeDateTime = (DateTime)state.UpdatedRows[0].Cells["gcChargeFrom"].Value;
					eqUsageUpdate.ChargeDateTimeEnd = (DateTime)state.UpdatedRows[0].Cells["gcChargeTo"].Value;
					eqUsageUpdate.Comments = (string)state.UpdatedRows[0].Cells["gcComments"].Value;
					// New budget components are created for both budgets and loaded from the codes
					// in the row, rather than edited in place on the copied item.
					eqUsageUpdate.SourceBudgetKey = NewComponent<IBudgetNumber>();
					eqUsageUpdate.SourceBudgetKey.Code = state.UpdatedRows[0].Cells["gcSourceBudgetNum"].Value.ToString();
					eqUsageUpdate.SourceBudgetKey.Load();
					eqUsageUpdate.DestinationBudgetKey = NewComponent<IBudgetNumber>();
					eqUsageUpdate.DestinationBudgetKey.Code = state.UpdatedRows[0].Cells["gcDestBudgetNum"].Value.ToString();
					eqUsageUpdate.DestinationBudgetKey.Load();
					// A blank equipment cell, either empty or a single space, sets AssetKey to 1
					// without a load. Otherwise the unit is loaded from gcCompKey, and a failed
					// load stops the Update below.
					if (((string)state.UpdatedRows[0].Cells["gcEquipment"].Value).Equals("") || state.UpdatedRows[0].Cells["gcEquipment"].Value.Equals(" "))
					{
						eqUsageUpdate.EquipmentUnit.AssetKey = 1; 
					}
					else
					{
						eqUsageUpdate.EquipmentUnit.AssetKey = (int)state.UpdatedRows[0].Cells["gcCompKey"].Value;
						result = eqUsageUpdate.EquipmentUnit.LoadByKey();
					}
					// The rate is taken by scanning the row's cells for the column whose ID is
					// "gcRate".
					foreach (GridState.GridCell cell in state.UpdatedRows[0].Cells)
					{
						if (cell.Column.ID.Equals("gcRate"))
						{
							eqUsageUpdate.Rate = (decimal)cell.Value;
						}
					}
				}
				// After a successful Update, the changes are copied back into the collection item
				// field by field. The nested unit, type and budget components are copied separately,
				// after the top-level CopyFrom, and the grid is then refreshed from the collection.
				if (result.IsSuccess && eqUsageUpdateHolder != null)
				{
					result = eqUsageUpdate.Update();
					if (result.IsSuccess)
					{
						eqUsageUpdateHolder.CopyFrom(eqUsageUpdate);
						eqUsageUpdateHolder.EquipmentUnit.CopyFrom(eqUsageUpdate.EquipmentUnit);
						eqUsageUpdateHolder.EquipmentType.CopyFrom(eqUsageUpdate.EquipmentType);
						eqUsageUpdateHolder.SourceBudgetKey.CopyFrom(eqUsageUpdate.SourceBudgetKey);
						eqUsageUpdateHolder.DestinationBudgetKey.CopyFrom(eqUsageUpdate.DestinationBudgetKey);
						state.Refresh(true);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Adds usage for a specific unit, passing the hours that OnAssocPopupCloseFleetEQ stored
		/// on the "persist" component.
		/// </summary>
		public Result RuleAddFleetEquipmentUsage()
		{
			var result = Result.Success;
			var comp = CompList.GetById<IGroupInspectionFleetEquipmentCost>("FleetEquipmentInspectionCost");
			var costCreateComp = CompList.GetById<IGroupInspectionLaborCost>("persist");
			if (ValidatePageControls())
			{
				result += ValidateChildApplets();
				// Validation results are accumulated with +=, and the add runs only when the
				// combined result succeeds with Information severity.
				if (result.IsSuccess && result.Severity == ResultSeverity.Information)
				{
					result = AddNewFleetEquipmentUsage(comp.EquipmentUnit.ID,
						comp.EquipmentType.Code, 
						comp.Operator.EmployeeID,
						comp.QuantityUsed,
						costCreateComp.HoursWorked,
						comp.Comments);
					if (result.IsSuccess)
					{
						UpdateCostsGrid("gridFleetEqUsage");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Type-only variant: it passes an empty unit ID and zero hours, and it refreshes the type
		/// usage grid instead of the unit grid.
		/// </summary>
		public Result RuleAddFleetEquipmentTypeUsage()
		{
			var result = Result.Success;
			var comp = CompList.GetById<IGroupInspectionFleetEquipmentCost>("FleetEquipmentInspectionCost");
			if (ValidatePageControls())
			{
				result += ValidateChildApplets();
				if (result.IsSuccess && result.Severity == ResultSeverity.Information)
				{
					result = AddNewFleetEquipmentUsage("",
						comp.EquipmentType.Code,
						comp.Operator.EmployeeID,
						comp.QuantityUsed,
						0,
						comp.Comments);
					if (result.IsSuccess)
					{
						UpdateCostsGrid("gridFleetEqTypeUsage");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Adds an extra item cost from the item code, quantity and comments held on the
		/// "ExtraItemInspectionCost" component.
		/// </summary>
		public Result RuleAddExtraItemUsage()
		{
			var result = Result.Success;
			var comp = CompList.GetById<IGroupInspectionExtraItemCost>("ExtraItemInspectionCost");
			if (ValidatePageControls())
			{
				result += ValidateChildApplets();
				if (result.IsSuccess && result.Severity == ResultSeverity.Information)
				{
					result = AddNewExtraItemUsage(comp.ExtraItem.Code,
					comp.QuantityUsed,
					comp.Comments);
					if (result.IsSuccess)
					{
						UpdateCostsGrid("gridExtraItemUsage");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Labor by job class only: it passes an empty employee ID and, unlike the fleet rules,
		/// takes hours from the "LaborInspectionCost" component.
		/// </summary>
		public Result RuleAddJobClassUsage()
		{
			var result = Result.Success;
			var costCreateComp = CompList.GetById<IGroupInspectionLaborCost>("LaborInspectionCost");
			if (ValidatePageControls())
			{
				result += ValidateChildApplets();
				if (result.IsSuccess && result.Severity == ResultSeverity.Information)
				{
					result = AddNewLaborUsage("",
														costCreateComp.JobClassification.Code,
														costCreateComp.HoursWorked,
														costCreateComp.Comments);
					if (result.IsSuccess)
					{
						UpdateCostsGrid("gridJobClassUsage");
						// Clearing the component after a successful add empties the job class
						// inputs for the next entry, and the result of that clear is added to the
						// return value.
						result += costCreateComp.Clear();
					}
				}
			}
			return result;
		}

		public Result RuleAddLaborUsage()
		{
			var result = Result.Success;
			var comp = CompList.GetById<IGroupInspectionLaborCost>("LaborInspectionCost");
			if (ValidatePageControls())
			{
				result += ValidateChildApplets();
				if (result.IsSuccess && result.Severity == ResultSeverity.Information)
				{
					// When both the employee and the job class are blank after trimming, no labor
					// is added. The "EmpOrClassRequired" key is replaced through ref by its
					// localized text and shown as a page-level message.
					if (comp.Employee.EmployeeID.Trim() == "" && comp.JobClassification.Code.Trim() == "")
					{
						var emptyAssetCompHolder = NewComponent<IAsset>();
						var empOrClassRequiredMessage = "EmpOrClassRequired";
						result += ServerApplication.Strings.LoadLocalString(ref empOrClassRequiredMessage, emptyAssetCompHolder, empOrClassRequiredMessage, new string[0]);
						Page.AddCommand(new CmdSetPageLevelMsg("", empOrClassRequiredMessage, false));
					}
					else
					{
						result = AddNewLaborUsage(comp.Employee.EmployeeID,
																comp.JobClassification.Code,
																comp.HoursWorked,
																comp.Comments);
						if (result.IsSuccess)
						{
							UpdateCostsGrid("gridLaborUsage");
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// With a job class entered, the popup lists only employees in that class and closes
		/// through SystemPopupClosed. Otherwise a general employee search fills
		/// Employee.EmployeeID, and Success is returned.
		/// </summary>
		public Result RulePopupEmployeeWithJobClass(params object[] info)
		{
			var result = Result.Success;
			var comp = CompList.GetById<IGroupInspectionLaborCost>("LaborInspectionCost");
			if (comp.JobClassification.Code.Length > 0)
			{
				result = CallChildApplet("Welririx.Resources.EmployeeByJobClassPopupApplet", 
					new EventDelegate(SystemPopupClosed), 
					new object[] {comp.JobClassification.Code});
			}
			else
			{
				SystemPopupSearch("Welririx.Resources.Employee", "Employee.EmployeeID");
			}
			return result;
		}

		public Result RuleAddProfessionalUsage()
		{
			var result = Result.Success;
			var comp = CompList.GetById<IGroupInspectionContractorCost>("ContractorInspectionCost");
			// The contractor ID is read from the control whose name contains "editboxContractor"
			// and is checked before any other validation runs.
			comp.ContractorContact.ContractorId = GetControlValueContaining("editboxContractor").ToString();
			bool valid;
			result += ValidateContractorID(comp.ContractorContact.ContractorId, out valid);
			if (!valid)
			{
				result += 
					SetValidationMessage(
						GetDecoratedName("editboxContractor"), 
						LoadLocalString("InvalidContractor", 
						new string[0]));
			}
			else if (ValidatePageControls())
			{
				result += ValidateChildApplets();
				if (result.IsSuccess && result.Severity == ResultSeverity.Information)
				{
					result = AddNewProfessionalUsage(comp.ContractorContact.ContractorId,
						comp.Usage,
						comp.Comments);
					if (result.IsSuccess)
					{
						UpdateCostsGrid("gridProfessionalUsage");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Looks the ID up with a throwaway contact component. valid is true only when the load
		/// succeeds and finds data, and the load result is returned so the caller can add it to its
		/// own result.
		/// </summary>
		private Result ValidateContractorID(string contractorID, out bool valid)
		{
			var result = Result.Success;
			valid = false;
			var tempContractor = NewComponent<IContactIdentity>();
			tempContractor.ContractorId = contractorID;
			result += tempContractor.LoadByContractorId();
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				valid = true;
			}
			return result;
		}
		
		/// <summary>
		/// Adds contracted service usage only after finding a service contract rate that fits the
		/// usage quantity, the charge dates and the cost limits.
		/// </summary>
		public Result RuleAddContractedServicesUsage()
		{
			var result = Result.Success;
			var comp = CompList.GetById<IGroupInspectionContractorCost>("ContractorInspectionCost");
			comp.ContractorContact.ContractorId = GetControlValueContaining("ebContractor").ToString();
			bool valid;
			result += ValidateContractorID(comp.ContractorContact.ContractorId, out valid);
			if (!valid)
			{
				result += SetValidationMessage(GetDecoratedName("ebContractor"), LoadLocalString("InvalidContractor", new string[0]));
			}
			else if (ValidatePageControls())
			{
				result += ValidateChildApplets();
				if (result.IsSuccess && result.Severity == ResultSeverity.Information)
				{
					var contractHolder = NewComponent<IServiceContract>();
					var contractorHolder = NewComponent<IContactIdentity>();
					var contractRateCol = NewComponent<IServiceContractRateCollection>();
					var rateKey = 0;
					var cleKey = 1;
					var rateAccepted = true;
					contractHolder.ContractID = comp.Contract.ContractID;
					contractHolder.LoadByID();
					// A contract whose key is not above 1 after loading counts as having no rates,
					// and the "NoRates" message is shown.
					if ((contractHolder != null) && (contractHolder.ContractKey > 1))
					{
						contractorHolder.ContractorId = comp.ContractorContact.ContractorId;
						contractorHolder.LoadByContractorId();
						if (contractorHolder != null)
						{
							cleKey = comp.ContractLineItem.ContractLineItemKey;
							// A contract line item key of 1 or less also leads to "NoRates".
							if (cleKey > 1)
							{
								contractRateCol.Contract = contractHolder.ContractKey;
								contractRateCol.ContractLineItem = cleKey;
								// The form's contact is loaded so that its IdentityKey can narrow
								// the rate collection to this contractor.
								result += comp.ContractorContact.LoadByContractorId();
								contractRateCol.ContractorContact = comp.ContractorContact.IdentityKey;
								result += contractRateCol.Load(); 
								if ((contractRateCol != null) &&
									(contractRateCol.Count > 0))
								{
									// With zero or negative usage, nothing is added and no message
									// is shown.
									if (comp.Usage > 0)
									{
										var foundApprovedQty = false;
										var foundEffectiveRate = false;

										// rateAccepted is reset for each rate, and rates whose
										// quantity range excludes the usage are skipped. The first
										// rate that fits both quantity and dates ends the loop in
										// every branch, whether it is accepted or rejected.
										foreach (IServiceContractRate rate in contractRateCol)
										{
											rateAccepted = false;
											if ((rate.ApprovedMinimumQuantity <= comp.Usage) &&
												(rate.ApprovedMaximumQuantity >= comp.Usage))
											{
												foundApprovedQty = true;
												var chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
												// Dates equal to the null default mean "no limit"
												// and are never compared. The expiry compares dates
												// only, so a rate expiring on the charge day is still
												// valid for a charge later that same day.
												if (!rate.ExpireDate.Equals(NullDefault.DateTimeDefault) &&
													(rate.ExpireDate.Date < chargeDateRange.ChargeDateTime.Date))
													continue;
												// The start check compares the effective date at
												// midnight with the full charge time. Effective 5
												// March against a charge at 09:00 on 5 March passes.
												if (!rate.EffectiveDate.Equals(NullDefault.DateTimeDefault) &&
													(rate.EffectiveDate.Date > chargeDateRange.ChargeDateTime))
													continue;
												// The end of the charge range must not fall after
												// expiry either. With expiry on 10 March, a charge
												// from 8 to 12 March skips this rate.
												if (!rate.ExpireDate.Equals(NullDefault.DateTimeDefault) &&
													(rate.ExpireDate.Date < chargeDateRange.ChargeDateTimeEnd.Date))
												{
													continue;
												}
												// A rate that takes effect after the charge end is
												// skipped, unless the end is the null default,
												// meaning open-ended.
												if (!rate.EffectiveDate.Equals(NullDefault.DateTimeDefault) &&
													((rate.EffectiveDate.Date > chargeDateRange.ChargeDateTimeEnd) && (!chargeDateRange.ChargeDateTimeEnd.Equals(NullDefault.DateTimeDefault))))
												{
													continue;
												}
												foundEffectiveRate = true;
												rateAccepted = true;
												var isVariableRate = comp.ContractLineItem.IsVariableRate;
												var proposedRateValue = rate.Rate;

												// For variable-rate line items, a non-zero Rate on
												// the "persist" component overrides the contract
												// rate and must lie within the line item's minimum
												// and maximum.
												if (isVariableRate && chargeDateRange != null)
												{
													if (chargeDateRange.Rate != 0)
														proposedRateValue = chargeDateRange.Rate;
													if (proposedRateValue < comp.ContractLineItem.MinimumRate || 
														proposedRateValue > comp.ContractLineItem.MaximumRate)
													{
														rateAccepted = false;
														result += OpenMessageBox(LoadLocalString("MinMaxRate", new string[0]));
													}
												}
												
												if (!rateAccepted)
													break;

												// The total cost must fall within the approved cost
												// range. For example, usage 4 at rate 25 gives 100,
												// so the rate is accepted only if its minimum is at
												// most 100 and its maximum at least 100.
												if ((decimal)comp.Usage * proposedRateValue >= rate.ApprovedMinimumCost &&
													(decimal)comp.Usage * proposedRateValue <= rate.ApprovedMaximumCost)
												{
													rateKey = rate.RateKey;
													break;
												}

												rateAccepted = false;
												result += OpenMessageBox(LoadLocalString("MinMaxApprovedCost", new string[0]));
												break;
											}
										}

										// When no rate was accepted, the shown message tells why.
										// "MinMaxApprovedQty" means no rate's quantity range fit,
										// and "NoEffectiveRate" means none passed the dates.
										// Rejections on rate or cost limits have already shown
										// their own message.
										if (rateAccepted)
										{
											result +=
												AddNewContractedServicesUsage(
													contractHolder.ContractKey,
													contractorHolder.ContractorId,
													cleKey,
													rateKey,
													comp.ContractLineItem.IsVariableRate,
													comp.Usage,
													comp.Comments);
										}
										else if(!foundApprovedQty)
										{
											result += OpenMessageBox(LoadLocalString("MinMaxApprovedQty", new string[0]));
										}
										else if (!foundEffectiveRate)
										{
											result += OpenMessageBox(LoadLocalString("NoEffectiveRate", new string[0]));
										}
									}
								}
								else
								{
									result += OpenMessageBox(LoadLocalString("NoRates", new string[0]));
								}
							}
							else
							{
								result += OpenMessageBox(LoadLocalString("NoRates", new string[0]));
							}
						}
						else
						{
							result += OpenMessageBox(LoadLocalString("NoRates", new string[0]));
						}
					}
					else
					{
						result += OpenMessageBox(LoadLocalString("NoRates", new string[0]));
					}
					// rateAccepted starts true and is cleared only inside the rate loop, so the
					// "NoRates" paths and the zero-usage path still refresh the grid whenever the
					// result succeeds.
					if (result.IsSuccess && rateAccepted)
					{
						UpdateCostsGrid("gridProfessionalUsage");
					}
				}
			}
			return result;
		}
	}
}
