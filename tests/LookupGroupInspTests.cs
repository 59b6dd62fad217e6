/*
 * Drives the group-inspection search page through Browser and checks what it shows and what it
 * leaves in the store. Every test calls Search, which goes through Browser.Start and so resets the
 * store, purchases and access before the page opens. Expected grid rows come either from fixed
 * keys or from GroupKeys, which reads the store directly, so the page is checked against the data
 * rather than against itself. The delete tests then read the records back through Browser.Site to
 * see what each confirmation button changed.
 */
using System.Linq;
using Xunit;

namespace Welririx.AssetManagement.Tests
{
    /// <summary>Searching and deleting group inspections (LookupGroupInspApplet) and the group-number popup.</summary>
    public class LookupGroupInspTests
    {
        private const string Groups = "Welririx.AssetManagement.GroupInspection";
        private const string StreetInspections = "Welririx.AssetManagement.Street.StreetSegmentInspection";

        /// <summary>
        /// Reads keys straight from the store, filtered only when a property is given, and turns
        /// them into strings so they compare with Rows, which yields check-box values as strings.
        /// </summary>
        private static string[] GroupKeys(string property = null, object value = null)
        {
            return Browser.Site.Keys(Groups, property, value).Select(k => k.ToString()).ToArray();
        }

        /// <summary>
        /// Opens the page with full access and only the given asset-type keys purchased; with no
        /// arguments nothing is purchased.
        /// </summary>
        private static Browser Search(params int[] purchased)
        {
            return Browser.Start("*", purchased).Press("Search group inspections");
        }

        [Fact]
        public void SearchWithoutCriteriaListsAllGroups()
        {
            Browser b = Search().Press("Search");
            // Assert.Equal compares the sequences in order, so the grid must list the groups in
            // the order the store collection loads them.
            Assert.Equal(GroupKeys(), b.Rows("Grid1"));
            Assert.Contains("Elm Street pavement survey", b.Text);
        }

        [Fact]
        public void PurchasedAssetTypeLimitsTheSearch()
        {
            Browser b = Search(14, 6);
            Assert.Contains("Street Segment", b.Html);
            // Choose posts back at once, and a separate Search press then runs the query with the
            // chosen type.
            b.Choose("ddbAssetType", "6").Press("Search");
            Assert.Equal(GroupKeys("AssetType.AssetType", 6), b.Rows("Grid1"));
            Assert.Contains("1003", b.Rows("Grid1"));
        }

        [Fact]
        public void AssetTypeChoiceEnablesTheInspectionTypeFilter()
        {
            Browser b = Search(14);
            Assert.Contains("disabled", b.Tag("ebInspType"));
            b.Choose("ddbAssetType", "14");
            Assert.DoesNotContain("disabled", b.Tag("ebInspType"));
            // Clearing the asset type after typing a filter must both disable the box and empty
            // it, as the next two asserts check after that postback.
            b.Set("ebInspType", "crack").Choose("ddbAssetType", "");
            Assert.Contains("disabled", b.Tag("ebInspType"));
            Assert.Equal("", b.Value("ebInspType"));
        }

        [Fact]
        public void PartOfAnInspectionTypeNameLimitsTheSearch()
        {
            Browser b = Search(14).Choose("ddbAssetType", "14").Set("ebInspType", "crack").Press("Search");
            Assert.Equal(new[] { "1002" }, b.Rows("Grid1"));
            b.Set("ebInspType", "no such type").Press("Search");
            Assert.Empty(b.Rows("Grid1"));
        }

        [Fact]
        public void InspectionTypePopupFillsTheFilter()
        {
            // The page has more than one "..." button, so the second argument picks the one whose
            // name contains the filter's ID.
            Browser b = Search(14).Choose("ddbAssetType", "14").Press("...", "ebInspType");
            Assert.Equal(new[] { "11", "12", "13" }, b.Rows("grid"));
            // The popup grid is named "grid", not "Grid1", so Tick and Rows use that name here.
            b.Tick("grid", 13).Press("Select");
            Assert.Equal("Annual safety review", b.Value("ebInspType"));
            Assert.Equal(new[] { "1005" }, b.Press("Search").Rows("Grid1"));
        }

        [Fact]
        public void GroupNumberPopupPutsTheChosenKeyIntoTheField()
        {
            Browser b = Search().Press("...", "ebGroupKey");
            Assert.Equal(GroupKeys(), b.Rows("Grid1"));
            b.Tick("Grid1", 1003).Press("Select");
            Assert.Equal("1003", b.Value("ebGroupKey"));
            Assert.Equal(new[] { "1003" }, b.Press("Search").Rows("Grid1"));
        }

        [Fact]
        public void GroupNumberPopupStartsFromTheTypedNumber()
        {
            Browser b = Search().Set("ebGroupKey", "1004").Press("...", "ebGroupKey");
            // The popup's own search box opens holding the typed number and its grid is already
            // limited to it.
            Assert.Equal("1004", b.Value("EditBox1"));
            Assert.Equal(new[] { "1004" }, b.Rows("Grid1"));
            // Cancelling the popup leaves the typed number untouched in the search field.
            b.Press("Cancel");
            Assert.Equal("1004", b.Value("ebGroupKey"));
        }

        [Fact]
        public void DeleteWithNothingSelectedAsksForARecord()
        {
            Browser b = Search().Press("Delete");
            Assert.Contains("Select at least one record.", b.Text);
        }

        [Fact]
        public void DetachOnlyDeletesTheGroupsAndFreesTheirInspections()
        {
            // Tick replaces any ticked rows with exactly these two before Delete asks for
            // confirmation.
            Browser b = Search().Tick("Grid1", 1001, 1002).Press("Delete");
            Assert.Contains("Delete 2 group inspection(s)?", b.Text);
            Assert.Contains("resource usage", b.Text);
            b.Press("Detach only");
            Assert.Equal(GroupKeys(), b.Rows("Grid1"));
            Assert.DoesNotContain("1002", b.Rows("Grid1"));
            // Read yields null when the key no longer loads, so a null description means group
            // 1001 is gone.
            Assert.Null(Browser.Site.Read(Groups, 1001, "Description"));
            Assert.Equal(1, Browser.Site.Read(StreetInspections, 5003, "GroupInspection.GroupInspectionKey"));
            Assert.Equal("Open", Browser.Site.Read(StreetInspections, 5001, "Status"));
        }

        [Fact]
        public void DetachAndCloseAlsoClosesTheInspections()
        {
            Browser b = Search().Tick("Grid1", 1001).Press("Delete");
            // With only 1001 ticked the resource-usage warning is absent, unlike the two-row case
            // above.
            Assert.DoesNotContain("resource usage", b.Text);
            b.Press("Detach and close");
            Assert.Equal(1, Browser.Site.Read(StreetInspections, 5001, "GroupInspection.GroupInspectionKey"));
            Assert.Equal("Closed", Browser.Site.Read(StreetInspections, 5002, "Status"));
            Assert.Equal("Open", Browser.Site.Read(StreetInspections, 5003, "Status"));
        }

        [Fact]
        public void CancelDeletesNothing()
        {
            // Cancel is pressed on the confirmation page that Delete returns.
            Browser b = Search().Tick("Grid1", 1003).Press("Delete").Press("Cancel");
            Assert.Equal(GroupKeys(), b.Rows("Grid1"));
            Assert.Equal("North mains CCTV", Browser.Site.Read(Groups, 1003, "Description"));
        }
    }
}
