using System.Net;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace ValvoVo.Tests;

/// <summary>
/// A browser session on the site that start.sh runs: cookies, redirects, and form posts that
/// carry the page's hidden fields (__VIEWSTATE, __EVENTVALIDATION, ...).
/// </summary>
public class Site
{
    public const string Root = "http://127.0.0.1:8080/";
    private readonly HttpClient client;

    public Site()
    {
        client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Root) };
    }

    public Page Current { get; private set; }

    public Page Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, path));

    /// <summary>Posts the current page's form back as a browser does: its fields with their values
    /// (hidden, text, checked, each list's selected item), then the given fields.</summary>
    public Page Post(params (string name, string value)[] fields)
    {
        var data = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Current.Html, "<input [^>]*>"))
        {
            string Attribute(string name) => WebUtility.HtmlDecode(Regex.Match(input.Value, $" {name}=\"([^\"]*)\"").Groups[1].Value);
            string type = Attribute("type");
            if (type is "hidden" or "text" || (type is "radio" or "checkbox" && input.Value.Contains("checked=")))
                data[Attribute("name")] = Attribute("value");
        }
        foreach (Match select in Regex.Matches(Current.Html, "<select name=\"([^\"]+)\".*?</select>", RegexOptions.Singleline))
        {
            var options = Regex.Matches(select.Value, "<option (selected=\"selected\" )?value=\"([^\"]*)\"");
            var chosen = options.FirstOrDefault(o => o.Groups[1].Success) ?? options.FirstOrDefault();
            if (chosen != null)
                data[select.Groups[1].Value] = WebUtility.HtmlDecode(chosen.Groups[2].Value);
        }
        foreach (var (name, value) in fields)
            data[name] = value;
        return Send(new HttpRequestMessage(HttpMethod.Post, Current.Url) { Content = new FormUrlEncodedContent(data) });
    }

    /// <summary>Raises a control's postback event, as its javascript:__doPostBack link does.</summary>
    public Page PostBack(string target, string argument = "", params (string name, string value)[] fields) =>
        Post(fields.Append(("__EVENTTARGET", target)).Append(("__EVENTARGUMENT", argument)).ToArray());

    private Page Send(HttpRequestMessage request)
    {
        HttpResponseMessage response = client.Send(request);
        Current = new Page(response.RequestMessage.RequestUri, response.Content.ReadAsStringAsync().Result, response);
        return Current;
    }

    /// <summary>Registers and logs in a new user; returns its user name.</summary>
    public string SignUp(string password = "secret")
    {
        string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
        Get("register.aspx");
        Post(("usernamesignup", name), ("firstName", "Test"), ("lastName", name), ("emailsignup", name + "@example.com"),
            ("passwordsignup", password), ("passwordsignup_confirm", password), ("btnRegister", "Register"));
        return name;
    }

    /// <summary>Adds a store with its own region and city; returns its code.</summary>
    public static int NewStore()
    {
        int code = Random.Shared.Next(100000, 999999999);
        Sql("INSERT INTO Regions VALUES (?, ?)", code, "Region " + code);
        Sql("INSERT INTO Cities VALUES (?, ?)", code, "City " + code);
        Sql("INSERT INTO Stores VALUES (?, ?, ?, ?)", code, "Store " + code, code, code);
        return code;
    }

    public static void Sale(int store, string date, string category, decimal total) =>
        Sql("INSERT INTO Sales VALUES (?, ?, ?, ?)", store, date, category, total);

    /// <summary>Runs SQL on the site's MariaDB database; returns the first value.</summary>
    public static object Sql(string sql, params object[] values)
    {
        using var connection = new MySqlConnection("Server=127.0.0.1;Port=3306;User ID=valvovo;Password=valvovo;Database=valvovo");
        connection.Open();
        using var command = new MySqlCommand(sql, connection);
        foreach (object value in values)
            command.Parameters.Add(new MySqlParameter { Value = value });
        return command.ExecuteScalar();
    }
}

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
