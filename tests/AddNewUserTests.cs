/*
 * Drives AddNewUser.aspx as the administrator and checks the page's message for each added or
 * refused NIM. It also checks whether that NIM can then sign in with 12092001, the digits of the
 * posted birth date.
 */
using Xunit;

[Collection("Site")]
public class AddNewUserTests
{
    [Fact]
    public void AddedStudentSignsInWithTheDigitsOfTheDateOfBirth()
    {
        Assert.Equal("The student was successfully added!", Browser.Administrator().AddStudent("3001", "Ayu"));

        var student = new Browser();
        Assert.True(student.SignIn("3001", "12092001"));
        student.Get(Browser.Students + "ViewStudents.aspx");
        // Signing in as a student still gives no access to the administrator's student list.
        Assert.Contains("Login.aspx?ReturnUrl=", student.Url);
    }

    [Fact]
    public void RefusedStudentsGetThePagesMessageAndNoSignIn()
    {
        var admin = Browser.Administrator();
        Assert.Equal("The student was successfully added!", admin.AddStudent("3101", "Budi"));

        Assert.Equal("The NIM cannot contain leading or trailing spaces.", admin.AddStudent(" 3102", "Budi"));
        Assert.Equal("There already exists a student with this NIM.", admin.AddStudent("3101", "Budi", "other@example.com"));
        Assert.Equal("There already exists a NIM with this email address.", admin.AddStudent("3103", "Budi", "3101@example.com"));
        Assert.Equal("The email address you provided in invalid.", admin.AddStudent("3104", "Budi", ""));

        // A refused NIM must not have been created, so the default password fails for each of
        // them.
        foreach (var nim in new[] { "3102", "3103", "3104" })
            Assert.False(new Browser().SignIn(nim, "12092001"));
    }
}
