/*
 * A small browser and database helper for the tests. A Site GETs a page from the local site and
 * keeps its HTML and response; Post resends the page's hidden WebForms fields along with the given
 * name/value pairs and replaces both with the reply, so calls can be chained. Static helpers run
 * SQL directly on the test database and insert coupons. Tests run one at a time because they share
 * that database and depend on counts and newest-first order.
 */
using System.Net;
using System.Text.RegularExpressions;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A browser on the running site (./start.sh): GET a page, then post its form with its hidden fields.</summary>
public class Site
{
    /// <summary>
    /// The name prefix of controls inside the master page's content placeholder.
    /// </summary>
    public const string P = "ctl00$ContentPlaceHolder1$";
    /// <summary>
    /// Redirects are not followed, so tests can read Location.
    /// </summary>
    static readonly HttpClient http = new(new HttpClientHandler { AllowAutoRedirect = false })
    {
        BaseAddress = new Uri("http://127.0.0.1:8080/admin/Coupon/")
    };
    /// <summary>
    /// Name appends this tag, so a run started at 14:05:09 turns "列" into "列140509", keeping rows
    /// apart from earlier runs.
    /// </summary>
    static readonly string Tag = DateTime.Now.ToString("HHmmss");
    readonly string url;
    public string Html;
    public HttpResponseMessage Response;

    public Site(string url)
    {
        this.url = url;
        Send(http.GetAsync(url));
    }

    /// <summary>Name and value pairs; a control's ID gets the master page's prefix.</summary>
    public Site Post(params string[] fields)
    {
        // Keeps hidden fields such as ViewState, except any whose name appears among the posted
        // pairs, which override them.
        var form = Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
            .Where(m => !fields.Contains(m.Groups[1].Value))
            .Select(m => KeyValuePair.Create(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value))).ToList();
        for (int i = 0; i < fields.Length; i += 2)
        {
            string name = fields[i];
            // Names with "$", names starting "__", and the row inputs go as given; others get P,
            // so "txtbuyInt" becomes "ctl00$ContentPlaceHolder1$txtbuyInt".
            bool plain = name.Contains('$') || name.StartsWith("__") || name is "reachInt" or "reduceInt";
            // fields must come in pairs; an odd count makes fields[i + 1] go out of range.
            form.Add(KeyValuePair.Create(plain ? name : P + name, fields[i + 1]));
        }
        Send(http.PostAsync(url, new FormUrlEncodedContent(form)));
        return this;
    }

    void Send(Task<HttpResponseMessage> request)
    {
        // Blocks until the reply arrives, so Html is ready once the constructor or Post returns.
        Response = request.Result;
        Html = Response.Content.ReadAsStringAsync().Result;
    }

    public string Location => Response.Headers.Location.ToString();

    /// <summary>The postback target of the link with this text.</summary>
    public string Link(string text) => Regex.Match(Html, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">" + text + "<").Groups[1].Value;

    public string[] Boxes() => Regex.Matches(Html, "name=\"([^\"]+ChkSelect)\"").Select(m => m.Groups[1].Value).ToArray();

    /// <summary>The letter after each coupon name that starts with name, in the order shown.</summary>
    public string Names(string name) => string.Concat(Regex.Matches(Html, name + "(\\w)").Select(m => m.Groups[1].Value));

    public static string Name(string text) => text + Tag;

    public static string Sql(string sql)
    {
        using var cn = new MySqlConnection("Server=127.0.0.1;Database=mttShop;User ID=mttshop;Password=mttshop;CharSet=utf8mb4");
        cn.Open();
        // The INSERT returns no result set, so ExecuteScalar returns the value of the SELECT that
        // follows it. A null result becomes an empty string.
        return Convert.ToString(new MySqlCommand(sql, cn).ExecuteScalar());
    }

    /// <summary>
    /// Defaults to a future end date and not on sale; face is inserted unquoted as a number, and
    /// the new Cid comes back as text.
    /// </summary>
    public static string Coupon(string name, int type, string face, string end = "2030-01-01", int show = 0) =>
        Sql($"INSERT INTO shopCoupon (CouponName,CouponType,FaceValue,EndTime,isShow) VALUES ('{name}',{type},{face},'{end}',{show}); SELECT LAST_INSERT_ID()");
}
