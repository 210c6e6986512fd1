using System.Net;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace ValvoVo.Tests
{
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
}
