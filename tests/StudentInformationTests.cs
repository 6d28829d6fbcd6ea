/*
 * Exercises StudentInformation.aspx as the administrator. Each test adds its own NIM, so rows from
 * other tests in the shared database do not interfere. Each then opens the student by the user
 * query value, posts that page's form with chosen fields changed, and checks the message, the
 * stored values and whether the student can sign in. Browser.AddStudent's birth date gives the
 * first password, 12092001.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("Site")]
public class StudentInformationTests
{
    const string Information = Browser.Students + "StudentInformation.aspx?user=";

    /// <summary>
    /// Returns the browser still on the student's page, so the caller's next Post sends that page's
    /// form.
    /// </summary>
    static Browser Open(string nim, string firstName)
    {
        var admin = Browser.Administrator();
        admin.AddStudent(nim, firstName);
        admin.Get(Information + nim);
        return admin;
    }

    /// <summary>
    /// Relies on value being rendered before name in the input tag; gives an empty string when no
    /// such field is found.
    /// </summary>
    static string Field(Browser browser, string id) =>
        Regex.Match(browser.Page, "<input [^>]*value=\"([^\"]*)\" name=\"" + id + "\"").Groups[1].Value;

    [Fact]
    public void OpensTheStudentFromTheList()
    {
        var admin = Browser.Administrator();
        admin.AddStudent("5001", "Eka");
        admin.Get(Browser.Students + "ViewStudents.aspx");
        // Filters the list by the initial E so that Eka's row, and the link to her page, are on
        // the page.
        admin.Click("E");
        var link = Regex.Match(admin.Page, "href='(StudentInformation.aspx\\?user=5001)'").Groups[1].Value;
        admin.Get(Browser.Students + link);

        Assert.Contains("<span id=\"NIM\">5001</span>", admin.Page);
        Assert.Equal(("5001@example.com", "Eka", "Student", "12/09/2001", "Jalan Merdeka 1"),
            (Field(admin, "Email"), Field(admin, "FirstName"), Field(admin, "LastName"), Field(admin, "DateofBirth"), Field(admin, "Address")));
        Assert.Contains("value=\"F\" checked=\"checked\"", admin.Page);
        Assert.Contains("<option selected=\"selected\" value=\"2015\">", admin.Page);
        Assert.DoesNotContain("locked out", admin.Page);

        // A page with no user value, or with an unknown NIM, sends the administrator back to the
        // list.
        foreach (var path in new[] { Browser.Students + "StudentInformation.aspx", Information + "nobody" })
        {
            admin.Get(path);
            Assert.EndsWith("ViewStudents.aspx", admin.Url);
        }
    }

    [Fact]
    public void UpdateSavesTheRecordAndTheNewPassword()
    {
        var admin = Open("5101", "Fajar");
        admin.Post(("FirstName", "Farah"), ("LastName", "Updated"), ("Generation", "2016"), ("Email", "farah@example.com"),
            ("NewPassword", "baru1234"), ("NewPasswordConfirm", "baru1234"), ("UpdateUser", "Update"));
        Assert.Equal("The student has been updated...", admin.Message);

        admin.Get(Information + "5101");
        Assert.Equal(("Farah", "Updated", "farah@example.com"), (Field(admin, "FirstName"), Field(admin, "LastName"), Field(admin, "Email")));
        Assert.Contains("<option selected=\"selected\" value=\"2016\">", admin.Page);
        admin.Get(Browser.Students + "ViewStudents.aspx");
        admin.Click("F");
        Assert.Matches("<td>Farah</td><td>Updated</td><td>2016</td>", admin.Page);

        // After the update, the old birth-date password no longer works and the new one does.
        Assert.False(new Browser().SignIn("5101", "12092001"));
        Assert.True(new Browser().SignIn("5101", "baru1234"));
    }

    [Fact]
    public void ApprovalDecidesTheSignIn()
    {
        var admin = Open("5201", "Gita");
        // Posting IsApproved as the event target without the field sends the checkbox unchecked.
        // Posting "on" below checks it again.
        admin.Post(("__EVENTTARGET", "IsApproved"), ("IsApproved", null));
        Assert.Equal("The user's approved status has been updated.", admin.Message);
        Assert.False(new Browser().SignIn("5201", "12092001"));

        admin.Post(("__EVENTTARGET", "IsApproved"), ("IsApproved", "on"));
        Assert.True(new Browser().SignIn("5201", "12092001"));
    }

    [Fact]
    public void UnlockLetsALockedOutStudentIn()
    {
        Browser.Administrator().AddStudent("5301", "Hadi");
        // Sets the lock directly in the database file through sqlite3. The page must then show the
        // lock and its date in month/day/year form.
        Site.Sql("UPDATE Users SET IsLockedOut = 1, LastLockedOutDate = '2026-03-04 05:06:07' WHERE Username = '5301'");
        Assert.False(new Browser().SignIn("5301", "12092001"));

        var admin = Browser.Administrator();
        admin.Get(Information + "5301");
        Assert.Contains("locked out", admin.Page);
        Assert.Contains("03/04/2026", admin.Page);
        admin.Post(("UnlockUserButton", "Unlock"));
        Assert.Equal("The user account has been unlocked.", admin.Message);
        Assert.True(new Browser().SignIn("5301", "12092001"));
    }

    [Fact]
    public void CancelGoesBackToTheList()
    {
        var admin = Open("5401", "Indah");
        // Cancel saves nothing that is checked here; it only has to land on the list.
        admin.Post(("CancelUpdate", "Cancel"));
        Assert.EndsWith("ViewStudents.aspx", admin.Url);
    }
}
