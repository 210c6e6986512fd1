using Xunit;

namespace ValvoVo.Tests
{
    public class ExampleTests
    {
        [Fact]
        public void InputFormRendersDeclaredCellsAndRaisesItsEventsWhenAnItemIsPicked()
        {
            var site = new Site();
            var page = site.Get("example/Default.aspx");
            Assert.Contains("type=\"text\" value=\"Type here\"", page.Html);
            Assert.Contains("<span>A label</span>", page.Html);
            Assert.Contains("<a>A link</a>", page.Html);
            Assert.Contains("<option value=\"Pears\">Pears</option>", page.Html);
            Assert.Equal("", page.Text("lblEvents"));

            string list = page.Name("ddlPick");
            page = site.PostBack(list, "", (list, "Pears"));
            Assert.Equal("CellCommand raised. RowChanged raised.", page.Text("lblEvents"));
            Assert.Equal("Pears", page.Selected("ddlPick"));
        }
    }
}
