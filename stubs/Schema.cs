// Stand-in: the components of the platform and of the product's other modules, each over its table of the
// store (stubs/Data/<table>.csv; the table is the last part of the moniker) and with the logic of its own
// that the module calls. Tables found only in the seed data (the inspection and inspection-type tables of
// the asset types) are components with no interface of their own.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Fleet;
using Welririx.AssetManagement.IndWaste;
using Welririx.AssetManagement.Park;
using Welririx.AssetManagement.Plant;
using Welririx.AssetManagement.Railway;
using Welririx.AssetManagement.Reservoir;
using Welririx.AssetManagement.Roadway;
using Welririx.AssetManagement.Sewer;
using Welririx.AssetManagement.Storm;
using Welririx.AssetManagement.Street;
using Welririx.AssetManagement.UsageArea;
using Welririx.AssetManagement.Water;
using Welririx.Contract;
using Welririx.Resources;
using Welririx.ResourcesManager.Scheduling;
using Welririx.WorkManagement;

namespace Welririx.Core.Business
{
    public static class Schema
    {
        private static readonly List<TableDef> defs = new List<TableDef>
        {
            Def("Welririx.AssetManagement.GroupInspection", typeof(IGroupInspection), null, typeof(GroupInspectionComponent)),
            Def("Welririx.AssetManagement.AssetGroupItem", typeof(IAssetGroupItem), typeof(IAssetGroupItemCollection)),
            Def("Welririx.AssetManagement.Asset", typeof(IAsset), null, typeof(AssetComponent), typeof(IBaseAsset)),
            Def("Welririx.AssetManagement.AssetType", typeof(IAssetType), null, typeof(AssetTypeComponent), typeof(IAssetTypeBase)),
            Def("Welririx.AssetManagement.AssetResponsibility", typeof(IAssetResponsibility)),
            Def(null, typeof(IAssetList), null, typeof(AssetListComponent)),
            Def(null, typeof(IAssetTypeCollection), null, typeof(AssetTypeCollectionComponent)),
            Def("Welririx.AssetManagement.UnitType", typeof(IUnitType)),
            Def("Welririx.AssetManagement.GroupInspectionLaborCost", typeof(IGroupInspectionLaborCost), typeof(IGroupInspectionLaborCostCollection), typeof(GroupInspectionLaborCostComponent), typeof(ILaborCost)),
            Def("Welririx.AssetManagement.GroupInspectionVehicleCost", typeof(IGroupInspectionVehicleCost), typeof(IGroupInspectionVehicleCostCollection), typeof(CostRecordComponent)),
            Def("Welririx.AssetManagement.GroupInspectionPlantEquipmentCost", typeof(IGroupInspectionPlantEquipmentCost), typeof(IGroupInspectionPlantEquipmentCostCollection), typeof(CostRecordComponent)),
            Def("Welririx.AssetManagement.GroupInspectionFleetEquipmentCost", typeof(IGroupInspectionFleetEquipmentCost), typeof(IGroupInspectionFleetEquipmentCostCollection), typeof(CostRecordComponent)),
            Def("Welririx.AssetManagement.GroupInspectionContractorCost", typeof(IGroupInspectionContractorCost), typeof(IGroupInspectionContractorCostCollection), typeof(GroupInspectionContractorCostComponent)),
            Def("Welririx.AssetManagement.GroupInspectionToolCost", typeof(IGroupInspectionToolCost), typeof(IGroupInspectionToolCostCollection), typeof(CostRecordComponent)),
            Def("Welririx.AssetManagement.GroupInspectionExtraItemCost", typeof(IGroupInspectionExtraItemCost), typeof(IGroupInspectionExtraItemCostCollection), typeof(CostRecordComponent)),
            Def("Welririx.AssetManagement.Fleet.Vehicle", typeof(IVehicle), null, typeof(EquipmentUnitComponent)),
            Def("Welririx.AssetManagement.Fleet.FleetEquipment", typeof(IFleetEquipment), null, typeof(EquipmentUnitComponent)),
            Def("Welririx.AssetManagement.Plant.PlantEquipment", typeof(IPlantEquipment), null, typeof(EquipmentUnitComponent)),
            Def("Welririx.AssetManagement.Plant.PlantMiscellaneous", typeof(IPlantMiscellaneous)),
            Def("Welririx.AssetManagement.IndWaste.IndWasteMain", typeof(IIndWasteMain)),
            Def("Welririx.AssetManagement.IndWaste.IndWasteMiscellaneous", typeof(IIndWasteMiscellaneous)),
            Def("Welririx.AssetManagement.IndWaste.IndWasteServiceLine", typeof(IIndWasteServiceLine)),
            Def("Welririx.AssetManagement.Park.Park", typeof(IPark)),
            Def("Welririx.AssetManagement.Railway.RailAppurtenance", typeof(IRailAppurtenance)),
            Def("Welririx.AssetManagement.Railway.RailBridge", typeof(IRailBridge)),
            Def("Welririx.AssetManagement.Railway.RailSegment", typeof(IRailSegment)),
            Def("Welririx.AssetManagement.Reservoir.ReservoirEmbankment", typeof(IReservoirEmbankment)),
            Def("Welririx.AssetManagement.Reservoir.ReservoirMiscellaneous", typeof(IReservoirMiscellaneous)),
            Def("Welririx.AssetManagement.Roadway.Roadway", typeof(IRoadway)),
            Def("Welririx.AssetManagement.Roadway.RoadwayServiceInspection", typeof(IRoadwayServiceInspection)),
            Def("Welririx.AssetManagement.Sewer.SewerMain", typeof(ISewerMain)),
            Def("Welririx.AssetManagement.Sewer.SewerMiscellaneous", typeof(ISewerMiscellaneous)),
            Def("Welririx.AssetManagement.Sewer.SewerServiceLine", typeof(ISewerServiceLine)),
            Def("Welririx.AssetManagement.Storm.StormChannel", typeof(IStormChannel)),
            Def("Welririx.AssetManagement.Storm.StormLevee", typeof(IStormLevee)),
            Def("Welririx.AssetManagement.Storm.StormMain", typeof(IStormMain)),
            Def("Welririx.AssetManagement.Storm.StormMiscellaneous", typeof(IStormMiscellaneous)),
            Def("Welririx.AssetManagement.Storm.StormServiceLine", typeof(IStormServiceLine)),
            Def("Welririx.AssetManagement.Street.Bridge", typeof(IBridge)),
            Def("Welririx.AssetManagement.Street.Culvert", typeof(ICulvert)),
            Def("Welririx.AssetManagement.Street.Landscape", typeof(ILandscape)),
            Def("Welririx.AssetManagement.Street.Sidewalk", typeof(ISidewalk)),
            Def("Welririx.AssetManagement.Street.StreetAppurtenance", typeof(IStreetAppurtenance)),
            Def("Welririx.AssetManagement.Street.StreetSegment", typeof(IStreetSegment)),
            Def("Welririx.AssetManagement.UsageArea.UsageArea", typeof(IUsageArea)),
            Def("Welririx.AssetManagement.Water.WaterMain", typeof(IWaterMain)),
            Def("Welririx.AssetManagement.Water.WaterMiscellaneous", typeof(IWaterMiscellaneous)),
            Def("Welririx.AssetManagement.Water.WaterServiceLine", typeof(IWaterServiceLine)),
            Def("Welririx.Resources.Employee", typeof(IEmployee)),
            Def("Welririx.Resources.BudgetNumber", typeof(IBudgetNumber), null, typeof(BudgetNumberComponent)),
            Def("Welririx.Resources.ContactIdentity", typeof(IContactIdentity), null, typeof(ContactIdentityComponent)),
            Def("Welririx.Resources.JobClassification", typeof(IJobClassification)),
            Def("Welririx.Resources.PayType", typeof(IPayType)),
            Def("Welririx.Resources.Tool", typeof(ITool)),
            Def("Welririx.Resources.ExtraItem", typeof(IExtraItem)),
            Def("Welririx.ResourcesManager.Scheduling.UsageGroupType", typeof(IUsageGroupType), typeof(IUsageGroupTypeCollection), typeof(UsageGroupTypeComponent)),
            Def("Welririx.Contract.ServiceContract", typeof(IServiceContract)),
            Def("Welririx.Contract.ServiceContractLineItem", typeof(IServiceContractLineItem), typeof(IServiceContractLineItemCollection)),
            Def("Welririx.Contract.ServiceContractRate", typeof(IServiceContractRate), typeof(IServiceContractRateCollection)),
        };

        private static readonly Dictionary<string, TableDef> found = new Dictionary<string, TableDef>(StringComparer.OrdinalIgnoreCase);

        private static TableDef Def(string moniker, Type item, Type collection = null, Type behavior = null, params Type[] also)
        {
            return new TableDef { Moniker = moniker, Item = item, Collection = collection, Behavior = behavior ?? typeof(ComponentBase), Also = also };
        }

        public static TableDef ByType(Type type)
        {
            return defs.FirstOrDefault(d => d.Item == type || d.Collection == type || d.Also.Contains(type));
        }

        public static TableDef ByMoniker(string moniker)
        {
            if (string.IsNullOrEmpty(moniker)) return null;
            return defs.FirstOrDefault(d => d.Moniker == moniker) ?? Found(moniker);
        }

        public static TableDef ByTable(string table)
        {
            if (string.IsNullOrEmpty(table)) return null;
            return defs.FirstOrDefault(d => d.Table == table) ?? Found(table);
        }

        /// <summary>A table of the seed data that no interface names (e.g. an asset type's inspections).</summary>
        private static TableDef Found(string moniker)
        {
            lock (found)
            {
                TableDef def;
                if (!found.TryGetValue(moniker, out def))
                {
                    def = new TableDef { Moniker = moniker, Also = new Type[0] };
                    if (Store.Table(def.Table) == null) return null;
                    found[moniker] = def;
                }
                return def;
            }
        }
    }
}
