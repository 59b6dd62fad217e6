/*
 * Drives the group-inspection cost window through Browser for group 1002 and checks each add,
 * edit, delete or refusal against the stored cost rows read back via Browser.Site. Open presses
 * "Add costs" from the start page, and Charge and Labour fill the shared form fields before
 * pressing Add. Costs and Read look rows up by splicing the cost type into the entity name. Tests
 * that add rows compare key sets from before and after, so rows the group already holds do not
 * disturb the expected counts.
 */
using System;
using System.Linq;
using Xunit;

namespace Welririx.AssetManagement.Tests
{
    /// <summary>Recording resource costs of a group inspection (GroupInspCostsAddApplet): labour, job classes, extra items, tools.</summary>
    public class GroupInspCostsTests
    {
        /// <summary>
        /// Access defaults to "*"; callers pass a narrower string to check what the window hides or
        /// disables.
        /// </summary>
        private static Browser Open(string access = "*")
        {
            return Browser.Start(access).Set("ebKey", "1002").Press("Add costs");
        }

        /// <summary>
        /// Builds the entity name from the type, so "Labor" reads labour rows; the result holds the
        /// keys of every such cost of group 1002.
        /// </summary>
        private static object[] Costs(string type)
        {
            return Browser.Site.Keys("Welririx.AssetManagement.GroupInspection" + type + "Cost", "GroupInspection", 1002);
        }

        private static object Read(string type, object key, string property)
        {
            return Browser.Site.Read("Welririx.AssetManagement.GroupInspection" + type + "Cost", key, property);
        }

        /// <summary>
        /// A plain substring match on the rendered markup, so it only holds while the Add button
        /// renders its attributes in exactly this order.
        /// </summary>
        private static bool AddDisabled(Browser b)
        {
            return b.Html.Contains("RuleAddResource|\" value=\"Add\" disabled");
        }

        /// <summary>
        /// An empty end leaves the charge on the start day alone, which the tests use for one-row
        /// adds.
        /// </summary>
        private static Browser Charge(Browser b, string from, string to = "")
        {
            return b.Set("editboxChargeFrom", from).Set("editboxChargeTo", to);
        }

        /// <summary>
        /// The rate is not set here; callers that check a total set ebRate on the browser first.
        /// </summary>
        private static Browser Labour(Browser b, string employee, string from, string to = "")
        {
            return Charge(b.Set("editboxEmployee", employee).Set("editboxPayType", "REG").Set("editboxHoursWorked", "8"), from, to).Press("Add");
        }

        [Fact]
        public void WindowOffersTheCostTypesTheUserMayUse()
        {
            Browser b = Open("*;!43198");
            // With the one right withheld, the plain labour option disappears while job-class
            // labour and the Add button stay.
            Assert.DoesNotContain("value=\"Labor\"", b.Html);
            Assert.Contains("Labor by job class", b.Text);
            Assert.False(AddDisabled(b));
            // The combined usage grid keys each labour row by "L" plus its cost key.
            Assert.Equal(Costs("Labor").Select(k => "L" + k), b.Rows("gridResourceUsage"));
            Assert.Contains("editboxTool", b.Choose("DropDownBoxCostType", "Tool").Html);
            // With an empty access string the Add button renders disabled.
            Assert.True(AddDisabled(Browser.Start("").Set("ebKey", "1002").Press("Add costs")));
        }

        [Fact]
        public void LabourOfAnEmployeeGivesARowADay()
        {
            Browser b = Open();
            object[] before = Costs("Labor");
            // 8 hours at a rate of 45.50 give the expected total of 364.
            b = Labour(b.Set("ebRate", "45.50"), "E100", "2026-11-10");
            // Except against the earlier keys isolates the one new row even when the group already
            // has labour costs.
            object added = Costs("Labor").Except(before).Single();
            Assert.Equal(Costs("Labor").Select(k => k.ToString()), b.Rows("gridLaborUsage"));
            Assert.Equal(8.0, Read("Labor", added, "HoursWorked"));
            Assert.Equal(364m, Read("Labor", added, "TotalCost"));
            Assert.Equal("REG", Read("Labor", added, "PayType.Code"));
            // A three-day range adds one row per day, so with the earlier single row the count
            // grows by four in all.
            Labour(b, "E100", "2026-11-11", "2026-11-13");
            Assert.Equal(before.Length + 4, Costs("Labor").Length);
            // Max assumes the newest row has the largest key; its date is the last day of the
            // range.
            Assert.Equal(new DateTime(2026, 11, 13), ((DateTime)Read("Labor", Costs("Labor").Max(), "ChargeDateTime")).Date);
            // Work-from and work-to times bound the charge within the day, so the stored end
            // carries the 04:00 time.
            Labour(b.Set("editboxWorkFrom", "00:00").Set("editboxWorkTo", "04:00"), "E100", "2026-11-20");
            Assert.Equal(new DateTime(2026, 11, 20, 4, 0, 0), Read("Labor", Costs("Labor").Max(), "ChargeDateTimeEnd"));
        }

        [Fact]
        public void LabourNeedsAValidEmployeeOrJobClassAndAChargeInOrder()
        {
            Browser b = Open();
            object[] before = Costs("Labor");
            b = Labour(b, "", "2026-11-10");
            Assert.Contains("Enter an employee or a job class.", b.Text);
            Assert.Contains("Employee E999 does not exist.", Labour(b, "E999", "2026-11-10").Text);
            Assert.Contains("Employee E102 expires before the end of the charge.", Labour(b, "E102", "2026-11-10").Text);
            Assert.Contains("The charge end date is before the charge start date.", Labour(b, "E100", "2026-11-10", "2026-11-09").Text);
            // None of the refused adds may leave a row behind.
            Assert.Equal(before, Costs("Labor"));
        }

        [Fact]
        public void LabourOfAJobClass()
        {
            Browser b = Open().Choose("DropDownBoxCostType", "LaborJobClass").Press("...", "editboxJobClassification");
            object[] before = Costs("Labor");
            Assert.Equal(new[] { "INSP", "TECH" }, b.Rows("grid"));
            // Job class TECH at 6 overtime hours and a rate of 52 gives 312.
            b = Charge(b.Tick("grid", "TECH").Press("Select").Set("editboxPayType", "OT").Set("editboxHoursWorked", "6").Set("ebRate", "52"), "2026-11-10").Press("Add");
            object added = Costs("Labor").Except(before).Single();
            Assert.Contains(added.ToString(), b.Rows("gridJobClassUsage"));
            Assert.Equal("TECH", Read("Labor", added, "JobClassification.Code"));
            Assert.Equal(312m, Read("Labor", added, "TotalCost"));
            // A job-class row has no employee, read back as an empty id.
            Assert.Equal("", Read("Labor", added, "Employee.EmployeeID"));
            Assert.Equal("", b.Value("editboxJobClassification"));
        }

        [Fact]
        public void ExtraItemCostsItsRateTimesTheQuantity()
        {
            Browser b = Open().Choose("DropDownBoxCostType", "ExtraItem");
            b = Charge(b.Set("editBoxExtraItem", "PAINT").Set("editBoxQuantityUsed", "4"), "2026-11-10").Press("Add");
            // Single expects the group to hold no extra-item costs before this add; 29 for 4 units
            // implies a unit rate of 7.25 for PAINT.
            object added = Costs("ExtraItem").Single();
            Assert.Equal(new[] { added.ToString() }, b.Rows("gridExtraItemUsage"));
            Assert.Equal(29m, Read("ExtraItem", added, "TotalCost"));
        }

        [Fact]
        public void ToolCostsItsRateTimesTheQuantity()
        {
            Browser b = Open().Choose("DropDownBoxCostType", "Tool");
            object[] before = Costs("Tool");
            b = Charge(b.Set("editboxTool", "CAM").Set("editBoxQuantityUsed", "3"), "2026-11-10").Press("Add");
            Assert.Equal(Costs("Tool").Select(k => k.ToString()), b.Rows("gridToolUsage"));
            // 37.5 for 3 units of CAM means a unit rate of 12.5.
            Assert.Equal(37.5m, Read("Tool", Costs("Tool").Except(before).Single(), "TotalCost"));
        }

        [Fact]
        public void EmployeeAndJobClassPopupsFillTheLabourFields()
        {
            Browser b = Open().Press("...", "editboxEmployee");
            Assert.Equal(new[] { "E100", "E101", "E102" }, b.Rows("grid"));
            // With E100 chosen, the job-class popup narrows to INSP.
            b = b.Tick("grid", "E100").Press("Select").Press("...", "editboxJobClassification");
            Assert.Equal(new[] { "INSP" }, b.Rows("grid"));
            b = b.Tick("grid", "INSP").Press("Select");
            Assert.Equal("E100", b.Value("editboxEmployee"));
            Assert.Equal("INSP", b.Value("editboxJobClassification"));
            b = b.Set("editboxEmployee", "").Press("...", "editboxEmployee");
            // Once INSP is set and the employee cleared, the employee popup narrows to E100 and
            // E101, so each popup filters by the other field.
            Assert.Equal(new[] { "E100", "E101" }, b.Rows("grid"));
            Assert.Equal("E101", b.Tick("grid", "E101").Press("Select").Value("editboxEmployee"));
            b = b.Set("editboxEmployee", "").Set("editboxJobClassification", "").Press("...", "editboxJobClassification");
            // With both fields empty, the job-class popup lists every class again.
            Assert.Equal(new[] { "INSP", "TECH" }, b.Rows("grid"));
        }

        [Fact]
        public void BudgetNumberPopupFillsTheFieldAndTheCost()
        {
            Browser b = Open().Press("...", "uccSourceBudgetNum");
            Assert.Equal(new[] { "8001", "8002" }, b.Rows("grid"));
            // The popup is ticked by key 8002, but the field shows the budget number B-200 while
            // the stored cost keeps the key.
            b = b.Tick("grid", 8002).Press("Select");
            Assert.Equal("B-200", b.Value("uccSourceBudgetNum_ebBudgetNumber"));
            Labour(b, "E100", "2026-11-10");
            Assert.Equal(8002, Read("Labor", Costs("Labor").Max(), "SourceBudgetKey.BudgetNumberKey"));
        }

        [Fact]
        public void EditingALabourRowChecksEmployeePayTypeAndHours()
        {
            // Row 7001 belongs to group 1002; cutting its hours to 6 gives 273, the same 45.50
            // rate as above.
            Browser b = Open().Press("Edit", "gridLaborUsage").Set("gcHoursWorked", "6").Press("Update");
            Assert.Equal(6.0, Read("Labor", 7001, "HoursWorked"));
            Assert.Equal(273m, Read("Labor", 7001, "TotalCost"));
            b = b.Press("Edit", "gridLaborUsage").Set("gcEmployee", "").Set("gcJobClass", "").Press("Update");
            Assert.Contains("Enter an employee or a job class.", b.Text);
            b = b.Set("gcEmployee", "E101").Set("gcPayType", "").Press("Update");
            Assert.Contains("A value is required.", b.Text);
            // 30 hours cannot fit in the span the row charges, so the update is refused.
            Assert.Contains("The hours worked do not fit in the days charged.", b.Set("gcPayType", "REG").Set("gcHoursWorked", "30").Press("Update").Text);
            // None of the refused edits changes the stored employee.
            Assert.Equal("E100", Read("Labor", 7001, "Employee.EmployeeID"));
        }

        [Fact]
        public void DeleteInTheCurrentUsageGridRemovesTheCost()
        {
            // The "!delete|L7001" target picks the delete button of that one row rather than a
            // grid.
            Browser b = Open().Press("Delete", "!delete|L7001");
            Assert.DoesNotContain("L7001", b.Rows("gridResourceUsage"));
            // Read yields null once the row is gone from the store.
            Assert.Null(Read("Labor", 7001, "HoursWorked"));
        }

        [Fact]
        public void ClearEmptiesTheFormDatedTodayAndCloseGoesBack()
        {
            Browser b = Open().Press("...", "uccSourceBudgetNum").Tick("grid", 8001).Press("Select");
            b = Charge(b.Set("editboxEmployee", "E100").Set("editboxHoursWorked", "5"), "2026-11-10").Press("Clear");
            Assert.Equal("", b.Value("editboxEmployee"));
            Assert.Equal("0", b.Value("editboxHoursWorked"));
            Assert.Equal("", b.Value("uccSourceBudgetNum_ebBudgetNumber"));
            // Clear resets the charge start to today instead of leaving it empty.
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), b.Value("editboxChargeFrom"));
            Assert.Contains("Add costs", b.Press("Close").Html);
        }
    }
}
