// Stand-in for the asset registry of the product (namespace Welririx.AssetManagement): the asset,
// asset type, inspection and group-inspection components the module works on, and the registry's popups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.Resources;
using Welririx.Contract;
using Welririx.WorkManagement;

namespace Welririx.AssetManagement
{
    /// <summary>
    /// Interfaces and store-backed components model assets, asset types and group inspections with
    /// their seven kinds of cost, and search and window applets set a table, searched and shown
    /// columns, and fixed filters before opening. Purchases holds the set of asset types treated as
    /// bought; it starts empty, so the purchased-type list and the lookup opened without a type
    /// show nothing until Mark is called. GroupInspectionComponent reads each table in costTables,
    /// filtered to its own key, to report usage, build the summary rows and spread the total over
    /// the rows it is given. Deleting a group first moves its inspections to group 1 (closing them
    /// in "Close" mode) and then deletes the group. Cost records set TotalCost to rate times usage
    /// before every add or update, and a contractor cost is refused if its contractor ID finds no
    /// contact.
    /// </summary>
    public enum AssetInspectionSource
    {
        GroupInspection,
        Service
    }

    /// <summary>Asset type keys; keys of 1 or less mean "no asset type" to the module.</summary>
    public enum AssetType
    {
        Building = 2,
        Landscape,
        StreetAppurtenance,
        Park,
        SewerMainGravity,
        SewerServiceLine,
        StormChannel,
        StormMain,
        StormServiceLine,
        WaterMain,
        WaterServiceLine,
        Bridge,
        StreetSegment,
        SewerMiscellaneous,
        WaterMiscellaneous,
        StormMiscellaneous,
        PlantMiscellaneous,
        IndWasteMain,
        IndWasteMiscellaneous,
        IndWasteServiceLine,
        RailSegment,
        RailAppurtenance,
        RailBridge,
        Sidewalk,
        RainRoadway = 100,
        ReservoirEmbankment,
        ReservoirMiscellaneous,
        UsageArea,
        StormLevee,
        Culvert
    }

    public enum AssetTypes
    {
        Vehicle,
        PlantEquipment,
        FleetEquipment
    }

    public interface IAsset
    {
        int AssetKey { get; set; }
        string ID { get; set; }
        string ID2 { set; }
        string ParallelLineNumber { set; }
        IAsset UnitIDAsset { get; }
        IAsset UnitID2Asset { get; }
        IAssetType AssetType { get; }
        string UnitType { get; }
        IBaseAsset Detail { get; }
        string FormattedAssetId { get; }
        Result LoadByKey();
        void CopyFrom(IAsset source);
        string GetFormattedAssetID();
        string GetFormattedAssetID(string floorId, string roomId);
        string GetFormattedAssetID(double fromFeet, double toFeet);
    }

    public interface IAssetGroupItem
    {
        IAsset Asset { get; }
        bool AutoLoad { set; }
        int ComponentOrder { get; set; }
        int GroupItemKey { get; set; }
        double FeetFromEntity { get; set; }
        double FeetToEntity { get; set; }
        int RoadwayFeature { set; }
    }

    public interface IAssetGroupItemCollection : IComponent, IEnumerable
    {
        int Count { get; }
        void Add(IAssetGroupItem item);
    }

    public interface IAssetList
    {
        string ListId { set; }
        IAssetTypeCollection CreateAssetTypeList();
    }

    public interface IAssetResponsibility
    {
        string Code { set; }
        Result LoadByID();
    }

    public interface IAssetType
    {
        int AssetType { get; set; }
        string FullDisplayName { get; }
        string InspectionTypeComponentMoniker { get; }
        bool IsSystemType();
        string GetInspectionAccessPath();
        Result LoadByKey();
    }

    public interface IAssetTypeBase
    {
        int AssetType { get; }
    }

    public interface IAssetTypeCollection
    {
        IEnumerable<IAssetType> PurchasedAssetTypes { get; }
    }

    public interface IBaseAsset
    {
        int AssetKey { get; }
        object AssetType { get; }
        IUnitType UnitType { get; }
    }

    public interface IExtraItem
    {
        string Code { get; set; }
        decimal Rate { get; }
    }

    public interface IGroupInspection : IComponent
    {
        int GroupInspectionKey { get; set; }
        IAssetType AssetType { get; }
        AssetInspectionSource InspectionSource { get; set; }
        int InspectionType { get; set; }
        IGroupInspectionLaborCostCollection GroupInspLaborCosts { get; }
        IGroupInspectionVehicleCostCollection GroupInspVehicleCosts { get; }
        IGroupInspectionPlantEquipmentCostCollection GroupInspPlantEquipmentCosts { get; }
        IGroupInspectionFleetEquipmentCostCollection GroupInspFleetEquipmentCosts { get; }
        IGroupInspectionContractorCostCollection GroupInspContractorCosts { get; }
        IGroupInspectionToolCostCollection GroupInspToolCosts { get; }
        IGroupInspectionExtraItemCostCollection GroupInspExtraItemCosts { get; }
        bool HasResourceUsage();
        Result Delete(string mode);
        Result SummarizeInspectionCosts(out DataTable table);
        Result DisplayCostDistribution(ref DataTable table, DistributionType distributionType, int selectedCount);
        Result DistributeCosts(DataTable table, DistributionType distributionType, int selectedCount);
    }

    public interface IGroupInspectionContractorCost : IComponent
    {
        int CostKey { set; }
        int GroupAssessmentKey { get; }
        IServiceContract Contract { get; }
        IServiceContractRate ContractRate { get; }
        IServiceContractLineItem ContractLineItem { get; }
        IContactIdentity ContractorContact { get; }
        double Usage { get; set; }
        DateTime ChargeDateTime { get; set; }
        DateTime ChargeDateTimeEnd { get; set; }
        string Comments { get; set; }
        decimal Rate { get; set; }
        decimal TotalCost { set; }
        IBudgetNumber SourceBudgetKey { get; set; }
        IBudgetNumber DestinationBudgetKey { get; set; }
        IGroupInspection GroupInspection { get; }
    }

    public interface IGroupInspectionContractorCostCollection : IComponent
    {
        int GroupInspection { set; }
        Result FindByKey(int key, out IComponent component);
    }

    public interface IGroupInspectionExtraItemCost : IComponent
    {
        IExtraItem ExtraItem { get; }
        double QuantityUsed { get; set; }
        DateTime ChargeDateTime { set; }
        DateTime ChargeDateTimeEnd { set; }
        string Comments { get; set; }
        decimal Rate { get; set; }
        decimal TotalCost { set; }
        IBudgetNumber SourceBudgetKey { set; }
        IBudgetNumber DestinationBudgetKey { set; }
        IGroupInspection GroupInspection { get; }
    }

    public interface IGroupInspectionExtraItemCostCollection : IComponent
    {
        int GroupInspection { set; }
        Result FindByKey(int key, out IComponent component);
    }

    public interface IGroupInspectionFleetEquipmentCost : IComponent
    {
        int CostKey { get; }
        IAsset EquipmentUnit { get; }
        IUnitType EquipmentType { get; }
        IEmployee Operator { get; }
        double QuantityUsed { get; set; }
        DateTime ChargeDateTime { get; set; }
        DateTime ChargeDateTimeEnd { get; set; }
        string Comments { get; set; }
        decimal Rate { get; set; }
        decimal TotalCost { set; }
        IBudgetNumber SourceBudgetKey { get; set; }
        IBudgetNumber DestinationBudgetKey { get; set; }
        IGroupInspection GroupInspection { get; }
    }

    public interface IGroupInspectionFleetEquipmentCostCollection : IComponent, IEnumerable
    {
        int GroupInspection { set; }
        Result FindByKey(int key, out IComponent component);
        Result FindByKey(int key, ref IComponent component, ref int index);
    }

    public interface IGroupInspectionLaborCost : IComponent
    {
        int CostKey { get; }
        DateTime ChargeDateTime { get; set; }
        DateTime ChargeDateTimeEnd { get; set; }
        decimal Rate { get; set; }
        double HoursWorked { get; set; }
        string Comments { get; set; }
        IEmployee Employee { get; }
        IJobClassification JobClassification { get; }
        IPayType PayType { get; }
        IBudgetNumber SourceBudgetKey { get; set; }
        IBudgetNumber DestinationBudgetKey { get; set; }
        IGroupInspection GroupInspection { get; }
        Result CalculateHoursWorked(double hoursWorked, double days, double percentageHours, ref double hoursRegular);
    }

    public interface IGroupInspectionLaborCostCollection : IComponent, IEnumerable
    {
        int GroupInspection { set; }
        Result FindByKey(int key, out IComponent component);
    }

    public interface IGroupInspectionPlantEquipmentCost : IComponent
    {
        int CostKey { get; }
        IAsset EquipmentUnit { get; }
        IUnitType EquipmentType { get; }
        IEmployee Operator { get; }
        double QuantityUsed { get; set; }
        DateTime ChargeDateTime { get; set; }
        DateTime ChargeDateTimeEnd { get; set; }
        string Comments { get; set; }
        decimal Rate { get; set; }
        decimal TotalCost { set; }
        IBudgetNumber SourceBudgetKey { get; set; }
        IBudgetNumber DestinationBudgetKey { get; set; }
        IGroupInspection GroupInspection { get; }
    }

    public interface IGroupInspectionPlantEquipmentCostCollection : IComponent, IEnumerable
    {
        int GroupInspection { set; }
        Result FindByKey(int key, out IComponent component);
        Result FindByKey(int key, ref IComponent component, ref int index);
    }

    public interface IGroupInspectionToolCost : IComponent
    {
        ITool Tool { get; }
        double QuantityUsed { get; set; }
        DateTime ChargeDateTime { set; }
        DateTime ChargeDateTimeEnd { set; }
        string Comments { get; set; }
        decimal Rate { get; set; }
        decimal TotalCost { set; }
        IBudgetNumber SourceBudgetKey { set; }
        IBudgetNumber DestinationBudgetKey { set; }
        IGroupInspection GroupInspection { get; }
    }

    public interface IGroupInspectionToolCostCollection : IComponent
    {
        Result FindByKey(int key, out IComponent component);
    }

    public interface IGroupInspectionVehicleCost : IComponent
    {
        int CostKey { get; }
        IAsset Vehicle { get; }
        IUnitType VehicleType { get; }
        IEmployee Operator { get; }
        double QuantityUsed { get; set; }
        DateTime ChargeDateTime { get; set; }
        DateTime ChargeDateTimeEnd { get; set; }
        string Comments { get; set; }
        decimal Rate { get; set; }
        decimal TotalCost { set; }
        IBudgetNumber SourceBudgetKey { get; set; }
        IBudgetNumber DestinationBudgetKey { get; set; }
        IGroupInspection GroupInspection { get; }
    }

    public interface IGroupInspectionVehicleCostCollection : IComponent, IEnumerable
    {
        int GroupInspection { set; }
        Result FindByKey(int key, out IComponent component);
        Result FindByKey(int key, ref IComponent component, ref int index);
    }

    public interface IJobClassification
    {
        string Code { get; set; }
    }

    public interface IPayType
    {
        string Code { get; set; }
    }

    public interface ITool
    {
        string Code { get; set; }
        decimal Rate { get; }
    }

    public interface IUnitType
    {
        string Code { get; set; }
        string Description { get; }
        decimal Rate { get; }
        Result LoadByKey();
        void CopyFrom(IUnitType source);
    }

    public enum TotalUsageSourceType
    {
        Inspections,
        HandHeldInspection
    }

    /// <summary>The inspection tables of an asset type, as its AssetType record names them (one table for every source).</summary>
    public static class BaseClassUtil
    {
        public static string GetAssetInspectionTableMoniker(int assetType, string source)
        {
            return Moniker(assetType, "InspectionMoniker");
        }

        public static string GetAssetInspectionTypeTableMoniker(int assetType, string source)
        {
            return Moniker(assetType, "InspectionTypeComponentMoniker");
        }

        public static string GetAssetInspectionAppletMoniker(int assetType, string source)
        {
            return Moniker(assetType, "InspectionAppletMoniker");
        }

        private static string Moniker(int assetType, string column)
        {
            Dictionary<string, object> row = Store.Find("AssetType", "AssetType", assetType);
            return row == null || !row.ContainsKey(column) ? "" : (string)row[column];
        }
    }

    public class GroupInspectionVehicleCost
    {
        public static class Config
        {
            public static class Metadata
            {
                public static string ModuleCode { get { return "AssetManagement"; } }
            }

            public static class Properties
            {
                public static string VehicleUnitID { get { return "Asset.ID"; } }
            }
        }
    }

    public class GroupInspectionPlantEquipmentCost
    {
        public static class Config
        {
            public static class Metadata
            {
                public static string ModuleCode { get { return "AssetManagement"; } }
            }

            public static class Properties
            {
                public static string EquipmentUnitID { get { return "Asset.ID"; } }
            }
        }
    }

    public class GroupInspectionFleetEquipmentCost
    {
        public static class Config
        {
            public static class Metadata
            {
                public static string ModuleCode { get { return "AssetManagement"; } }
            }

            public static class Properties
            {
                public static string EquipmentUnitID { get { return "Asset.ID"; } }
            }
        }
    }

    /// <summary>
    /// The registry's popup of the inspection types of an asset type, searched by the name it is given;
    /// hands back the chosen type's key and name.
    /// </summary>
    public class InspectionTypePopupApplet : StandInSearchApplet
    {
        public Result InitView(object assetType, object inspectionType)
        {
            string moniker = BaseClassUtil.GetAssetInspectionTypeTableMoniker(Converter.CastToInt(assetType), "S");
            Table = moniker.Substring(moniker.LastIndexOf('.') + 1);
            Fields = new[] { "InspectionType" };
            Shown = new[] { "InspectionTypeKey", "InspectionType" };
            Prefill["InspectionType"] = Converter.CastToString(inspectionType);
            if (Store.Table(Table) != null && Store.Table(Table).Types.ContainsKey("AssetType.AssetType"))
                Fixed.Add(new Filter("AssetType.AssetType", ComparisonOperator.Equals, Converter.CastToInt(assetType)));
            return Open();
        }

        public override Result SelectRecord()
        {
            GridState gs = (GridState)GetControlValueContaining("grid");
            if (gs.SelectedRows.Count == 0) return Result.Success;
            GridState.GridRow row = gs.SelectedRows[0];
            return Close(true, new[] { row.Cells["InspectionTypeKey"].Value, row.Cells["InspectionType"].Value });
        }
    }

    /// <summary>
    /// The asset types a customer has bought. None is, until a call of the caller's own (a test's)
    /// marks one: the purchase check stays in force for every other start.
    /// </summary>
    public static class Purchases
    {
        private static readonly HashSet<int> bought = new HashSet<int>();

        public static void Mark(params int[] assetTypes)
        {
            lock (bought) bought.UnionWith(assetTypes);
        }

        public static void Clear()
        {
            lock (bought) bought.Clear();
        }

        internal static bool Has(int assetType)
        {
            lock (bought) return bought.Contains(assetType);
        }
    }

    public class AssetListComponent : ComponentBase
    {
        public IAssetTypeCollection CreateAssetTypeList()
        {
            return Store.New<IAssetTypeCollection>();
        }
    }

    public class AssetTypeCollectionComponent : ComponentBase
    {
        public IEnumerable<IAssetType> PurchasedAssetTypes
        {
            get
            {
                List<IAssetType> types = new List<IAssetType>();
                foreach (Dictionary<string, object> row in Store.Select(Schema.ByType(typeof(IAssetType)), new Filter[0]))
                {
                    if (!Purchases.Has((int)row["AssetType"])) continue;
                    IAssetType type = Store.New<IAssetType>();
                    type.AssetType = (int)row["AssetType"];
                    ((IComponent)type).LoadByKey();
                    types.Add(type);
                }
                return types;
            }
        }
    }

    /// <summary>An asset type: what its record says of its inspections and whether it is a system type.</summary>
    public class AssetTypeComponent : ComponentBase
    {
        public bool IsSystemType()
        {
            return Converter.CastToString(Record("SystemType")) == "True";
        }

        public string GetInspectionAccessPath()
        {
            return Converter.CastToString(Record("InspectionAccessPath"));
        }

        private object Record(string column)
        {
            Dictionary<string, object> row = Store.Find("AssetType", "AssetType", KeyValue);
            return row != null && row.ContainsKey(column) ? row[column] : null;
        }
    }

    /// <summary>An asset: its ID as shown, with the building floor and room or the roadway stretch.</summary>
    public class AssetComponent : ComponentBase
    {
        public string FormattedAssetId { get { return GetFormattedAssetID(); } }

        public string GetFormattedAssetID()
        {
            return Converter.CastToString(Get("ID", typeof(string)));
        }

        public string GetFormattedAssetID(string floorId, string roomId)
        {
            return string.Join("-", new[] { GetFormattedAssetID(), floorId, roomId }.Where(s => s.Length > 0));
        }

        public string GetFormattedAssetID(double fromFeet, double toFeet)
        {
            return GetFormattedAssetID() + " (" + fromFeet + " - " + toFeet + " ft)";
        }

        /// <summary>The record of the asset in the table of its kind (e.g. Vehicle): the table keyed by asset key that holds it.</summary>
        public object Detail
        {
            get
            {
                if (Component.IsEmptyValue(KeyValue)) return null;
                foreach (Store.StoredTable t in Store.Tables.Where(t => t.Key == "AssetKey" && t.Name != "Asset"))
                {
                    TableDef def = Schema.ByTable(t.Name);
                    ComponentBase detail = Store.Create(def, def.Item, false);
                    detail.Set(def.Key, KeyValue);
                    if (!detail.LoadByKey().IsNoDataFound) return detail.Proxy;
                }
                return null;
            }
        }

        /// <summary>The code of the unit type of a vehicle or an equipment unit.</summary>
        public string UnitType
        {
            get
            {
                ComponentBase detail = Store.Unwrap(Detail);
                return detail == null ? "" : Converter.CastToString(detail.Get("UnitType.Code", typeof(string)));
            }
        }
    }

    /// <summary>A vehicle, fleet or plant equipment unit: whether its record was loaded.</summary>
    public class EquipmentUnitComponent : ComponentBase
    {
        public bool IsLoaded
        {
            get { return !Component.IsEmptyValue(KeyValue) && Store.Find(Def.Table, Def.Key, KeyValue) != null; }
        }
    }

    /// <summary>A group inspection: whether it has costs, and deleting it with its inspections detached or closed.</summary>
    public class GroupInspectionComponent : ComponentBase
    {
        /// <summary>Each cost table with its summary letter, type name, item and usage.</summary>
        internal static readonly string[][] costTables =
        {
            new[] { "GroupInspectionLaborCost", "L", "Labor", "Employee.EmployeeID", "HoursWorked" },
            new[] { "GroupInspectionVehicleCost", "V", "Vehicle", "Vehicle.ID", "QuantityUsed" },
            new[] { "GroupInspectionPlantEquipmentCost", "P", "Plant Equipment", "EquipmentUnit.ID", "QuantityUsed" },
            new[] { "GroupInspectionFleetEquipmentCost", "F", "Fleet Equipment", "EquipmentUnit.ID", "QuantityUsed" },
            new[] { "GroupInspectionContractorCost", "C", "Professional", "ContractorContact.ContractorId", "Usage" },
            new[] { "GroupInspectionToolCost", "T", "Tool", "Tool.Code", "QuantityUsed" },
            new[] { "GroupInspectionExtraItemCost", "X", "Extra Item", "ExtraItem.Code", "QuantityUsed" }
        };

        private Filter OfThisGroup { get { return new Filter("GroupInspection.GroupInspectionKey", ComparisonOperator.Equals, KeyValue); } }

        private TableDef Inspections
        {
            get { return Schema.ByMoniker(BaseClassUtil.GetAssetInspectionTableMoniker(Converter.CastToInt(Value("AssetType.AssetType")), "S")); }
        }

        public IGroupInspectionLaborCostCollection GroupInspLaborCosts { get { return Costs<IGroupInspectionLaborCostCollection>(); } }
        public IGroupInspectionVehicleCostCollection GroupInspVehicleCosts { get { return Costs<IGroupInspectionVehicleCostCollection>(); } }
        public IGroupInspectionPlantEquipmentCostCollection GroupInspPlantEquipmentCosts { get { return Costs<IGroupInspectionPlantEquipmentCostCollection>(); } }
        public IGroupInspectionFleetEquipmentCostCollection GroupInspFleetEquipmentCosts { get { return Costs<IGroupInspectionFleetEquipmentCostCollection>(); } }
        public IGroupInspectionContractorCostCollection GroupInspContractorCosts { get { return Costs<IGroupInspectionContractorCostCollection>(); } }
        public IGroupInspectionToolCostCollection GroupInspToolCosts { get { return Costs<IGroupInspectionToolCostCollection>(); } }
        public IGroupInspectionExtraItemCostCollection GroupInspExtraItemCosts { get { return Costs<IGroupInspectionExtraItemCostCollection>(); } }

        /// <summary>The group's costs of one kind: the cost table's records of this group, reloaded with the same filter.</summary>
        private T Costs<T>()
        {
            ComponentBase costs = Store.Create(Schema.ByType(typeof(T)), typeof(T), true);
            costs.Set("GroupInspection", KeyValue);
            costs.Load(null);
            return (T)costs.Proxy;
        }

        /// <summary>The records of one cost table that belong to this group.</summary>
        private List<Dictionary<string, object>> CostsIn(string table)
        {
            return Store.Select(Schema.ByTable(table), new[] { OfThisGroup });
        }

        public bool HasResourceUsage()
        {
            return costTables.Any(t => CostsIn(t[0]).Count > 0);
        }

        /// <summary>One row per cost of the group: type, item, usage, cost and the ordinal (letter and cost key, e.g. "L12").</summary>
        public Result SummarizeInspectionCosts(out DataTable table)
        {
            table = new DataTable();
            foreach (string column in new[] { "gcSummaryUsageType", "gcSummaryItem", "gcSummaryUsage", "gcSummaryCost", "gcSummaryOrdinal" })
                table.Columns.Add(column);
            foreach (string[] cost in costTables)
            {
                TableDef def = Schema.ByTable(cost[0]);
                foreach (Dictionary<string, object> row in CostsIn(cost[0]))
                {
                    table.Rows.Add(cost[2], Store.RowValue(def, row, cost[3]), Store.RowValue(def, row, cost[4]),
                        Store.RowValue(def, row, "TotalCost"), cost[1] + row[def.Key]);
                }
            }
            return Result.Success;
        }

        #region Cost distribution
        /// <summary>Fills gcSummaryCost of each row with its share of the group's costs: equal by count, else in proportion to gcMeasure.</summary>
        public Result DisplayCostDistribution(ref DataTable table, DistributionType distributionType, int selectedCount)
        {
            decimal total = costTables.SelectMany(cost => CostsIn(cost[0])).Sum(row => Converter.ConvertToDecimal(row.ContainsKey("TotalCost") ? row["TotalCost"] : null));
            double measures = table.Rows.Cast<DataRow>().Sum(row => Converter.CastToDouble(row["gcMeasure"]));
            foreach (DataRow row in table.Rows)
            {
                double share = distributionType == DistributionType.ByEntity ? 1.0 / selectedCount
                    : measures > 0 ? Converter.CastToDouble(row["gcMeasure"]) / measures : 0;
                row["gcSummaryCost"] = Math.Round((double)total * share, 2);
            }
            return Result.Success;
        }

        /// <summary>Records the share of each row (as the summary showed it) as a cost of its inspection.</summary>
        public Result DistributeCosts(DataTable table, DistributionType distributionType, int selectedCount)
        {
            Result r = Result.Success;
            if (distributionType == DistributionType.ByEntity) r += DisplayCostDistribution(ref table, distributionType, selectedCount);
            foreach (DataRow row in table.Rows)
            {
                Store.Insert("InspectionCost", new Dictionary<string, object>
                {
                    { "Inspection", Inspections.Moniker }, { "InspectionNumber", Converter.CastToInt(row["gcInspKey"]) },
                    { "GroupInspection.GroupInspectionKey", KeyValue }, { "TotalCost", Math.Round(Converter.ConvertToDecimal(row["gcSummaryCost"]), 2) }
                });
            }
            return r;
        }
        #endregion

        /// <summary>"Detach" takes each inspection out of the group (group 1), "Close" also closes it; then the group is deleted.</summary>
        public Result Delete(string mode)
        {
            TableDef inspections = Inspections;
            if (inspections != null)
            {
                foreach (Dictionary<string, object> row in Store.Select(inspections, new[] { OfThisGroup }))
                {
                    row["GroupInspection.GroupInspectionKey"] = 1;
                    row["GroupInspectionSchedule.GroupInspectionScheduleKey"] = 1;
                    if (mode == "Close") row["Status"] = "Closed";
                    Store.Replace(inspections.Table, inspections.Key, row[inspections.Key], row);
                }
            }
            return Delete();
        }
    }

    /// <summary>A cost record of a group inspection: added or updated, its total cost is its rate times its usage.</summary>
    public class CostRecordComponent : ComponentBase
    {
        public override Result Add()
        {
            Result r = BeforeSave();
            return r.IsSuccess ? base.Add() : r;
        }

        public override Result Update()
        {
            Result r = BeforeSave();
            return r.IsSuccess ? base.Update() : r;
        }

        protected virtual Result BeforeSave()
        {
            string usage = GroupInspectionComponent.costTables.First(t => t[0] == Def.Table)[4];
            Set("TotalCost", (decimal)Get("Rate", typeof(decimal)) * (decimal)(double)Get(usage, typeof(double)));
            return Result.Success;
        }
    }

    /// <summary>A contractor cost of a group inspection: saved with the key of the contractor its ID names.</summary>
    public class GroupInspectionContractorCostComponent : CostRecordComponent
    {
        protected override Result BeforeSave()
        {
            ComponentBase contractor = Child("ContractorContact");
            IContactIdentity found = Store.New<IContactIdentity>();
            found.ContractorId = Converter.CastToString(contractor.Get("ContractorId", typeof(string)));
            contractor.Clear();
            if (found.ContractorId.Length > 0)
            {
                if (found.LoadByContractorId().IsNoDataFound) return new Result(0x6f4c14, ResultSeverity.Error, "The contractor does not exist.");
                contractor.Set("IdentityKey", found.IdentityKey);
            }
            return base.BeforeSave();
        }
    }

    /// <summary>A labour cost of a group inspection: its hours, checked against the days they are charged to.</summary>
    public class GroupInspectionLaborCostComponent : CostRecordComponent
    {
        /// <summary>The hours of one day of a charge: that day's share of the hours worked.</summary>
        public Result CalculateHoursWorked(double hoursWorked, double days, double percentageHours, ref double hoursRegular)
        {
            hoursRegular = hoursWorked * percentageHours;
            return Fits(hoursRegular, 1);
        }

        /// <summary>The hours of a cost over all the days of its charge range.</summary>
        public Result CalculateHoursWorked(double hoursWorked, int days, int percentageHours, ref double hoursRegular)
        {
            hoursRegular = hoursWorked * percentageHours;
            return Fits(hoursRegular, days);
        }

        private static Result Fits(double hours, double days)
        {
            return hours < 0 || hours > 24 * days ? Result.Error("The hours worked do not fit in the days charged.") : Result.Success;
        }
    }

    /// <summary>
    /// The registry's asset search, limited to the asset type it is given (all types when none);
    /// hands back the grid of the chosen assets, whose key column is bound to "Asset.AssetKey".
    /// </summary>
    public class AssetLookupApplet : StandInSearchApplet
    {
        public Result InitView(bool modal, bool multiple, string assetTypes)
        {
            Table = "Asset";
            KeyBind = "AssetKey";
            Fields = new[] { "Asset.ID", "Asset.Description" };
            Shown = new[] { "Asset.AssetKey", "Asset.ID", "Asset.Description", "Asset.AssetType.FullDisplayName" };
            int type = Converter.CastToInt(assetTypes);
            if (type > 1)
                Fixed.Add(new Filter("AssetType.AssetType", ComparisonOperator.Equals, type));
            else
                Fixed.Add(new Filter("AssetType.AssetType", ComparisonOperator.In, Store.New<IAssetTypeCollection>().PurchasedAssetTypes.Select(t => t.AssetType).ToList()));
            // The columns the callers copy for these types: unit IDs and parallel line, ID2, or the roadway stretch.
            if (new[] { 81, 21, 31, 28, 41 }.Contains(type)) Shown = Shown.Concat(new[] { "Asset.UnitIDAsset.ID", "Asset.UnitID2Asset.ID", "Asset.ParallelLineNumber" }).ToArray();
            if (type == 68 || type == 89) Shown = Shown.Concat(new[] { "Asset.ID2" }).ToArray();
            if (type == 100) Shown = Shown.Concat(new[] { "Asset.fromFt", "Asset.toFt", "Asset.RoadwayFeature" }).ToArray();
            return Open();
        }
    }

    /// <summary>
    /// The registry's lookup of the units of an asset type (vehicles, fleet or plant equipment; a vehicle also by
    /// its layer group "VEH"), narrowed by the caller's criteria; hands back the grid of the chosen unit, keyed by
    /// its asset key, with its "Asset.ID" cell.
    /// </summary>
    public class AssetControlLookupApplet : StandInSearchApplet
    {
        public Result InitView(DBOperativeCollection criteria, object assetType, string controlPath, string title)
        {
            string kind = Converter.CastToString(assetType) == "VEH" ? "Vehicle" : Converter.CastToString(assetType);
            TableDef units = Schema.ByTable(kind);
            Table = "Asset";
            KeyBind = "AssetKey";
            Fields = new[] { "Asset.ID" };
            Shown = new[] { "Asset.AssetKey", "Asset.ID", "Asset.Description" };
            Fixed.Add(new Filter("AssetKey", ComparisonOperator.In, Store.Select(units, new Filter[0]).Select(r => r[units.Key]).ToList()));
            Fixed.AddRange(criteria.Operatives.Select(o => new Filter(o.PropertyPath, o.Comparison, o.Value)));
            return Open();
        }
    }

    /// <summary>
    /// The registry's asset field hosted in a container of a page (UserControlContainer Applet, Bind = the page
    /// applet's asset component, e.g. "VehicleInspectionCost.Vehicle"): a box for the asset's ID named after the
    /// container (e.g. AssetControl_VEH_SearchEdit_ebID), with the Popup and ChangeRule the container names.
    /// </summary>
    public class AssetControlApplet : Welririx.UI.Web.HostedFieldApplet, ICodeView
    {
        private string box;

        void ICodeView.BuildView(System.Web.UI.Control container)
        {
            System.Web.UI.AttributeCollection wiring = ((System.Web.UI.WebControls.WebControl)container).Attributes;
            box = container.ID + "_SearchEdit_ebID";
            container.Controls.Add(new EditBox { ID = box, Bind = Bind + ".ID", Popup = wiring["Popup"], ChangeRule = wiring["ChangeRule"] });
        }

        /// <summary>
        /// Refuses an ID that names no unit of the field's kind, the one its cost is named after
        /// (VehicleInspectionCost.Vehicle holds a vehicle), with the message on the field.
        /// </summary>
        internal override Result Validate()
        {
            string id = Converter.CastToString(Bound.GetProperty("ID")).Trim();
            string kind = Bind.Substring(0, Bind.IndexOf("InspectionCost", StringComparison.Ordinal));
            if (id.Length == 0 || Store.Find(kind, "ID", id) != null) return Result.Success;
            SetValidationMessage(box, "There is no unit " + id + " of this kind.");
            // The message stands on the field, so the refusal carries no text of its own.
            return new Result(2, ResultSeverity.Error, "");
        }

        public Result ClearAssetControl()
        {
            return Bound.Clear();
        }
    }

    /// <summary>
    /// The registry's bulk update of inspections: shows the inspections it is given, writes the scheduled
    /// date and the assigned employee the user enters into each, and hands back how many it updated.
    /// </summary>
    public class BulkUpdateInspectionApplet : Welririx.UI.Web.VisualApplet, ICodeView
    {
        public Result InitView(IComponentCollection inspections, int assetType)
        {
            CompList.Add(inspections, "Inspections");
            return OpenModalWindow("code:" + GetType().Name, 0, 0, null);
        }

        void ICodeView.BuildView(System.Web.UI.Control form)
        {
            form.Controls.Add(new System.Web.UI.LiteralControl("<h1>Update inspections</h1><p><label>Scheduled</label> "));
            form.Controls.Add(new EditBox { ID = "ebSchedDate" });
            form.Controls.Add(new System.Web.UI.LiteralControl("</p><p><label>Assigned to</label> "));
            form.Controls.Add(new EditBox { ID = "ebAssigned" });
            form.Controls.Add(new System.Web.UI.LiteralControl("</p>"));
            Grid grid = new Grid { ID = "gInspections", Bind = "Inspections" };
            foreach (string bind in new[] { "InspectionNumber", "Asset.ID", "ScheduledDateTime", "AssignedTo.EmployeeID" })
                grid.Controls.Add(new GridColumn { Bind = bind, HeaderText = bind });
            form.Controls.Add(grid);
            form.Controls.Add(new Button { ID = "btnUpdate", Text = "Update", Rule = "UpdateInspections" });
            form.Controls.Add(new Button { ID = "btnCancel", Text = "Cancel", Rule = "CancelUpdate" });
        }

        public Result UpdateInspections()
        {
            string date = (string)GetControlValue("ebSchedDate"), assigned = (string)GetControlValue("ebAssigned");
            int count = 0;
            foreach (IComponent inspection in (IComponentCollection)CompList.GetByID("Inspections"))
            {
                if (date.Trim().Length > 0) inspection.SetProperty("ScheduledDateTime", date);
                if (assigned.Trim().Length > 0) inspection.SetProperty("AssignedTo.EmployeeID", assigned);
                if (inspection.Update().IsSuccess) count++;
            }
            return Close(true, new object[] { count });
        }

        public Result CancelUpdate()
        {
            return CloseView(false);
        }
    }

    /// <summary>The registry's inspection window: the values of one inspection, found by its number in the asset types' inspection tables, read-only.</summary>
    public class InspectionApplet : Welririx.UI.Web.VisualApplet, ICodeView
    {
        private Dictionary<string, object> record;

        public Result InitView(object inspectionNumber)
        {
            foreach (Dictionary<string, object> type in Store.Select(Schema.ByType(typeof(IAssetType)), new Filter[0]))
            {
                TableDef def = Schema.ByMoniker(Converter.CastToString(type["InspectionMoniker"]));
                record = def == null ? null : Store.Find(def.Table, def.Key, inspectionNumber);
                if (record != null) return SetViewPage("code:" + GetType().Name);
            }
            return Result.NoDataFound;
        }

        void ICodeView.BuildView(System.Web.UI.Control form)
        {
            form.Controls.Add(new NavigationBar { ID = "navBar" });
            foreach (KeyValuePair<string, object> value in record)
                form.Controls.Add(new System.Web.UI.LiteralControl("<p>" + System.Web.HttpUtility.HtmlEncode(value.Key + ": " + Converter.CastToString(value.Value)) + "</p>"));
        }
    }
}
