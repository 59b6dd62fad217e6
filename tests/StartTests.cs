using Xunit;

namespace Welririx.AssetManagement.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartPageListsTheMenu()
        {
            Browser b = Browser.Start();
            Assert.Contains("Search group inspections", b.Html);
            b.Press("Search group inspections");
            Assert.Contains("Group number", b.Text);
            Assert.Equal(Browser.Site.Keys("Welririx.AssetManagement.GroupInspection", null, null).Length, b.Rows("Grid1").Count);
        }
    }
}
