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
            Assert.Equal(5, b.Rows("Grid1").Count);
        }
    }
}
