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

    /// <summary>Posts the current page's form back with the given fields.</summary>
    public Page Post(params (string name, string value)[] fields)
    {
        var data = Regex.Matches(Current.Html, "<input type=\"hidden\" name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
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

    /// <summary>Text of the element with that id, tags removed.</summary>
    public string Text(string id) =>
        WebUtility.HtmlDecode(Regex.Replace(Regex.Match(Html, $"id=\"{id}\"[^>]*>(.*?)</", RegexOptions.Singleline).Groups[1].Value, "<[^>]+>", ""));
}
