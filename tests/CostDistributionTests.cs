/*
 * These tests check how a group inspection's costs are split over the inspections ticked in the
 * viewer. They open the viewer on a group, tick rows, press a distribute command and read the page
 * text. After Save they read the stored InspectionCost records back through Browser.Site. Group
 * 1010's costs total 600. An even split gives 200 each, and the length and area splits follow each
 * inspection's measure. Group 1011 holds inspections whose assets use mixed units or have no
 * measure, so they test the disabled Save.
 */
using System.Linq;
using Xunit;

namespace Welririx.AssetManagement.Tests
{
    /// <summary>Distributing a group's costs over its inspections (GroupInspectionViewerApplet, GroupInspDistSummaryApplet).</summary>
    public class CostDistributionTests
    {
        /// <summary>
        /// InspectionCost table that Recorded queries for the saved shares.
        /// </summary>
        private const string InspectionCosts = "InspectionCost";

        private static Browser Open(int key)
        {
            // Typing the key into ebKey and pressing the open command loads that group into the
            // viewer.
            return Browser.Start().Set("ebKey", key.ToString()).Press("Open group inspection");
        }

        /// <summary>"inspection=cost" for each cost recorded for the group's inspections.</summary>
        private static string[] Recorded(int group)
        {
            // Filters cost records through their GroupInspection.GroupInspectionKey path, so only
            // this group's inspections are returned, as "number=total" strings.
            return Browser.Site.Keys(InspectionCosts, "GroupInspection.GroupInspectionKey", group)
                .Select(k => Browser.Site.Read(InspectionCosts, k, "InspectionNumber") + "=" + Browser.Site.Read(InspectionCosts, k, "TotalCost")).ToArray();
        }

        [Fact]
        public void ByLengthShowsTheSharesAndSavesThem()
        {
            Browser b = Open(1010).Tick("gInspection", 5300, 5301, 5302).Press("Distribute costs by length");
            Assert.Contains("Review the cost share of each inspection", b.Text);
            Assert.Equal(new[] { "5300", "5301", "5302" }, b.Rows("grdDistSummary"));
            // Each summary row shows asset, measure, unit and share: 600 split by lengths 100, 200
            // and 300 gives 100, 200 and 300.
            Assert.Contains("ST-400 100 ft 100 ", b.Text);
            Assert.Contains("ST-402 300 ft 300 ", b.Text);
            b.Press("Save");
            Assert.Contains("The costs were distributed.", b.Text);
            // Only Save writes the costs, and the stored totals match the shares shown in the
            // summary.
            Assert.Equal(new[] { "5300=100", "5301=200", "5302=300" }, Recorded(1010));
        }

        [Fact]
        public void ByAreaWeighsLengthTimesWidth()
        {
            Browser b = Open(1010).Tick("gInspection", 5300, 5302).Press("Distribute costs by area");
            // With only 5300 and 5302 ticked, the areas 2000 and 6000 split 600 as 600×2000/8000 =
            // 150 and 600×6000/8000 = 450.
            Assert.Contains("ST-400 2000 ft 150 ", b.Text);
            Assert.Contains("ST-402 6000 ft 450 ", b.Text);
        }

        [Fact]
        public void ByCountAsksAndSplitsEvenly()
        {
            Browser b = Open(1010).Tick("gInspection", 5300, 5301, 5302).Press("Distribute costs by count");
            // The count split asks for confirmation instead of showing a summary.
            Assert.Contains("Distribute the costs evenly over the selected inspections?", b.Text);
            b.Press("Yes");
            Assert.Contains("The costs were distributed.", b.Text);
            Assert.Equal(new[] { "5300=200", "5301=200", "5302=200" }, Recorded(1010));
        }

        [Fact]
        public void NoAnswerAndCancelWriteNothing()
        {
            // Answering No must write nothing.
            Browser b = Open(1010).Tick("gInspection", 5300, 5301).Press("Distribute costs by count").Press("No");
            Assert.DoesNotContain("The costs were distributed.", b.Text);
            // Cancelling the length summary returns to the viewer with all three inspections still
            // listed and no costs stored.
            b.Tick("gInspection", 5300, 5301).Press("Distribute costs by length").Press("Cancel");
            Assert.Equal(new[] { "5300", "5301", "5302" }, b.Rows("gInspection"));
            Assert.Empty(Recorded(1010));
        }

        [Fact]
        public void EveryDistributionNeedsASelection()
        {
            foreach (string command in new[] { "count", "length", "area" })
            {
                Browser b = Open(1010).Press("Distribute costs by " + command);
                Assert.Contains("Select at least one record.", b.Text);
                // With nothing ticked, no confirmation is offered.
                Assert.DoesNotContain("Yes", b.Html);
            }
        }

        [Fact]
        public void AssetsOfDifferentUnitsCannotBeSaved()
        {
            Browser b = Open(1011).Tick("gInspection", 5303, 5306).Press("Distribute costs by area");
            Assert.Contains("The costs cannot be distributed over these inspections. Their assets are not measured in the same unit.", b.Text);
            // The summary still appears, but its Save button is rendered disabled.
            Assert.Contains("value=\"Save\" disabled", b.Html);
        }

        [Fact]
        public void MissingMeasuresCannotBeSaved()
        {
            Browser b = Open(1011).Tick("gInspection", 5305).Press("Distribute costs by length");
            Assert.Contains("None of their assets has a length or area.", b.Text);
            Assert.Contains("value=\"Save\" disabled", b.Html);
            b = Open(1011).Tick("gInspection", 5304).Press("Distribute costs by area");
            // An asset with no area is still listed with zero measure and zero share.
            Assert.Contains("ST-404 0 0 Y", b.Text);
            Assert.Contains("None of their assets has a length or area.", b.Text);
        }
    }
}
