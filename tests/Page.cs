using System.Net;
using System.Text.RegularExpressions;

namespace ValvoVo.Tests
{
    public record Page(Uri Url, string Html, HttpResponseMessage Response)
    {
        public string Path => Url.AbsolutePath;

        public string Alert => Regex.Match(Html, "alert\\(\"([^\"]*)\"\\)").Groups[1].Value;

        /// <summary>The form name of the control whose name ends with "$" + id (the first such).</summary>
        public string Name(string id) => Regex.Match(Html, $"name=\"([^\"]*\\${Regex.Escape(id)})\"").Groups[1].Value;

        /// <summary>The postback target of a link whose control name ends with "$" + id (the first such).</summary>
        public string Link(string id) => Regex.Match(Html, $"__doPostBack\\(&#39;([^&]*\\${Regex.Escape(id)})&#39;").Groups[1].Value;

        /// <summary>Text of the element with that id, tags removed.</summary>
        public string Text(string id) =>
            WebUtility.HtmlDecode(Regex.Replace(Regex.Match(Html, $"id=\"(ctl00_)?(MainContent_)?{id}\"[^>]*>(.*?)</", RegexOptions.Singleline).Groups[3].Value, "<[^>]+>", ""));

        /// <summary>The cells of the table with that id, row by row, tags removed.</summary>
        public List<string[]> Rows(string id)
        {
            string table = Regex.Match(Html, $"id=\"ctl00_MainContent_{id}\".*?</table>", RegexOptions.Singleline).Value;
            return Regex.Matches(table, "<tr>(.*?)</tr>", RegexOptions.Singleline).Select(row =>
                Regex.Matches(row.Groups[1].Value, "<t[dh][^>]*>(.*?)</t[dh]>", RegexOptions.Singleline)
                    .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]+>", "")).Trim()).ToArray()).ToList();
        }

        /// <summary>The selected value of the list with that id.</summary>
        public string Selected(string id) =>
            Regex.Match(Regex.Match(Html, $"<select name=\"[^\"]*\\${id}\".*?</select>", RegexOptions.Singleline).Value,
                "selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;
    }
}
