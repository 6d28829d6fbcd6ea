/*
 * Checks, with one browser, that the list redirects an anonymous visitor to Login.aspx, that a
 * wrong admin password is refused, and that the right one lands on the list.
 */
using Xunit;

[Collection("Site")]
public class SignInTests
{
    [Fact]
    public void OnlyTheAdministratorGetsIn()
    {
        var browser = new Browser();
        browser.Get(Browser.Students + "ViewStudents.aspx");
        Assert.Contains("Login.aspx?ReturnUrl=", browser.Url);

        Assert.False(browser.SignIn("admin", "wrong"));
        Assert.Contains("Your login attempt was not successful", browser.Page);

        Assert.True(browser.SignIn("admin", "admin123"));
        Assert.EndsWith(Browser.Students + "ViewStudents.aspx", browser.Url);
    }
}
