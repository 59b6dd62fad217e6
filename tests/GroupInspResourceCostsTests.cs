/*
 * Covers the contractor-based and usage-group cost types of the same cost window for group 1002.
 * Open selects a cost type and sets a charge start, Service fills every contract field of a
 * contracted service, and Costs and Read check what Add or Update stored. Professional and
 * contracted-service costs both land in the contractor cost entity and share the
 * gridProfessionalUsage grid. Usage groups write labour, vehicle and equipment costs into those
 * kinds' own entities.
 */
using System;
using System.Linq;
using Xunit;

namespace Welririx.AssetManagement.Tests
{
    /// <summary>Resource costs of a group inspection (GroupInspCostsAddApplet): professionals, contracted services, usage groups.</summary>
    public class GroupInspResourceCostsTests
    {
        /// <summary>
        /// Read always targets this entity, so tests that read other cost types call
        /// Browser.Site.Read directly.
        /// </summary>
        private const string ContractorCosts = "Welririx.AssetManagement.GroupInspectionContractorCost";

        private static Browser Open(string costType)
        {
            // Every test starts from a fresh browser with the same charge start; contract tests
            // override it where the time part matters.
            return Browser.Start().Set("ebKey", "1002").Press("Add costs").Choose("DropDownBoxCostType", costType).Set("editboxChargeFrom", "2026-11-10");
        }

        /// <summary>
        /// Defaults to contractor costs, which both professional and contracted-service rows use.
        /// </summary>
        private static object[] Costs(string type = "Contractor")
        {
            return Browser.Site.Keys("Welririx.AssetManagement.GroupInspection" + type + "Cost", "GroupInspection", 1002);
        }

        private static object Read(object key, string property)
        {
            return Browser.Site.Read(ContractorCosts, key, property);
        }

        /// <summary>
        /// The contractor defaults to C-ACME so only the failing case needs to pass another;
        /// reference and usage choose the line item and rate range under test.
        /// </summary>
        private static Browser Service(string reference, string usage, string contractor = "C-ACME")
        {
            Browser b = Open("ServiceContract").Set("ebContract", "SC-2026").Set("ebContractor", contractor).Set("ebSection", "02").Set("ebSubsection", "CCTV");
            return b.Choose("ebReference", reference).Set("ebUsage", usage);
        }

        [Fact]
        public void ProfessionalCostAtTheRateOfTheContractorPickedInThePopup()
        {
            Browser b = Open("Professional").Press("...", "editboxContractor");
            // The contractor popup lists contact keys, and ticking one by key fills the contractor
            // code.
            Assert.Equal(new[] { "9011", "9012" }, b.Rows("grid"));
            b = b.Tick("grid", 9012).Press("Select");
            Assert.Equal("C-BOLT", b.Value("editboxContractor"));
            b = b.Set("ebUsage", "6").Press("Add");
            object added = Costs().Single();
            Assert.Equal(new[] { added.ToString() }, b.Rows("gridProfessionalUsage"));
            Assert.Equal(80m, Read(added, "Rate"));
            // 6 units at the contractor's rate of 80 give 480.
            Assert.Equal(480m, Read(added, "TotalCost"));
            Assert.Contains("The contractor does not exist.", b.Set("editboxContractor", "C-NONE").Press("Add").Text);
            // The refused add leaves only the one earlier row.
            Assert.Single(Costs());
            b = b.Press("Edit", "gridProfessionalUsage").Press("...", "gcContractor").Tick("grid", 9011).Press("Select");
            Assert.Equal("C-ACME", b.Value("gcContractor"));
            b = b.Set("gcUsage", "3").Press("Update");
            // After picking contact 9011 and entering 3 units the total is 240, so the rate of 80
            // carries over from the original row.
            Assert.Equal(new object[] { 9011, 240m }, new[] { "ContractorContact.IdentityKey", "TotalCost" }.Select(p => Read(added, p)));
            Assert.Contains("The contractor does not exist.", b.Press("Edit", "gridProfessionalUsage").Set("gcContractor", "C-NOPE").Press("Update").Text);
            // The refused update keeps the contact chosen before.
            Assert.Equal(9011, Read(added, "ContractorContact.IdentityKey"));
        }

        [Fact]
        public void ContractedServiceTakesTheRateWhoseRangeHoldsTheUsage()
        {
            // The lower-case reference here and the upper-case one below both lead to a stored
            // cost.
            Browser b = Service("m100", "10");
            Assert.Equal("CCTV inspection per 100 m", b.Value("ebDescription"));
            b = b.Press("Add");
            object added = Costs().Single();
            Assert.Equal(new[] { added.ToString() }, b.Rows("gridProfessionalUsage"));
            // Usage 10 falls into the range of rate 9032; 10 units totalling 250 means that rate
            // is 25 per unit.
            Assert.Equal(9032, Read(added, "ContractRate.RateKey"));
            Assert.Equal(9021, Read(added, "ContractLineItem.ContractLineItemKey"));
            Assert.Equal(250m, Read(added, "TotalCost"));
            // On add, the charge start keeps only its date, unlike the edit test below where the
            // time survives.
            Service("M100", "10").Set("editboxChargeFrom", "2026-12-31 10:00").Press("Add");
            Assert.Equal(new DateTime(2026, 12, 31), Read(Costs().Single(), "ChargeDateTime"));
        }

        [Fact]
        public void LineItemPopupFillsTheContractFields()
        {
            Browser b = Open("ServiceContract").Set("ebContract", "SC-2026").Press("...", "ebReference");
            Assert.Equal(new[] { "9021", "9022" }, b.Rows("grid"));
            b = b.Tick("grid", 9022).Press("Select");
            Assert.Equal(new[] { "C-ACME", "02", "CLEAN", "H1", "Jet cleaning per hour" }, new[] { "ebContractor", "ebSection", "ebSubsection", "ebReference", "ebDescription" }.Select(b.Value));
        }

        [Fact]
        public void ContractedServiceNeedsAContractorALineItemWithRatesAndUsageInTheApprovedRanges()
        {
            // Each case breaks one rule: an unknown contractor, a reference without rates, usage
            // beyond the quantity range, and usage 18, whose quantity passes but whose cost falls
            // outside the cost range.
            Assert.Contains("The contractor does not exist.", Service("M100", "10", "C-NONE").Press("Add").Text);
            Assert.Contains("No rates were found for this contract, line item and contractor.", Service("M999", "10").Press("Add").Text);
            Assert.Contains("The usage is outside the approved quantity range.", Service("M100", "30").Press("Add").Text);
            Assert.Contains("The cost is outside the approved cost range.", Service("M100", "18").Press("Add").Text);
            // No refused add may store a row.
            Assert.Empty(Costs());
        }

        [Fact]
        public void EditingAContractCostChecksItsRateAndIsRefusedOnTheProfessionalPage()
        {
            // The line item has a fixed rate, so changing it to 99 is refused.
            Browser b = Service("M100", "10").Press("Add").Press("Edit", "gridProfessionalUsage").Set("gcRate", "99").Press("Update");
            Assert.Contains("The rate of a fixed-rate contract line item cannot be changed.", b.Text);
            // Leaving the rate at 25 lets usage 12 through, giving 300.
            b = b.Set("gcRate", "25").Set("gcUsage", "12").Press("Update");
            Assert.Equal(new object[] { 12.0, 300m }, new[] { "Usage", "TotalCost" }.Select(p => Read(Costs().Single(), p)));
            // Editing the charge start keeps its time part, unlike adding.
            b = b.Press("Edit", "gridProfessionalUsage").Set("gcChargeFrom", "2026-12-31 10:00").Press("Update");
            Assert.Equal(new DateTime(2026, 12, 31, 10, 0, 0), Read(Costs().Single(), "ChargeDateTime"));
            // The same row opened from the professional page is refused and offers no Update
            // button.
            b = b.Choose("DropDownBoxCostType", "Professional").Press("Edit", "gridProfessionalUsage");
            Assert.Contains("A cost under a contract cannot be edited here.", b.Text);
            Assert.DoesNotContain("value=\"Update\"", b.Html);
        }

        [Fact]
        public void UsageGroupAddsTheSelectedResources()
        {
            Browser b = Open("UsageGroup");
            // Each row is a type letter followed by the resource code, such as E plus E100 or V
            // plus VEH-10.
            Assert.Equal(new[] { "EE100", "EE101", "VVEH-10" }, b.Rows("gridUsageGroups"));
            Assert.Equal(new[] { "EE101", "VVEH-11", "FFEQ-20", "PPEQ-30" }, b.Choose("ddbUsageGroup", "9102").Rows("gridUsageGroups"));
            object[] before = Costs("Labor");
            // Only the ticked employee and vehicle become costs; usage 2 becomes the labour row's
            // hours.
            b = b.Choose("ddbUsageGroup", "9101").Tick("gridUsageGroups", "EE100", "VVEH-10").Set("ebUsage", "2").Press("Add");
            object labour = Costs("Labor").Except(before).Single(), vehicle = Costs("Vehicle").Single();
            Assert.Equal(2.0, Browser.Site.Read("Welririx.AssetManagement.GroupInspectionLaborCost", labour, "HoursWorked"));
            Assert.Equal(4001, Browser.Site.Read("Welririx.AssetManagement.GroupInspectionVehicleCost", vehicle, "Vehicle.AssetKey"));
            // The combined grid prefixes labour with L and vehicles with V, as it uses P for plant
            // equipment below.
            Assert.Contains("L" + labour, b.Rows("gridResourceUsage"));
            Assert.Contains("V" + vehicle, b.Rows("gridResourceUsage"));
        }

        [Fact]
        public void AddAllAddsEveryResourceOfTheGroup()
        {
            Browser b = Open("UsageGroup").Choose("ddbUsageGroup", "9102").Set("ebUsage", "1").Press("Add all");
            // The count covers every labour cost of the group, not only the rows this press adds.
            Assert.Equal(3, Costs("Labor").Length);
            // The vehicle, fleet and plant rows of group 9102 each become one cost pointing at
            // that unit's asset key.
            Assert.Equal(4002, Browser.Site.Read("Welririx.AssetManagement.GroupInspectionVehicleCost", Costs("Vehicle").Single(), "Vehicle.AssetKey"));
            Assert.Equal(4011, Browser.Site.Read("Welririx.AssetManagement.GroupInspectionFleetEquipmentCost", Costs("FleetEquipment").Single(), "EquipmentUnit.AssetKey"));
            Assert.Equal(4021, Browser.Site.Read("Welririx.AssetManagement.GroupInspectionPlantEquipmentCost", Costs("PlantEquipment").Single(), "EquipmentUnit.AssetKey"));
            Assert.Contains("P" + Costs("PlantEquipment").Single(), b.Rows("gridResourceUsage"));
        }

        [Fact]
        public void UsageGroupNeedsASelectionAndTakesTheJobClassPickedInTheRow()
        {
            // Add without any ticked row is refused with a prompt.
            Browser b = Open("UsageGroup").Set("ebUsage", "3").Press("Add");
            Assert.Contains("Select the resources to add.", b.Text);
            // The "!edit|EE101" target opens only that group row, where a job class can be
            // attached before adding.
            b = b.Press("Edit", "!edit|EE101").Press("...", "gcJobClass");
            Assert.Equal(new[] { "INSP", "TECH" }, b.Rows("grid"));
            b = b.Tick("grid", "INSP").Press("Select").Press("Update").Tick("gridUsageGroups", "EE101").Press("Add");
            // Max picks the newest labour row, assuming keys grow with each add.
            object added = Costs("Labor").Max();
            Assert.Equal("E101", Browser.Site.Read("Welririx.AssetManagement.GroupInspectionLaborCost", added, "Employee.EmployeeID"));
            Assert.Equal("INSP", Browser.Site.Read("Welririx.AssetManagement.GroupInspectionLaborCost", added, "JobClassification.Code"));
            Assert.Contains("L" + added, b.Rows("gridResourceUsage"));
        }
    }
}
