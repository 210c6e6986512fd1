/*
 * Checks the example input form: its declared cells render, and picking a list item raises the
 * cell and row events once while the table keeps its row count.
 */
using System.Text.RegularExpressions;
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
            int rows = Regex.Matches(page.Html, "<tr>").Count;

            string list = page.Name("ddlPick");
            page = site.PostBack(list, "", (list, "Pears"));
            // The bound item's row comes first, then the two declared rows.
            Assert.Equal("CellCommand raised on row 2, cell 0. RowChanged raised to row 2.", page.Text("lblEvents"));
            // The row count must match the count taken before the pick, so the postback rebuilds
            // the table instead of adding rows.
            Assert.Equal(rows, Regex.Matches(page.Html, "<tr>").Count);
            Assert.Equal("Pears", page.Selected("ddlPick"));
        }
    }
}
