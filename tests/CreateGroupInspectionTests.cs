/*
 * These tests drive the group-inspection wizard through Browser and check what it persists through
 * Browser.Site. The helpers build on each other. Wizard starts a session with the given purchased
 * asset types. StepTwo completes step one for asset type 14 and moves to the assets page. AddNew
 * adds one new inspection per ticked asset, and NewGroup finds the saved group by its description.
 * Tests that check stored records read them only after pressing Save, and one test removes a
 * record between attaching and saving to force a failed save.
 */
using System.Linq;
using Xunit;

namespace Welririx.AssetManagement.Tests
{
    /// <summary>Creating a group inspection (CreateGroupInspectionApplet) and attaching inspections of no group (GroupInspInspectionLookupApplet).</summary>
    public class CreateGroupInspectionTests
    {
        /// <summary>
        /// Type names double as the table names that Browser.Site reads and filters.
        /// </summary>
        private const string Groups = "Welririx.AssetManagement.GroupInspection";
        private const string StreetInspections = "Welririx.AssetManagement.Street.StreetSegmentInspection";

        /// <summary>
        /// The int arguments are the purchased asset types, and only these show up in the wizard's
        /// asset-type list.
        /// </summary>
        private static Browser Wizard(params int[] purchased)
        {
            return Browser.Start("*", purchased).Press("Create a group inspection");
        }

        /// <summary>Step 2 of a street-segment group of crack surveys.</summary>
        private static Browser StepTwo()
        {
            // Asset type 14 appears as Street Segment in the list, and "Crack survey" must be a
            // known type for it or Next stops.
            return Wizard(14).Choose("ddbAssetType", "14").Set("ebDescription", "Winter crack survey").Set("ebInspType", "Crack survey").Press("Next");
        }

        private static Browser AddNew(Browser b, string employee, params object[] assets)
        {
            // Ticks the assets, then fills schedule, responsibility and employee. If validation
            // fails, Save leaves the browser on the add dialog.
            b.Press("Add new inspections").Press("Add assets").Tick("grid", assets).Press("Select");
            return b.Set("ebSchedDate", "2027-01-05").Set("ebResp", "ROADS").Set("ebAssigned", employee).Press("Save");
        }

        private static object NewGroup()
        {
            // Single throws unless exactly one group has this description, so each test may save
            // at most one such group.
            return Browser.Site.Keys(Groups, "Description", "Winter crack survey").Single();
        }

        [Fact]
        public void WizardListsOnlyPurchasedAssetTypes()
        {
            Browser b = Wizard(14);
            Assert.Contains("Street Segment</option>", b.Html);
            Assert.DoesNotContain("Sewer Main</option>", b.Html);
            // Without any purchased type the Street Segment option disappears.
            Assert.DoesNotContain("Street Segment</option>", Wizard().Html);
        }

        [Fact]
        public void AssetTypeChoiceClearsTheInspectionType()
        {
            Browser b = Wizard(14).Set("ebInspType", "Crack survey").Choose("ddbAssetType", "14");
            // Choosing the asset type clears an inspection type typed earlier, since types depend
            // on the asset type.
            Assert.Equal("", b.Value("ebInspType"));
        }

        [Fact]
        public void InspectionTypePopupFillsTheType()
        {
            Browser b = Wizard(14).Choose("ddbAssetType", "14").Press("...", "ebInspType");
            // The popup lists only the inspection types of asset type 14, and selecting one writes
            // its name into the box.
            Assert.Equal(new[] { "11", "12", "13" }, b.Rows("grid"));
            b.Tick("grid", 13).Press("Select");
            Assert.Equal("Annual safety review", b.Value("ebInspType"));
        }

        [Fact]
        public void UnknownInspectionTypeStopsNext()
        {
            Browser b = Wizard(14).Choose("ddbAssetType", "14").Set("ebInspType", "No such type").Press("Next");
            // The browser stays on the first page instead of moving to the assets page.
            Assert.StartsWith("/CreateGroupInspection.aspx", b.Url);
            Assert.Contains("Invalid inspection type.", b.Text);
        }

        [Fact]
        public void PreviousShowsTheChosenTypeAgain()
        {
            Browser b = StepTwo();
            Assert.StartsWith("/CreateGroupInspectionAssets.aspx", b.Url);
            b.Press("Previous");
            Assert.Equal("14", b.Value("ddbAssetType"));
            Assert.Equal("Crack survey", b.Value("ebInspType"));
            Assert.Equal("Winter crack survey", b.Value("ebDescription"));
        }

        [Fact]
        public void NewInspectionsAreListedOnePerAsset()
        {
            Browser b = AddNew(StepTwo(), "E100", 2001, 2002);
            // Unsaved inspections are listed under row numbers 1 and 2, while a saved one gets a
            // real key above 1000.
            Assert.Equal(new[] { "1", "2" }, b.Rows("gInspections"));
            Assert.Contains("1 ST-100 2027-01-05 ROADS E100 2 ST-101 2027-01-05 ROADS E100", b.Text);
        }

        [Fact]
        public void AddDialogChecksEmployeeAndAssets()
        {
            // Unknown employee E999 keeps the dialog open with an error.
            Browser b = AddNew(StepTwo(), "E999", 2001);
            Assert.StartsWith("/AddNewInspections.aspx", b.Url);
            Assert.Contains("The assigned employee or the responsibility is not valid.", b.Text);
            // Saving with no asset is refused, and cancelling both times leaves the group's list
            // empty.
            b.Press("Cancel").Press("Add new inspections").Press("Save");
            Assert.Contains("Select at least one asset.", b.Text);
            Assert.Empty(b.Press("Cancel").Rows("gInspections"));
        }

        [Fact]
        public void AssetSearchOffersTheGroupsTypeAndRemovedAssetsCloseUp()
        {
            Browser b = StepTwo().Press("Add new inspections").Press("Add assets");
            // The asset search lists exactly the stored assets of type 14, so asset 3001 of
            // another type is left out.
            Assert.Equal(Browser.Site.Keys("Welririx.AssetManagement.Asset", "AssetType.AssetType", 14).Select(k => k.ToString()), b.Rows("grid"));
            Assert.DoesNotContain("3001", b.Rows("grid"));
            // Deleting the second row keeps the remaining row keys 1001 and 1003, but their
            // displayed numbers close up to 1 and 2.
            b.Tick("grid", 2001, 2002, 2003).Press("Select").Press("Delete", "!delete|1002");
            Assert.Equal(new[] { "1001", "1003" }, b.Rows("gAssets"));
            Assert.Contains("1 ST-100 2 ST-200", b.Text);
        }

        [Fact]
        public void InspectionsOfNoGroupAreFoundAndAttached()
        {
            Browser b = StepTwo().Press("Add existing inspections");
            Assert.Equal("Crack survey", b.Value("ebInspType"));
            // The lookup is prefilled with the group's inspection type and finds only 5007.
            // Clearing the type and searching also finds 5006.
            Assert.Equal(new[] { "5007" }, b.Rows("gLookupInsp"));
            b.Set("ebInspType", "").Press("Search");
            Assert.Equal(new[] { "5006", "5007" }, b.Rows("gLookupInsp"));
            // Selecting with nothing ticked keeps the lookup page open.
            b.Press("Select");
            Assert.Contains("Inspections not in a group", b.Text);
            b.Tick("gLookupInsp", 5006, 5007).Press("Select");
            Assert.Equal(new[] { "5006", "5007" }, b.Rows("gInspections"));
        }

        [Fact]
        public void SavedGroupHoldsNewAndAttachedInspectionsAndOpensInTheViewer()
        {
            Browser b = AddNew(StepTwo(), "E100", 2001, 2002);
            // One attached inspection replaces the deleted new row 2, leaving new row 1 and
            // inspection 5007.
            b.Press("Add existing inspections").Tick("gLookupInsp", 5007).Press("Select").Press("Delete", "!delete|2");
            Assert.Equal(new[] { "1", "5007" }, b.Rows("gInspections"));
            b.Press("Save");
            Assert.StartsWith("/CreateGroupInspectionSaved.aspx", b.Url);
            object key = NewGroup();
            Assert.Contains("saved with number " + key, b.Text);
            Assert.Equal(14, Browser.Site.Read(Groups, key, "AssetType.AssetType"));
            // The group stores the key of the "Crack survey" type, 12, rather than its name.
            Assert.Equal(12, Browser.Site.Read(Groups, key, "InspectionType"));
            object[] inspections = Browser.Site.Keys(StreetInspections, "GroupInspection.GroupInspectionKey", key);
            Assert.Equal(2, inspections.Length);
            Assert.Contains(5007, inspections);
            // The inspection that is not 5007 is the newly created one, linked to asset 2001 and
            // employee E100.
            int added = (int)inspections.Single(k => (int)k != 5007);
            Assert.True(added > 1000);
            Assert.Equal(2001, Browser.Site.Read(StreetInspections, added, "Asset.AssetKey"));
            Assert.Equal("E100", Browser.Site.Read(StreetInspections, added, "AssignedTo.EmployeeID"));
            Assert.Equal(key.ToString(), b.Press("Open in viewer").Value("ebGroupKey"));
        }

        [Fact]
        public void FailedSaveRollsTheWholeGroupBack()
        {
            Browser b = AddNew(StepTwo(), "E100", 2001);
            b.Press("Add existing inspections").Tick("gLookupInsp", 5007).Press("Select");
            // Removing 5007 from the store after it was attached makes the save fail partway.
            Browser.Site.Remove(StreetInspections, 5007);
            b.Press("Save");
            Assert.StartsWith("/CreateGroupInspectionAssets.aspx", b.Url);
            // The browser stays on step two with the error shown.
            Assert.Contains("The record to update was not found", b.Text);
            Assert.Empty(Browser.Site.Keys(Groups, "Description", "Winter crack survey"));
            // Neither the group nor the new inspection scheduled that day may remain, so the save
            // is all-or-nothing.
            Assert.Empty(Browser.Site.Keys(StreetInspections, "ScheduledDateTime", "2027-01-05"));
        }

        [Fact]
        public void GroupFromChosenAssetsGetsOneInspectionPerAsset()
        {
            // With no purchased types the from-assets grid is empty. With type 14 it lists eleven
            // assets.
            Assert.Empty(Browser.Start("*").Press("Create a group inspection from assets").Rows("grid"));
            Browser b = Browser.Start("*", 14).Press("Create a group inspection from assets");
            Assert.Equal(new[] { "2001", "2002", "2003", "2004", "2005", "2300", "2301", "2302", "2303", "2304", "2305" }, b.Rows("grid"));
            b.Tick("grid", 2001, 2002).Press("Select");
            Assert.StartsWith("/CreateGroupInspectionFromAssets.aspx", b.Url);
            Assert.Equal("14", b.Value("ddbAssetType"));
            Assert.Contains("1 ST-100 2 ST-101", b.Text);
            b.Set("ebDescription", "Winter crack survey").Set("ebInspType", "Crack survey").Set("ebSchedDate", "2027-01-05").Press("Save");
            Assert.StartsWith("/CreateGroupInspectionSaved.aspx", b.Url);
            object key = NewGroup();
            Assert.Equal(14, Browser.Site.Read(Groups, key, "AssetType.AssetType"));
            object[] inspections = Browser.Site.Keys(StreetInspections, "GroupInspection.GroupInspectionKey", key);
            // The saved group gets one inspection for each chosen asset, in the order the assets
            // were chosen.
            Assert.Equal(new object[] { 2001, 2002 }, inspections.Select(k => Browser.Site.Read(StreetInspections, k, "Asset.AssetKey")).ToArray());
        }

        [Fact]
        public void FromAssetsNeedsOneAssetTypeAndAKnownInspectionType()
        {
            // Mixing asset 2001 with 3001, which is of another type, is rejected.
            Browser b = Browser.Start("*", 14, 6).Press("Create a group inspection from assets").Tick("grid", 2001, 3001).Press("Select");
            Assert.Contains("The selected assets are not all of the same asset type.", b.Text);
            // "Crack survey" is not a type of 3001's asset type, so Save stays on the page with an
            // error.
            b.Press("Create a group inspection from assets").Tick("grid", 3001).Press("Select").Set("ebInspType", "Crack survey").Press("Save");
            Assert.StartsWith("/CreateGroupInspectionFromAssets.aspx", b.Url);
            Assert.Contains("Invalid inspection type.", b.Text);
        }
    }
}
