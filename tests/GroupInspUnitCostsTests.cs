/*
 * Checks vehicle, fleet-equipment and plant-equipment costs of group 1002, each added either for
 * one unit or for a unit type. Open selects a cost type, Add fills quantity and charge and presses
 * Add, and EditTypeRow adds a type cost of quantity 2 and opens that row for editing. Costs and
 * Read splice the kind into the entity name, so one set of helpers serves all three kinds. Unit
 * lookups reject unknown codes and codes of another kind before anything is stored.
 */
using System;
using System.Linq;
using Xunit;

namespace Welririx.AssetManagement.Tests
{
    /// <summary>Vehicle, fleet and plant equipment costs of a group inspection (GroupInspCostsAddApplet): by unit or by type, and editing their rows.</summary>
    public class GroupInspUnitCostsTests
    {
        private static Browser Open(string type)
        {
            return Browser.Start().Set("ebKey", "1002").Press("Add costs").Choose("DropDownBoxCostType", type);
        }

        private static object[] Costs(string kind)
        {
            return Browser.Site.Keys("Welririx.AssetManagement.GroupInspection" + kind + "Cost", "GroupInspection", 1002);
        }

        private static object Read(string kind, object key, string property)
        {
            return Browser.Site.Read("Welririx.AssetManagement.GroupInspection" + kind + "Cost", key, property);
        }

        /// <summary>
        /// The default start gives one charge day, and an empty end leaves the range to that start.
        /// </summary>
        private static Browser Add(Browser b, string quantity, string from = "2026-11-10", string to = "")
        {
            return b.Set("editBoxQuantityUsed", quantity).Set("editboxChargeFrom", from).Set("editboxChargeTo", to).Press("Add");
        }

        /// <summary>Adds a cost of the type and opens its row for editing.</summary>
        private static Browser EditTypeRow(string kind, string typeBox, string type)
        {
            // The type field's name differs by kind, so callers pass it along with the type code.
            Browser b = Add(Open(kind + "Type").Set(typeBox, type), "2");
            // Single requires exactly one cost of that kind at this point; the "!edit|" target
            // then opens that row's own Edit button.
            return b.Press("Edit", "!edit|" + Costs(kind).Single());
        }

        [Fact]
        public void VehicleCostOfAUnitPickedInThePopupOrOfAType()
        {
            Browser b = Add(Open("Vehicle").Set("AssetControl_VEH_SearchEdit_ebID", "VEH-99"), "3");
            // An unknown unit code is refused and stores nothing.
            Assert.Contains("There is no unit VEH-99 of this kind.", b.Text);
            Assert.Empty(Costs("Vehicle"));
            b = b.Set("AssetControl_VEH_SearchEdit_ebID", "").Press("...", "AssetControl_VEH");
            Assert.Equal(new[] { "4001", "4002" }, b.Rows("grid"));
            b = b.Tick("grid", 4001).Press("Select");
            // Picking asset 4001 fills its code, type and total usage from the unit.
            Assert.Equal("VEH-10", b.Value("AssetControl_VEH_SearchEdit_ebID"));
            Assert.Equal("TRUCK", b.Value("editBoxVehicleType"));
            Assert.Equal("1200", b.Value("editBoxTotalUsage"));
            b = Add(b, "3");
            object unit = Costs("Vehicle").Single();
            Assert.Equal(new[] { unit.ToString() }, b.Rows("gridVehicleUsage"));
            Assert.Equal(4001, Read("Vehicle", unit, "Vehicle.AssetKey"));
            // 3 units costing 180 means a rate of 60 for this vehicle.
            Assert.Equal(180m, Read("Vehicle", unit, "TotalCost"));
            // The current-usage box shows the unit's usage reading after the add.
            Assert.Equal("1200", b.Value("ebVEHCurrentUsage"));
            Assert.Equal("", b.Press("Clear").Value("AssetControl_VEH_SearchEdit_ebID"));
            b = Add(b.Choose("DropDownBoxCostType", "VehicleType").Set("editBoxVehicleType", "TRUCK"), "2");
            object type = Costs("Vehicle").Except(new[] { unit }).Single();
            Assert.Contains(type.ToString(), b.Rows("gridVehicleTypeUsage"));
            // A type cost is not tied to a picked unit; the test expects asset key 1 on it rather
            // than 4001.
            Assert.Equal(1, Read("Vehicle", type, "Vehicle.AssetKey"));
            // 2 units at the same rate of 60 give 120.
            Assert.Equal(120m, Read("Vehicle", type, "TotalCost"));
        }

        [Fact]
        public void FleetEquipmentCostOfATypedUnitOrOfAType()
        {
            // A vehicle code typed into the fleet box is refused as a unit of the wrong kind.
            Assert.Contains("There is no unit VEH-10 of this kind.", Add(Open("FleetEquipment").Set("AssetControl_FEQ_SearchEdit_ebID", "VEH-10"), "4").Text);
            Assert.Empty(Costs("FleetEquipment"));
            Browser b = Open("FleetEquipment").Choose("AssetControl_FEQ_SearchEdit_ebID", "FEQ-20");
            Assert.Equal("300", b.Value("ebFEQCurrentUsage"));
            b = Add(b, "4");
            object unit = Costs("FleetEquipment").Single();
            Assert.Equal(new[] { unit.ToString() }, b.Rows("gridFleetEqUsage"));
            Assert.Equal("GEN", Read("FleetEquipment", unit, "EquipmentType.Code"));
            // 4 units at 25 give 100, and the stored type GEN comes from the unit rather than from
            // a typed field.
            Assert.Equal(100m, Read("FleetEquipment", unit, "TotalCost"));
            b = Add(b.Choose("DropDownBoxCostType", "FleetEquipmentType").Set("ebEquipmentType", "GEN"), "2");
            object type = Costs("FleetEquipment").Except(new[] { unit }).Single();
            Assert.Contains(type.ToString(), b.Rows("gridFleetEqTypeUsage"));
            // As with vehicles, a type cost stores asset key 1 instead of a unit.
            Assert.Equal(1, Read("FleetEquipment", type, "EquipmentUnit.AssetKey"));
        }

        [Fact]
        public void PlantEquipmentCostOfAUnitPickedInThePopupOrOfAType()
        {
            // The popup is opened after typing the code, and the row ticked by key 4021 decides
            // the unit.
            Browser b = Open("PlantEquipment").Set("AssetControl_PEQ_SearchEdit_ebID", "PEQ-30").Press("...", "AssetControl_PEQ");
            b = b.Tick("grid", 4021).Press("Select");
            Assert.Equal("PUMP", b.Value("ebEquipmentType"));
            Assert.Equal("150", b.Value("editBoxTotalUsage"));
            b = Add(b, "2");
            object unit = Costs("PlantEquipment").Single();
            Assert.Equal(new[] { unit.ToString() }, b.Rows("gridPlantEqUsage"));
            Assert.Equal(4021, Read("PlantEquipment", unit, "EquipmentUnit.AssetKey"));
            // 2 units costing 80 means a rate of 40.
            Assert.Equal(80m, Read("PlantEquipment", unit, "TotalCost"));
            Assert.Equal("150", b.Value("ebPEQCurrentUsage"));
            b = Add(b.Choose("DropDownBoxCostType", "PlantEquipmentType").Set("ebEquipmentType", "PUMP"), "1");
            // Only the row count of the type grid is checked.
            Assert.Equal(2, b.Rows("gridPlantEqTypeUsage").Count);
        }

        [Fact]
        public void EditingAVehicleRowPicksAnotherUnitInTheRowPopup()
        {
            Browser b = Open("Vehicle").Choose("AssetControl_VEH_SearchEdit_ebID", "VEH-10");
            // The unit field is cleared before the row popup opens, which then lists both
            // vehicles.
            b = Add(b, "3").Press("Edit", "gridVehicleUsage").Set("gcVehicle", "").Press("...", "gcVehicle");
            object key = Costs("Vehicle").Single();
            Assert.Equal(new[] { "4001", "4002" }, b.Rows("grid"));
            b = b.Tick("grid", 4002).Press("Select");
            Assert.Equal("VEH-11", b.Value("gcVehicle"));
            Assert.Equal("TRUCK", b.Value("gcVehicleType"));
            // The update keeps the same key while changing the unit and the quantity.
            b = b.Set("gcQuantityUsed", "5").Press("Update");
            Assert.Equal(4002, Read("Vehicle", key, "Vehicle.AssetKey"));
            Assert.Equal(5.0, Read("Vehicle", key, "QuantityUsed"));
            Assert.Contains("VEH-11", b.Text);
        }

        [Fact]
        public void RowEditsRejectUnknownUnitsAndBudgetNumbers()
        {
            // Each refused update below leaves quantity 2 in the store.
            Browser b = EditTypeRow("Vehicle", "editBoxVehicleType", "TRUCK").Set("gcVehicle", "VEH-99").Set("gcQuantityUsed", "9").Press("Update");
            Assert.Contains("The vehicle does not exist.", b.Text);
            b = b.Set("gcVehicle", "").Set("gcSourceBudgetNum", "B-999").Press("Update");
            Assert.Contains("The budget number does not exist.", b.Text);
            Assert.Equal(2.0, Read("Vehicle", Costs("Vehicle").Single(), "QuantityUsed"));
            // Budget numbers B-100 and B-200 resolve to keys 8001 and 8002, and 4 units at 65 give
            // 260.
            b = b.Set("gcSourceBudgetNum", "B-100").Set("gcDestBudgetNum", "B-200").Set("gcQuantityUsed", "4").Set("gcRate", "65").Press("Update");
            Assert.Equal(new object[] { 8001, 8002, 260m }, new[] { "SourceBudgetKey.BudgetNumberKey", "DestinationBudgetKey.BudgetNumberKey", "TotalCost" }.Select(p => Read("Vehicle", Costs("Vehicle").Single(), p)));
            b = EditTypeRow("FleetEquipment", "ebEquipmentType", "GEN").Set("gcEquipment", "FEQ-99").Press("Update");
            Assert.Contains("The fleet equipment does not exist.", b.Text);
            // The returned browser is not kept, and the later check reads the store directly: 6 at
            // 27.5 gives 165.
            b.Set("gcEquipment", "").Set("gcUsage", "6").Set("gcRate", "27.5").Press("Update");
            Assert.Equal(165m, Read("FleetEquipment", Costs("FleetEquipment").Single(), "TotalCost"));
            b = EditTypeRow("PlantEquipment", "ebEquipmentType", "PUMP").Set("gcEquipment", "PEQ-99").Press("Update");
            Assert.Contains("The plant equipment does not exist.", b.Text);
            // The refused plant edit leaves the type cost's asset key at 1.
            Assert.Equal(1, Read("PlantEquipment", Costs("PlantEquipment").Single(), "EquipmentUnit.AssetKey"));
            // 2.5 units at 44 give 110.
            b.Set("gcEquipment", "").Set("gcUsage", "2.5").Set("gcRate", "44").Press("Update");
            Assert.Equal(110m, Read("PlantEquipment", Costs("PlantEquipment").Single(), "TotalCost"));
            // Each kind has its row deleted from the store while the edit is still open, so Update
            // must not show the pending comment.
            foreach (string[] kind in new[] { new[] { "Vehicle", "editBoxVehicleType", "TRUCK" }, new[] { "FleetEquipment", "ebEquipmentType", "GEN" }, new[] { "PlantEquipment", "ebEquipmentType", "PUMP" } })
            {
                b = EditTypeRow(kind[0], kind[1], kind[2]).Set("gcComments", "Edited meanwhile");
                Browser.Site.Remove("Welririx.AssetManagement.GroupInspection" + kind[0] + "Cost", Costs(kind[0]).Single());
                Assert.DoesNotContain("Edited meanwhile", b.Press("Update").Text);
            }
        }
    }
}
