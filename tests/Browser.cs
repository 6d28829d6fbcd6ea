/*
 * Each instance keeps its own cookies, so each one is a separate session, and SignedIn looks only
 * for the .MONOAUTH cookie. Get and Post both go through Load, which throws on a non-success
 * status and keeps the final Url after any redirect, along with the Page text. Post, Click and
 * Message read the last Page, so a Get must come first, and Post sends to the current Url.
 */
using System.Net;
using System.Text.RegularExpressions;

// What a browser does with the site: GET a page, then post its form back with the fields it rendered.
public sealed class Browser
{
    public const string Address = "http://127.0.0.1:8080/";
    public const string Students = "Administrator/Student/";
    readonly CookieContainer cookies = new CookieContainer();
    readonly HttpClient client;

    public Browser()
    {
        client = new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { BaseAddress = new Uri(Address) };
    }

    public string Url { get; private set; }
    public string Page { get; private set; }
    public bool SignedIn => cookies.GetCookies(new Uri(Address))[".MONOAUTH"] != null;

    public static Browser Administrator()
    {
        var browser = new Browser();
        browser.SignIn("admin", "admin123");
        return browser;
    }

    public bool SignIn(string user, string password)
    {
        Get("Login.aspx");
        // Post leaves out submit inputs, so the button's name and value must be passed for the
        // page to see its click.
        Post(("Login$UserName", user), ("Login$Password", password), ("Login$LoginButton", "Log In"));
        return SignedIn;
    }

    // Adds a student on AddNewUser.aspx, born 12/09/2001, and returns the page's message.
    public string AddStudent(string nim, string firstName, string email = null)
    {
        Get(Students + "AddNewUser.aspx");
        // The fixed birth date gives the password digits 12092001 that the tests sign in with.
        Post(("NIM", nim), ("FirstName", firstName), ("LastName", "Student"), ("Email", email ?? nim + "@example.com"), ("DateofBirth", "12/09/2001"),
            ("Gender", "F"), ("Generation", "2015"), ("Address", "Jalan Merdeka 1"), ("SubmitButton", "Submit"));
        return Message;
    }

    public string Get(string path) => Load(client.GetAsync(path).Result);

    // Posts the page's form as it stands, with these fields changed; a null value leaves the field out.
    public string Post(params (string Name, string Value)[] changes)
    {
        var fields = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Page, "<input ([^>]*)>"))
        {
            string type = Attribute(input, "type"), name = Attribute(input, "name");
            // Hidden fields such as the view state are kept. Unchecked checkboxes and radios are
            // left out, and a checked checkbox with no value sends "on", as a browser would.
            if (name != null && type != "submit" && (type != "checkbox" && type != "radio" || input.Value.Contains("checked")))
                fields[name] = Attribute(input, "value") ?? (type == "checkbox" ? "on" : "");
        }
        foreach (Match select in Regex.Matches(Page, "<select name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
        {
            // Expects selected before value, as the pages render it. With no selected option, the
            // first option is sent.
            var option = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            fields[select.Groups[1].Value] = WebUtility.HtmlDecode((option.Success ? option : Regex.Match(select.Value, "<option value=\"([^\"]*)\"")).Groups[1].Value);
        }
        // A null change is how a test unchecks a checkbox.
        foreach (var (name, value) in changes)
            if (value == null) fields.Remove(name); else fields[name] = value;
        return Load(client.PostAsync(Url, new FormUrlEncodedContent(fields)).Result);
    }

    // Clicks a link button by its text, in the grid row that shows rowText when one is given.
    public string Click(string text, string rowText = null)
    {
        // The tempered group keeps the match inside a single row. rowText and text enter the
        // pattern unescaped.
        var scope = rowText == null ? Page : Regex.Match(Page, "<tr>(?:(?!</tr>).)*>" + rowText + "<.*?</tr>", RegexOptions.Singleline).Value;
        var link = Regex.Match(scope, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">" + text + "</a>");
        // If no link matches, an empty event target is posted.
        return Post(("__EVENTTARGET", link.Groups[1].Value));
    }

    /// <summary>
    /// Empty when the page shows no message.
    /// </summary>
    public string Message => WebUtility.HtmlDecode(Regex.Match(Page, "<span>[^<]*message</span>(.*?)</div>").Groups[1].Value);

    string Load(HttpResponseMessage response)
    {
        response.EnsureSuccessStatusCode();
        Url = response.RequestMessage.RequestUri.ToString();
        return Page = response.Content.ReadAsStringAsync().Result;
    }

    static string Attribute(Match tag, string name)
    {
        var value = Regex.Match(tag.Value, " " + name + "=\"([^\"]*)\"");
        return value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : null;
    }
}
