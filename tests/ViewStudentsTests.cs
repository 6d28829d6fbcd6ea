/*
 * Checks the administrator's list on ViewStudents.aspx. Rows are counted by the NIM label ids in
 * the grid. The letter links filter by the first-name initial, All clears the filter, and the
 * pager shows ten rows a page. Delete removes a student, whose NIM can then be added again.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("Site")]
public class ViewStudentsTests
{
    static int Rows(Browser browser) => Regex.Matches(browser.Page, "_NIMLabel_").Count;

    static void AssertLinks(Browser browser, bool first, bool next)
    {
        // First and Prev must appear together, as must Next and Last, so each check covers one
        // pair.
        Assert.Equal(first, browser.Page.Contains(">First</a>") && browser.Page.Contains(">Prev</a>"));
        Assert.Equal(next, browser.Page.Contains(">Next</a>") && browser.Page.Contains(">Last</a>"));
    }

    [Fact]
    public void ListsTenAPageByInitial()
    {
        var admin = Browser.Administrator();
        // Adds twelve Putri students, NIM 4010 to 4021, so the P filter gives a page of 10 and a
        // page of 2.
        for (int i = 10; i < 22; i++)
            admin.AddStudent("40" + i, "Putri" + i);
        admin.AddStudent("4030", "Qori");

        admin.Get(Browser.Students + "ViewStudents.aspx");
        // The unfiltered first page holds ten rows whatever other tests have added.
        Assert.Equal(10, Rows(admin));
        AssertLinks(admin, first: false, next: true);

        admin.Click("P");
        Assert.Equal(10, Rows(admin));
        admin.Click("Next");
        Assert.Equal(2, Rows(admin));
        Assert.Contains(">Putri21<", admin.Page);
        AssertLinks(admin, first: true, next: false);
        admin.Click("First");
        Assert.Contains(">Putri10<", admin.Page);
        AssertLinks(admin, first: false, next: true);
        admin.Click("Last");
        Assert.Equal(2, Rows(admin));
        admin.Click("Prev");
        Assert.Equal(10, Rows(admin));

        // Q is chosen from the last page of P, and Qori must still show as the only row, with no
        // pager links.
        admin.Click("Last");
        admin.Click("Q");
        Assert.Equal(1, Rows(admin));
        Assert.Contains(">Qori<", admin.Page);
        AssertLinks(admin, first: false, next: false);

        admin.Click("All");
        Assert.Equal(10, Rows(admin));
        admin.Click("Z");
        Assert.Equal(0, Rows(admin));
        Assert.Equal("There's no user started with <b>Z</b>", admin.Message);
    }

    [Fact]
    public void DeletedStudentLeavesTheListAndCanBeAddedAgain()
    {
        var admin = Browser.Administrator();
        admin.AddStudent("4101", "Dewi");
        admin.Get(Browser.Students + "ViewStudents.aspx");
        admin.Click("D");
        Assert.Contains(">4101<", admin.Page);

        // Clicks Delete in the row that shows 4101, not in the first row of the page.
        admin.Click("Delete", "4101");
        Assert.Equal("The user was successfully deleted!", admin.Message);
        Assert.DoesNotContain(">4101<", admin.Page);
        Assert.False(new Browser().SignIn("4101", "12092001"));

        Assert.Equal("The student was successfully added!", admin.AddStudent("4101", "Dewi"));
    }
}
