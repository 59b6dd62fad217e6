/*
 * Exercises the window for one group inspection, reached by entering a group key on the start
 * page. Open does that with an optional access string, Members reads which street-segment
 * inspections the store assigns to a group, and Ticked scrapes checked boxes from the markup.
 * Tests check the grids against Members, so a change passes only when the page and the store
 * agree. Some tests also change the store between two presses to see how the window copes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.AssetManagement.Tests
{
    /// <summary>Viewing and managing one group inspection (GroupInspectionViewerApplet).</summary>
    public class GroupInspectionViewerTests
    {
        private const string Groups = "Welririx.AssetManagement.GroupInspection";
        private const string StreetInspections = "Welririx.AssetManagement.Street.StreetSegmentInspection";
        private const string ToolCosts = "Welririx.AssetManagement.GroupInspectionToolCost";

        /// <summary>
        /// The access string defaults to "*"; tests narrow it to check disabled or refused
        /// commands.
        /// </summary>
        private static Browser Open(int key, string access = "*")
        {
            return Browser.Start(access).Set("ebKey", key.ToString()).Press("Open group inspection");
        }

        private static string[] Members(int group)
        {
            // Keys come back as strings so they compare directly with grid row texts.
            return Browser.Site.Keys(StreetInspections, "GroupInspection.GroupInspectionKey", group).Select(k => k.ToString()).ToArray();
        }

        private static string[] Ticked(Browser b, string grid)
        {
            // Matches inputs named after the grid plus "$sel" whose value attribute is followed by
            // checked, returning the values in page order; it relies on value coming before
            // checked.
            return Regex.Matches(b.Html, grid + "\\$sel\" value=\"([^\"]*)\" checked").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void OpeningShowsTheGroupAndItsInspections()
        {
            Browser b = Open(1001);
            Assert.Equal("Elm Street pavement survey", b.Value("ebDescription"));
            Assert.Equal("1001", b.Value("ebGroupKey"));
            Assert.Equal("Street Segment", b.Value("ebAssetType"));
            Assert.Equal("Service", b.Value("ebInspSource"));
            Assert.Equal("Pavement condition", b.Value("ebInspType"));
            // The grid must list exactly the group's members in the store.
            Assert.Equal(Members(1001), b.Rows("gInspection"));
            Assert.Contains("ST-101", b.Text);
        }

        [Fact]
        public void InspectionNumberOpensTheInspection()
        {
            // Pressing a row's number opens that inspection; Close brings back the same group.
            Browser b = Open(1001).Press("5002");
            Assert.Contains("InspectionNumber: 5002", b.Text);
            Assert.Equal("1001", b.Press("Close").Value("ebGroupKey"));
        }

        [Fact]
        public void NextAndPreviousMoveThroughTheGroups()
        {
            // Next goes from 1001 to 1002, then to a group holding inspections 6001 and 6002.
            Browser b = Open(1001).Press("Next");
            Assert.Equal("1002", b.Value("ebGroupKey"));
            Assert.Equal("Crack survey", b.Value("ebInspType"));
            Assert.Equal(Members(1002), b.Rows("gInspection"));
            Assert.Equal(new[] { "6001", "6002" }, b.Press("Next").Rows("gInspection"));
            Assert.Equal("CCTV survey", b.Value("ebInspType"));
            // The results of these presses are discarded, so the test relies on Press updating b
            // itself.
            b.Press("Previous").Press("Previous");
            Assert.Equal("Elm Street pavement survey", b.Value("ebDescription"));
            Assert.Equal(Members(1001), b.Rows("gInspection"));
        }

        [Fact]
        public void CommentsTabShowsTheGroupsComments()
        {
            Browser b = Open(1001).Press("Comments");
            Assert.Equal("Spring survey of the Elm Street segments", b.Value("HTMLComments1"));
        }

        [Fact]
        public void SaveKeepsTheEditedDescription()
        {
            Browser b = Open(1001).Set("ebDescription", "Elm Street resurvey").Press("Save");
            Assert.Equal("Elm Street resurvey", Browser.Site.Read(Groups, 1001, "Description"));
            // Reopening from the start page confirms the saved text comes back from the store, not
            // from the form.
            b.Get("/Start.aspx").Set("ebKey", "1001").Press("Open group inspection");
            Assert.Equal("Elm Street resurvey", b.Value("ebDescription"));
        }

        [Fact]
        public void CloseReturnsToTheStartPage()
        {
            // The start page shows its key box again after Close.
            Assert.NotEmpty(Open(1001).Press("Close", "button2").Tag("ebKey"));
        }

        [Fact]
        public void AttachAddsAnInspectionWithoutGroup()
        {
            Browser b = Open(1001).Press("Add existing");
            // The lookup offers only 5006, an inspection that belongs to no group.
            Assert.Equal(new[] { "5006" }, b.Rows("gLookupInsp"));
            b.Tick("gLookupInsp", 5006).Press("Select");
            Assert.Equal(new[] { "5001", "5002", "5006" }, b.Rows("gInspection"));
            Assert.Equal(new[] { "5001", "5002", "5006" }, Members(1001));
            // A fresh window detaches 5002, then both 5002 and 5006 are ticked in the lookup.
            b = Open(1001).Tick("gInspection", 5002).Press("Detach").Press("Add existing").Tick("gLookupInsp", 5002, 5006);
            // 5002 is removed from the store before Select, so only rows that still exist count;
            // the group ends with 5001 and 5006.
            Browser.Site.Remove(StreetInspections, 5002);
            b.Press("Select");
            Assert.Equal(new[] { "5001", "5006" }, Members(1001));
        }

        [Fact]
        public void DetachTakesTheSelectedInspectionsOutOfTheGroup()
        {
            Browser b = Open(1002).Tick("gInspection", 5003, 5004).Press("Detach");
            Assert.Empty(b.Rows("gInspection"));
            // Each detached inspection reads back group key 1 in the store.
            Assert.Equal(1, Browser.Site.Read(StreetInspections, 5003, "GroupInspection.GroupInspectionKey"));
            Assert.Equal(1, Browser.Site.Read(StreetInspections, 5004, "GroupInspection.GroupInspectionKey"));
        }

        [Fact]
        public void DetachWithNothingSelectedAsksForInspections()
        {
            Browser b = Open(1001).Press("Detach");
            Assert.Contains("Select the inspections to detach.", b.Text);
            // Nothing changes when no row is ticked.
            Assert.Equal(Members(1001), b.Rows("gInspection"));
        }

        [Fact]
        public void AddNewCreatesInspectionsForTheChosenAssets()
        {
            // The scheduled date set before picking assets goes to every new inspection.
            Browser b = Open(1001).Press("Add new").Set("ebSchedDate", "2027-02-01").Press("Add assets");
            b.Tick("grid", 2003, 2004).Press("Select").Press("Save");
            // The keys that were not members before are the new inspections.
            string[] added = Members(1001).Except(new[] { "5001", "5002" }).ToArray();
            Assert.Equal(2, added.Length);
            Assert.Equal(Members(1001), b.Rows("gInspection"));
            Assert.Contains("ST-201", b.Text);
            // The new inspections point at assets 2003 and 2004 in that order.
            Assert.Equal(new object[] { 2003, 2004 }, added.Select(k => Browser.Site.Read(StreetInspections, int.Parse(k), "Asset.AssetKey")).ToArray());
            Assert.Contains("2027-02-01", b.Text);
        }

        [Fact]
        public void AssetListCanBeTrimmedAndCancelled()
        {
            Browser b = Open(1001).Press("Add new").Press("Add assets").Tick("grid", 2003, 2004).Press("Select");
            Assert.Equal(2, b.Rows("gAssets").Count);
            // Deleting from the asset list drops ST-200 and keeps ST-201 before anything is saved.
            b.Press("Delete", "gAssets");
            Assert.Contains("ST-201", b.Text);
            Assert.DoesNotContain("ST-200", b.Text);
            // Cancel discards the pending list, so neither the page nor the store gains members.
            b.Press("Cancel");
            Assert.Equal(new[] { "5001", "5002" }, b.Rows("gInspection"));
            Assert.Equal(new[] { "5001", "5002" }, Members(1001));
        }

        [Fact]
        public void SelectAllTicksEveryInspection()
        {
            // Select all must tick every member and nothing else.
            Assert.Equal(Members(1002), Ticked(Open(1002).Press("Select all"), "gInspection"));
        }

        [Fact]
        public void BulkUpdateSetsTheScheduledDateOfTheSelectedInspections()
        {
            Browser b = Open(1002).Press("Select all").Press("Bulk update");
            Assert.Equal(new[] { "5003", "5004" }, b.Rows("gInspections"));
            b.Set("ebSchedDate", "2027-03-15").Press("Update");
            // Both ticked inspections get the new date, which then appears twice in the page.
            Assert.Contains("2 inspection(s) updated.", b.Text);
            Assert.Equal(2, Regex.Matches(b.Html, "2027-03-15").Count);
            Assert.Equal(new DateTime(2027, 3, 15), Browser.Site.Read(StreetInspections, 5004, "ScheduledDateTime"));
        }

        [Fact]
        public void BulkUpdateNeedsUpdateAccessOnTheInspectionType()
        {
            // Withholding update rights on this inspection type's path disables the command.
            Browser b = Open(1001, "*;!AssetManagement/Street/StreetSegment/Inspections/Pavement condition/Update");
            Assert.Contains("value=\"Bulk update\" disabled", b.Html);
        }

        [Fact]
        public void CommandsFollowTheMeasuresOfTheAssetType()
        {
            // Group 1003 offers distribution by length only and group 1012 by area only, following
            // the measures of each group's asset type.
            Browser b = Open(1003);
            Assert.Contains("value=\"Distribute costs by length\"", b.Html);
            Assert.DoesNotContain("Distribute costs by area", b.Html);
            b = Open(1012);
            Assert.DoesNotContain("Distribute costs by length", b.Html);
            Assert.Contains("value=\"Distribute costs by area\"", b.Html);
        }

        [Fact]
        public void UsageTabListsTheGroupsCosts()
        {
            Browser b = Open(1002).Press("Usage");
            // Cost rows are keyed by a type letter, L for labour and T for tools, followed by the
            // cost key.
            Assert.Equal(new[] { "L7001", "L7100", "T7100" }, b.Rows("gResourceUsage"));
            Assert.Contains("E101", b.Text);
            Assert.Contains("SAW", b.Text);
        }

        [Fact]
        public void AddOpensTheCostWindowAndTheTabShowsItsCostsOnClose()
        {
            // Add opens the cost window for this group, and the labour add uses the same fields as
            // the cost tests.
            Browser b = Open(1002).Press("Usage").Press("Add");
            b.Set("editboxEmployee", "E100").Set("editboxPayType", "REG").Set("editboxHoursWorked", "8").Set("editboxChargeFrom", "2026-11-12").Press("Add");
            // Max assumes the newest labour row has the largest key.
            object added = Browser.Site.Keys("Welririx.AssetManagement.GroupInspectionLaborCost", "GroupInspection", 1002).Max();
            b.Press("Close");
            // Close returns to the same group with the usage grid refreshed.
            Assert.Equal("1002", b.Value("ebGroupKey"));
            Assert.Contains("L" + added, b.Rows("gResourceUsage"));
        }

        [Fact]
        public void DeleteRemovesTheSelectedCosts()
        {
            Browser b = Open(1002).Press("Usage").Tick("gResourceUsage", "T7100", "L7100").Press("Delete selected");
            Assert.Equal(new[] { "L7001" }, b.Rows("gResourceUsage"));
            // Read yields null for the deleted tool cost.
            Assert.Null(Browser.Site.Read(ToolCosts, 7100, "Comments"));
        }

        [Fact]
        public void CostsOfATypeWithoutAccessStay()
        {
            // With one right withheld, deleting the tool cost is refused and the type is named in
            // the message.
            Browser b = Open(1002, "*;!43214").Press("Usage").Tick("gResourceUsage", "T7100").Press("Delete selected");
            Assert.Contains("You may not delete usage of these types: Tool.", b.Text);
            Assert.Contains("T7100", b.Rows("gResourceUsage"));
            // The stored comment shows the row survived.
            Assert.Equal("Core saw", Browser.Site.Read(ToolCosts, 7100, "Comments"));
        }
    }
}
