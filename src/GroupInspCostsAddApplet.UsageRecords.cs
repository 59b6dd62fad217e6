/*
 * Adds contractor, contracted-service, vehicle and tool cost records to the current group
 * inspection. Each entry method first runs CheckChargeFields, then opens a CostTransactionName
 * transaction on the matching cost collection and hands a record-building method to
 * ResourceUsageUtils.ResourceUsageDateAndTimeCosting as an AddUsageRecord delegate. Each record
 * method copies a template component, fills in usage, dates, rate, cost and budget keys, and adds
 * the record in its own named transaction. The methods share the "persist" component (charge
 * dates, typed rate, budget keys) and the "persist2" component (charge times) from CompList. They
 * also share the "DateChargeTo" and "TimeCharge" state values, which CheckChargeFields writes and
 * the entry methods read afterwards to clear the defaults it filled in.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.WorkManagement;
using Welririx.AssetManagement.Fleet;
using Welririx.Contract;

namespace Welririx.AssetManagement
{
	public partial class GroupInspCostsAddApplet : VisualApplet
	{
		/// <summary>
		/// Builds and adds one contractor cost record for the slice chargeStart to chargeEnd,
		/// copying the "ContractorInspectionCost" template and loading the contractor by ID so its
		/// ContractorRate can be used below.
		/// </summary>
		private Result AddProfessionalUsageRecord(DateTime chargeStart, DateTime chargeEnd, double days, double percentageHours, ResourceUsageParams proParams)
		{
			Result result = Result.Success;

			IGroupInspectionLaborCost       chargeDateRange           = CompList.GetById<IGroupInspectionLaborCost>("persist");
			IGroupInspectionContractorCost  baseProUse                = CompList.GetById<IGroupInspectionContractorCost>("ContractorInspectionCost");

			IGroupInspectionContractorCost  proUse                    = NewComponent<IGroupInspectionContractorCost>();
			proUse.CopyFrom(baseProUse);
			proUse.ContractorContact.ContractorId = proParams.ContractorID;
			proUse.ContractorContact.LoadByContractorId();
			double  newUsage = proParams.Usage;

			// With days above zero, CalculateUsagePercentage derives this slice's share from the
			// full usage, days and percentageHours; with zero or negative days the full usage is
			// charged unchanged and the call is skipped.
			if (days > 0)
			{
				result += ResourceUsageUtils.CalculateUsagePercentage(proParams.Usage, days, percentageHours, out newUsage);
			}

			proUse.Usage                     = newUsage;
			proUse.Comments                  = proParams.Comments;
			proUse.ChargeDateTime            = chargeStart;
			proUse.ChargeDateTimeEnd         = chargeEnd;

			// A nonzero rate typed on the "persist" component overrides the contractor's own rate;
			// a zero typed rate means the loaded contractor's rate is used.
			if (chargeDateRange.Rate != 0)
			{
				proUse.Rate                  = chargeDateRange.Rate;
			}
			else
			{
				proUse.Rate                  = proUse.ContractorContact.ContractorRate;
			}

			// Usage is a double and is cast to decimal for the product, so rate 40 with usage 2.5
			// gives a total of 100.
			proUse.TotalCost                 = proUse.Rate * (decimal)proUse.Usage;
			// Budget keys whose BudgetNumberKey is 1 or less are stored as null, so only a key
			// above 1 is linked to the record; the same rule holds in every record method here.
			proUse.DestinationBudgetKey      = chargeDateRange.DestinationBudgetKey.BudgetNumberKey > 1 ? chargeDateRange.DestinationBudgetKey : null;
			proUse.SourceBudgetKey           = chargeDateRange.SourceBudgetKey.BudgetNumberKey > 1 ? chargeDateRange.SourceBudgetKey : null;
			 
			proUse.GroupInspection.GroupInspectionKey = GroupInspectionKey;
	 
			// If BeginTransaction fails, nothing is added; otherwise the result of Add replaces
			// the accumulated result, so the commit or rollback choice depends only on Add.
			result                          += proUse.BeginTransaction("AddContCost");
			if (result.IsSuccess)
			{ 
				result = proUse.Add();
				if (result.IsSuccess)
				{
					result                  += proUse.CommitTransaction("AddContCost");
				}
				else
				{
					result                  += proUse.RollBackTransaction("AddContCost");
				}
			}

			return result;
		}

		/// <summary>
		/// Adds contracted-service costs for the charge range on the form, building the record data
		/// from the passed contract, contractor, line item and rate keys. All records are built
		/// while one collection transaction is open. That transaction is committed and the
		/// collection reloaded only if every step succeeded; otherwise it is rolled back.
		/// </summary>
		private Result AddNewContractedServicesUsage(int ContractKey, string contractorID, int LineItemKey, int RateKey, bool bVariableRate, double workHours, string comments)
		{
			Result result                       = Result.Success;

			IGroupInspectionContractorCostCollection serviceUseColl = CompList.GetById<IGroupInspectionContractorCostCollection>("ContractorInspectionCostCollection");

			IGroupInspectionLaborCost       chargeDateRange           = CompList.GetById<IGroupInspectionLaborCost>("persist");
			IGroupInspectionLaborCost       chargeTimeRange           = CompList.GetById<IGroupInspectionLaborCost>("persist2");

			// CheckChargeFields may fill default end values into "persist" and "persist2" and
			// record that in state values; the checks near the end of this method read them to
			// undo those defaults.
			result                              = CheckChargeFields(true);
			if (result.IsSuccess)
			{ 
				var     serviceParams           = new ResourceUsageParams();
				serviceParams.ContractKey       = ContractKey;
				serviceParams.ContractorID      = contractorID;
				serviceParams.LineItemKey   = LineItemKey;
				serviceParams.RateKey           = RateKey;
				serviceParams.VariableRate      = bVariableRate;
				serviceParams.Usage             = workHours;
				serviceParams.Comments          = comments;

				result += serviceUseColl.BeginTransaction(CostTransactionName);
				if (result.IsSuccess)
				{
					// The date range comes from "persist" and the time range from "persist2";
					// AddContractedServicesUsageRecord is passed as the callback that adds each
					// record.
					result += ResourceUsageUtils.ResourceUsageDateAndTimeCosting(chargeDateRange.ChargeDateTime, chargeDateRange.ChargeDateTimeEnd, chargeTimeRange.ChargeDateTime, chargeTimeRange.ChargeDateTimeEnd, serviceParams, new ResourceUsageUtils.AddUsageRecord(AddContractedServicesUsageRecord), CurrentUser);
				}

				if (result.IsSuccess)
				{
					result += serviceUseColl.CommitTransaction(CostTransactionName);
					result += serviceUseColl.Load();
				}
				else
				{
					result += serviceUseColl.RollBackTransaction(CostTransactionName);
				}
			}

			// "No" means CheckChargeFields copied the start into an empty end date, so the end is
			// set back to DateTime.MinValue. This runs whether or not validation or costing
			// succeeded.
			if ((string)GetStateValue("DateChargeTo") == "No")
			{
				chargeDateRange.ChargeDateTimeEnd = DateTime.MinValue;
			}
			
			// "No" means the 23:59:59.999 default end time was applied, so both ends of the time
			// range are reset to DateTime.MinValue.
			if ((string)GetStateValue("TimeCharge") == "No")
			{
				chargeTimeRange.ChargeDateTime = DateTime.MinValue;
				chargeTimeRange.ChargeDateTimeEnd = DateTime.MinValue;
			}

			return result;
		}

		/// <summary>
		/// Builds and adds one contracted-service cost record, loading the contract, contractor,
		/// contract line item and contract rate from the keys carried in serviceParams before the
		/// rate is chosen.
		/// </summary>
		private Result AddContractedServicesUsageRecord(DateTime chargeStart, DateTime chargeEnd, double days, double percentageHours, ResourceUsageParams serviceParams)
		{
			Result result                                   = Result.Success;

			IGroupInspectionLaborCost       chargeDateRange           = CompList.GetById<IGroupInspectionLaborCost>("persist");
			IGroupInspectionContractorCost  baseServiceUse            = CompList.GetById<IGroupInspectionContractorCost>("ContractorInspectionCost");
			IGroupInspectionContractorCost  serviceUse                = NewComponent<IGroupInspectionContractorCost>();
			serviceUse.CopyFrom(baseServiceUse);

			double                          newUsage                  = serviceParams.Usage;

			if (days > 0)
			{
				result += ResourceUsageUtils.CalculateUsagePercentage(serviceParams.Usage, days, percentageHours, out newUsage);
			}

			serviceUse.Usage                                 = newUsage;
			serviceUse.Comments                              = serviceParams.Comments;
			serviceUse.ChargeDateTime                        = chargeStart;
			serviceUse.ChargeDateTimeEnd                     = chargeEnd;

			serviceUse.Contract.ContractKey                 = serviceParams.ContractKey;
			serviceUse.Contract.LoadByKey();
			serviceUse.ContractorContact.ContractorId        = serviceParams.ContractorID;
			serviceUse.ContractorContact.LoadByContractorId();
			serviceUse.ContractLineItem.ContractLineItemKey  = serviceParams.LineItemKey;
			serviceUse.ContractLineItem.LoadByKey();
			serviceUse.ContractRate.RateKey                  = serviceParams.RateKey;
			serviceUse.ContractRate.LoadByKey();
			serviceUse.GroupInspection.GroupInspectionKey = GroupInspectionKey;

			// The contract rate is used when the typed rate equals 0 or the service is not
			// variable-rate. For example, with VariableRate false and a typed rate of 50, the
			// contract rate still wins.
			if (chargeDateRange.Rate.Equals(0) || (!serviceParams.VariableRate))
			{
				serviceUse.Rate                             = serviceUse.ContractRate.Rate;
			}
			else
			{
				serviceUse.Rate                             = chargeDateRange.Rate;
			}

			// Total cost is rate times usage, with usage cast from double to decimal.
			serviceUse.TotalCost                             = serviceUse.Rate * (decimal)serviceUse.Usage;
			serviceUse.DestinationBudgetKey                  = chargeDateRange.DestinationBudgetKey.BudgetNumberKey > 1 ? chargeDateRange.DestinationBudgetKey : null;
			serviceUse.SourceBudgetKey                       = chargeDateRange.SourceBudgetKey.BudgetNumberKey > 1 ? chargeDateRange.SourceBudgetKey : null;

			// The record gets its own "AddSCCost" transaction; as in the other record methods,
			// only the result of Add decides between commit and rollback.
			result += serviceUse.BeginTransaction("AddSCCost");
			if (result.IsSuccess)
			{
				result = serviceUse.Add();
				if (result.IsSuccess)
				{
					result += serviceUse.CommitTransaction("AddSCCost");
				}
				else
				{
					result += serviceUse.RollBackTransaction("AddSCCost");
				}
			}

			return result;
		}

		/// <summary>
		/// Uses the form's date range from "persist" and time range from "persist2" after
		/// CheckChargeFields passes. The overload it calls resets any defaults that check applied.
		/// </summary>
		private Result AddNewVehicleUsage(string vehicleID, string vehicleType, string operatorID, double usage, double totalUsage, string comments)
		{
			Result result                           = Result.Success;

			IGroupInspectionLaborCost       chargeDateRange           = CompList.GetById<IGroupInspectionLaborCost>("persist");
			IGroupInspectionLaborCost       chargeTimeRange           = CompList.GetById<IGroupInspectionLaborCost>("persist2");

			result                                  = CheckChargeFields(true);

			if (result.IsSuccess)
			{
				result = AddNewVehicleUsage(vehicleID, vehicleType, operatorID, usage, totalUsage, comments, chargeDateRange.ChargeDateTime, chargeDateRange.ChargeDateTimeEnd, chargeTimeRange.ChargeDateTime, chargeTimeRange.ChargeDateTimeEnd);
			}

		   return result;
		}

		/// <summary>
		/// Costs vehicle usage for an explicitly given date and time range. CheckChargeFields is
		/// not run here, but the reset of the form's ranges at the end still reads the state values
		/// left by the latest CheckChargeFields call.
		/// </summary>
		private Result AddNewVehicleUsage(string vehicleID, string vehicleType, string operatorID, double usage, double totalUsage, string comments, DateTime ChargeDate, DateTime ChargeDateEnd, DateTime ChargeTime, DateTime ChargeTimeEnd)
		{
			Result result                           = Result.Success;
			IGroupInspectionVehicleCostCollection   equipmentUseColl  = CompList.GetById<IGroupInspectionVehicleCostCollection>("VehicleInspectionCostCollection");

			IGroupInspectionLaborCost               chargeDateRange           = CompList.GetById<IGroupInspectionLaborCost>("persist");
			IGroupInspectionLaborCost               chargeTimeRange           = CompList.GetById<IGroupInspectionLaborCost>("persist2");

			var equipmentParams                 = new ResourceUsageParams();
			equipmentParams.EquipmentAssetID    = vehicleID;
			equipmentParams.EquipmentType       = vehicleType;
			equipmentParams.OperatorID          = operatorID;
			equipmentParams.Usage               = usage;
			equipmentParams.TotalUsage          = totalUsage;
			equipmentParams.Comments            = comments;

			result += equipmentUseColl.BeginTransaction(CostTransactionName);
			if (result.IsSuccess)
			{
				// AddVehicleUsageRecord is the callback, and equipmentParams carries the vehicle
				// ID, type, operator, usage and optional meter reading to it.
				result += ResourceUsageUtils.ResourceUsageDateAndTimeCosting(ChargeDate, ChargeDateEnd, ChargeTime, ChargeTimeEnd, equipmentParams, new ResourceUsageUtils.AddUsageRecord(AddVehicleUsageRecord), CurrentUser);
			}

			if (result.IsSuccess)
			{
				result                             += equipmentUseColl.CommitTransaction(CostTransactionName);
				result                             += equipmentUseColl.Load();
				// vehicleID must not be null, since its Length is read; OnVEHChange runs only
				// after a successful commit and reload, and only when a vehicle ID was supplied.
				if (vehicleID.Length > 0)
				{
					result                         += OnVEHChange();
				}
			}
			else
			{
				result                             += equipmentUseColl.RollBackTransaction(CostTransactionName);
			}

			if ((string)GetStateValue("DateChargeTo") == "No")
			{
				chargeDateRange.ChargeDateTimeEnd        = DateTime.MinValue;
			}

			if ((string)GetStateValue("TimeCharge") == "No")
			{
				chargeTimeRange.ChargeDateTime    = DateTime.MinValue;
				chargeTimeRange.ChargeDateTimeEnd = DateTime.MinValue;
			}

			return result;
		}

		/// <summary>
		/// Builds and adds one vehicle cost record and, when a real vehicle is loaded, can also
		/// update that vehicle's total usage meter.
		/// </summary>
		private Result AddVehicleUsageRecord(DateTime chargeStart, DateTime chargeEnd, double days, double percentageHours, ResourceUsageParams vehParams)
		{
			Result result                                   = Result.Success;

			IGroupInspectionLaborCost       chargeDateRange           = CompList.GetById<IGroupInspectionLaborCost>("persist");
			IGroupInspectionVehicleCost     baseEquipmentUse          = CompList.GetById<IGroupInspectionVehicleCost>("VehicleInspectionCost");
			IGroupInspectionVehicleCost     equipmentUse              = NewComponent<IGroupInspectionVehicleCost>();
			equipmentUse.CopyFrom(baseEquipmentUse);
		  
			IVehicle                        vehicle                   = NewComponent<IVehicle>();
			// An empty vehicle ID leaves the vehicle unloaded, which sends the record down the
			// fallback branch below that uses asset key 1 and the passed vehicle type.
			if (vehParams.EquipmentAssetID.Length > 0)
			{
				vehicle.ID                                       = vehParams.EquipmentAssetID;
				result                                          += vehicle.LoadByID();
			}

			var                             newUsage                   = vehParams.Usage;
			if (days > 0)
			{
				result += ResourceUsageUtils.CalculateUsagePercentage(vehParams.Usage, days, percentageHours, out newUsage);
			}

			if (vehicle.IsLoaded)
			{
				// The loaded vehicle's meter is raised by this slice's usage, but a positive
				// TotalUsage in the params replaces it. For example, a meter of 1000 plus usage 8
				// gives 1008, while a supplied reading of 1200 gives 1200.
				vehicle.TotalUsage                              += newUsage;                          
				if (vehParams.TotalUsage > 0)
				{
					vehicle.TotalUsage                          = vehParams.TotalUsage;
				}

				equipmentUse.Vehicle.AssetKey                    = vehicle.AssetKey;
				equipmentUse.VehicleType.Code                   = vehicle.UnitType.Code;
			}
			else
			{
				// Asset key 1 stands for no vehicle here; later checks for AssetKey above 1 skip
				// the vehicle rate and the meter update in that case.
				equipmentUse.Vehicle.AssetKey                    = 1;
				equipmentUse.VehicleType.Code                   = vehParams.EquipmentType;
			}

			equipmentUse.Operator.EmployeeID                 = vehParams.OperatorID;
			equipmentUse.QuantityUsed                        = newUsage;
			equipmentUse.Comments                            = vehParams.Comments;
			equipmentUse.GroupInspection.GroupInspectionKey = GroupInspectionKey;
			equipmentUse.ChargeDateTime                      = chargeStart;
			equipmentUse.ChargeDateTimeEnd                   = chargeEnd;

			// Rate precedence: the typed rate if nonzero, then the vehicle type's rate when its
			// code is neither empty nor a single space, then the loaded vehicle's unit type rate.
			// If none applies, the rate stays as copied from the template.
			if (chargeDateRange.Rate != 0)
			{
				equipmentUse.Rate                            = chargeDateRange.Rate;
			}
			else if (equipmentUse.VehicleType != null && equipmentUse.VehicleType.Code.Length > 0 && !equipmentUse.VehicleType.Code.Equals(" "))
			{
				equipmentUse.Rate                            = equipmentUse.VehicleType.Rate;
			}
			else if (vehicle.AssetKey > 1)
			{
				equipmentUse.Rate                            = vehicle.UnitType.Rate;
			}

			// QuantityUsed holds the slice usage, so total cost is rate times that value cast to
			// decimal.
			equipmentUse.TotalCost                           = equipmentUse.Rate * (decimal)equipmentUse.QuantityUsed;
			equipmentUse.DestinationBudgetKey                = chargeDateRange.DestinationBudgetKey.BudgetNumberKey > 1 ? chargeDateRange.DestinationBudgetKey : null;
			equipmentUse.SourceBudgetKey                     = chargeDateRange.SourceBudgetKey.BudgetNumberKey > 1 ? chargeDateRange.SourceBudgetKey : null;

			result                                          += equipmentUse.BeginTransaction("AddVEHCost");
			if (result.IsSuccess)
			{
				result = equipmentUse.Add();
				// The meter is written back only when Add succeeded, the record points to a
				// vehicle key above 1, the meter is positive, and the current user holds the
				// vehicle's SystemLicense. The update marks this inspection as the usage source
				// and is stamped with chargeStart.
				if (result.IsSuccess && equipmentUse.Vehicle.AssetKey > 1 && vehicle.TotalUsage>0 && CurrentUser.HasLicense(vehicle.SystemLicense))
				{
					vehicle.TotalUsageSourceType                 = TotalUsageSourceType.Inspections;
					vehicle.TotalUsageSource                     = equipmentUse.GroupInspection.GroupInspectionKey;
					vehicle.Update(chargeStart);
				}

				// The commit or rollback choice depends only on the result of Add, not on the
				// vehicle update above.
				if (result.IsSuccess)
				{
					result                   += equipmentUse.CommitTransaction("AddVEHCost");
				}
				else
				{
					result                   += equipmentUse.RollBackTransaction("AddVEHCost");
				}
			 }

			return         result;
		}

		/// <summary>
		/// Fills in default end values for empty charge fields, records in the state values whether
		/// it did so, and returns errors when a range ends before it starts. FromLaborCost relaxes
		/// the time-range check for ranges that span more than one day.
		/// </summary>
		private Result CheckChargeFields(bool FromLaborCost)
		{
			Result result = Result.Success;
			IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
			IGroupInspectionLaborCost chargeTimeRange = CompList.GetById<IGroupInspectionLaborCost>("persist2");

			// Both flags start as "Yes" on every call, so the state values always describe the
			// latest check.
			SaveStateValue("DateChargeTo", "Yes");
			SaveStateValue("TimeCharge", "Yes");

			// An end date with zero ticks (DateTime.MinValue) is treated as empty and gets a copy
			// of the start date and time, making a same-moment range; a start of 14:30 gives an
			// end of 14:30 on the same day.
			if (chargeDateRange.ChargeDateTimeEnd.Ticks == 0L)
			{
				chargeDateRange.ChargeDateTimeEnd = new DateTime(chargeDateRange.ChargeDateTime.Year, chargeDateRange.ChargeDateTime.Month, chargeDateRange.ChargeDateTime.Day, chargeDateRange.ChargeDateTime.Hour, chargeDateRange.ChargeDateTime.Minute, chargeDateRange.ChargeDateTime.Second, chargeDateRange.ChargeDateTime.Millisecond);
				SaveStateValue("DateChargeTo", "No");
			}

			// No time default is applied when the start date is empty.
			if (chargeDateRange.ChargeDateTime.Ticks != 0L)
			{
				// The default end time of 23:59:59.999 is applied only when both the start time
				// and the end time have midnight as their time of day. The new value keeps
				// the date part of the existing time-range end.
				if (chargeTimeRange.ChargeDateTime.TimeOfDay.Ticks == 0L)
				{
					if (chargeTimeRange.ChargeDateTimeEnd.TimeOfDay.Ticks == 0L)
					{
						chargeTimeRange.ChargeDateTimeEnd = new DateTime(chargeTimeRange.ChargeDateTimeEnd.Year, chargeTimeRange.ChargeDateTimeEnd.Month, chargeTimeRange.ChargeDateTimeEnd.Day, 23, 59, 59, 999);
						SaveStateValue("TimeCharge", "No");
					}
				}
			}

			// Both range checks always run, so a single call can return a date error and a time
			// error together.
			if (chargeDateRange.ChargeDateTimeEnd < chargeDateRange.ChargeDateTime)
			{
				result += new Result((long)AppletErrorCode.DATESIncorrect, ResultSeverity.Error, LoadLocalString("ChargeToLessThanChargeFrom", new string[0]));
			}

			// An inverted time range such as 22:00 to 06:00 is reported unless FromLaborCost is
			// true and the start and end dates fall on different calendar days.
			if (chargeTimeRange.ChargeDateTime > chargeTimeRange.ChargeDateTimeEnd)
			{
				bool reportTimeError = true;
				if (FromLaborCost)
				{
					if (!chargeDateRange.ChargeDateTime.Date.Equals(chargeDateRange.ChargeDateTimeEnd.Date))
					{
						reportTimeError = false;
					}
				}

				if (reportTimeError)
				{
					result += new Result((long)AppletErrorCode.DATESIncorrect, ResultSeverity.Error, LoadLocalString("ChargeToLessThanChargeFromTime", new string[0]));
				}
			}

			return result;
		}

		/// <summary>
		/// Adds tool costs for the form's charge range in the same way as the contracted-service
		/// entry method. It passes false to CheckChargeFields, so an inverted time range is always
		/// reported for tools.
		/// </summary>
		private Result AddNewToolUsage(string toolID, double quantity, string comments)
		{
			Result result = Result.Success;

			IGroupInspectionToolCostCollection toolUseColl = CompList.GetById<IGroupInspectionToolCostCollection>("ToolInspectionCostCollection");

			IGroupInspectionLaborCost chargeDateRange = CompList.GetById<IGroupInspectionLaborCost>("persist");
			IGroupInspectionLaborCost chargeTimeRange = CompList.GetById<IGroupInspectionLaborCost>("persist2");

			result = CheckChargeFields(false);
		   if (result.IsSuccess)
		   {
				var toolParams = new ResourceUsageParams();
				toolParams.ToolCode = toolID;
				toolParams.Usage = quantity;
				toolParams.Comments = comments;

				result += toolUseColl.BeginTransaction(CostTransactionName);
				if (result.IsSuccess)
				{
					// AddToolUsageRecord is the callback, and toolParams carries only the tool
					// code, quantity and comments.
					result += ResourceUsageUtils.ResourceUsageDateAndTimeCosting(chargeDateRange.ChargeDateTime, chargeDateRange.ChargeDateTimeEnd, chargeTimeRange.ChargeDateTime, chargeTimeRange.ChargeDateTimeEnd, toolParams, new ResourceUsageUtils.AddUsageRecord(AddToolUsageRecord), CurrentUser);
				}

				if (result.IsSuccess)
				{
					result += toolUseColl.CommitTransaction(CostTransactionName);
					result += toolUseColl.Load();
				}
				else
				{
					result += toolUseColl.RollBackTransaction(CostTransactionName);
				}
			}

			// The same state-value reset as in the other entry methods clears defaults that
			// CheckChargeFields filled in.
			if ((string)GetStateValue("DateChargeTo") == "No")
			{
				chargeDateRange.ChargeDateTimeEnd = DateTime.MinValue;
			}

			if ((string)GetStateValue("TimeCharge") == "No")
			{
				chargeTimeRange.ChargeDateTime = DateTime.MinValue;
				chargeTimeRange.ChargeDateTimeEnd = DateTime.MinValue;
			}

			return result;
		}

		/// <summary>
		/// Builds and adds one tool cost record from the "ToolInspectionCost" template. Only the
		/// tool code is set on the record, and no other tool fields are loaded in this method.
		/// </summary>
		private Result AddToolUsageRecord(DateTime chargeStart, DateTime chargeEnd, double days, double percentageHours, ResourceUsageParams toolParams)
		{
			Result result                                   = Result.Success;

			IGroupInspectionLaborCost        baseInspectionCost       = CompList.GetById<IGroupInspectionLaborCost>("persist");
			IGroupInspectionToolCost        baseToolUse               = CompList.GetById<IGroupInspectionToolCost>("ToolInspectionCost");
		   
			IGroupInspectionToolCost        toolUse                   = NewComponent<IGroupInspectionToolCost>();
			toolUse.CopyFrom(baseToolUse);

			double                          newUsage                   = toolParams.Usage;

			if (days > 0)
			{
				result += ResourceUsageUtils.CalculateUsagePercentage(toolParams.Usage, days, percentageHours, out newUsage);
			}

			toolUse.Tool.Code                                = toolParams.ToolCode;
			toolUse.QuantityUsed                             = newUsage;
			toolUse.Comments                                 = toolParams.Comments;
			toolUse.ChargeDateTime                           = chargeStart;
			toolUse.ChargeDateTimeEnd                        = chargeEnd;

			// A nonzero typed rate from "persist" overrides the tool's own Rate.
			if (baseInspectionCost.Rate != 0)
			{
				toolUse.Rate                                = baseInspectionCost.Rate;
			}
			else
			{
				toolUse.Rate                                = toolUse.Tool.Rate;
			}

			// Quantity is the slice usage, so total cost is rate times that value cast to decimal;
			// budget keys follow the same above-1 rule as the other records.
			toolUse.TotalCost                               = toolUse.Rate * (decimal)toolUse.QuantityUsed;
			toolUse.DestinationBudgetKey                    = baseInspectionCost.DestinationBudgetKey.BudgetNumberKey > 1 ? baseInspectionCost.DestinationBudgetKey : null;
			toolUse.SourceBudgetKey                         = baseInspectionCost.SourceBudgetKey.BudgetNumberKey > 1 ? baseInspectionCost.SourceBudgetKey : null;
			toolUse.GroupInspection.GroupInspectionKey     = GroupInspectionKey;

			// The record gets its own "AddToolCost" transaction, and only the result of Add
			// decides between commit and rollback.
			result += toolUse.BeginTransaction("AddToolCost");
			if (result.IsSuccess)
			{
				result = toolUse.Add();
				if (result.IsSuccess)
				{
					result += toolUse.CommitTransaction("AddToolCost");
				}
				else
				{
					result += toolUse.RollBackTransaction("AddToolCost");
				}
			}

			return result;
		}
	}
}
