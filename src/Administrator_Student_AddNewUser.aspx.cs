/*
 * Creates a student account from the form in three steps. First it creates a membership user whose
 * username is the NIM and whose password is the date of birth with its slashes removed. Next it
 * inserts a Student row keyed by that user's provider key, and then it adds the user to the
 * Student role. Page_Load fills the generation list only on the first request. Every outcome,
 * success or failure, is reported as an HTML message in the ErrorMessage label.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public class Administrator_Student_AddNewUser : System.Web.UI.Page
{
    /// <summary>
    /// Shows both success and error messages; its Text is set to an HTML div whose CSS class marks
    /// the kind of message.
    /// </summary>
    protected Label ErrorMessage;
    protected Label NIMLabel;
    protected TextBox NIM;
    protected Label FirstNameLabel;
    protected TextBox FirstName;
    protected Label LastNameLabel;
    protected TextBox LastName;
    protected Label EmailLabel;
    protected TextBox Email;
    protected Label DateofBirthLabel;
    protected AjaxControlToolkit.CalendarExtender CalendarDateofBirthExtender;
    protected TextBox DateofBirth;
    protected Label GenderLabel;
    protected RadioButtonList Gender;
    protected Label GenerationLabel;
    protected DropDownList Generation;
    protected Label AddressLabel;
    protected TextBox Address;
    protected Button SubmitButton;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the first request binds the list; on a postback the items come back from view
        // state, so binding again would append a second run of years.
        if (!Page.IsPostBack)
        {
            BindGenerationList();
        }
    }

    protected void BindGenerationList()
    {
        // The list runs from 2007 through the current year inclusive, and each item's text is also
        // its value; in 2011 this gives the five items 2007, 2008, 2009, 2010 and 2011.
        int currentYear = DateTime.Now.Year;
        int firstGenerationYear = 2007;
        for (int year = firstGenerationYear; year <= currentYear; year++)
        {
            Generation.Items.Add(year.ToString());
        }
    }

    protected void SubmitButton_Click(object sender, EventArgs e)
    {
        string username = NIM.Text.Trim();

        // A length difference between the raw and trimmed text means whitespace at one end; " 123"
        // trims to "123", so 4 != 3 and no account is created. Once past this check, NIM.Text and
        // username are equal, so the later uses of NIM.Text see the trimmed value.
        if (NIM.Text.Length != username.Length)
        {

            // The username had leading or trailing spaces...
            ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The NIM cannot contain leading or trailing spaces.</div>";
            ErrorMessage.Visible = true;
            return;
        }

        //12/09/2011
        string[] dateParts;
        string password;

        // Splitting on '/' and joining with an empty separator removes the slashes: "12/09/2011"
        // becomes "12092011". Text with no slashes passes through unchanged.
        dateParts = DateofBirth.Text.Split('/');

        // Join the date back together
        password = string.Join("", dateParts);


        MembershipCreateStatus status;
        // The NIM serves as username, security answer and the source of the Student row's link.
        // The account is created approved. Rejections such as a duplicate name come back through
        // status rather than as an exception, which is why the switch below handles them.
        Membership.CreateUser(NIM.Text, password, Email.Text, "What is your NIM ?", NIM.Text, true, out status);

        switch (status)
        {
            case MembershipCreateStatus.Success:
                // Create corresponding Student record

                MembershipUser user = Membership.GetUser(NIM.Text);

                // The cast assumes the provider's user key is a Guid; the key ties the Student row
                // to the membership user.
                Guid UserId = (Guid)user.ProviderUserKey;

                string conn_str = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;

                // Values are passed as parameters, so quotes in names or addresses are sent as
                // data and not as SQL.
                String txt = "INSERT INTO Student(UserId, FirstName, LastName, DateofBirth, Gender, Generation, Address) VALUES(@UserId, @FirstName, @LastName, @DateofBirth, @Gender, @Generation, @Address)";

                using (SqlConnection conn = new SqlConnection(conn_str))
                {
                    //Open connection
                    conn.Open();
                    //Construct SqlCommand
                    SqlCommand cmd = new SqlCommand(txt, conn);
                    cmd.Parameters.AddWithValue("@UserId", UserId);
                    cmd.Parameters.AddWithValue("@FirstName", FirstName.Text);
                    cmd.Parameters.AddWithValue("@LastName", LastName.Text);
                    // The date is stored as the raw textbox string, in whatever format the
                    // calendar extender produced.
                    cmd.Parameters.AddWithValue("@DateofBirth", DateofBirth.Text);
                    cmd.Parameters.AddWithValue("@Gender", Gender.SelectedValue);
                    cmd.Parameters.AddWithValue("@Generation", Generation.SelectedValue);
                    cmd.Parameters.AddWithValue("@Address", Address.Text);
                    //Execute the command
                    cmd.ExecuteNonQuery();
                    //close connection
                    conn.Close();
                }

                // Add to Student role
                Roles.AddUserToRole(NIM.Text, "Student");

                ErrorMessage.Text = "<div class='response-msg success ui-corner-all'><span>Sucess message</span>The student was successfully added!</div>";
                ErrorMessage.Visible = true;
                
                break;
            case MembershipCreateStatus.DuplicateUserName:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>There already exists a student with this NIM.</div>";
                ErrorMessage.Visible = true;
                break;

            case MembershipCreateStatus.InvalidUserName:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The NIM you provided is invalid</div>";
                ErrorMessage.Visible = true;
                break;

            case MembershipCreateStatus.DuplicateEmail:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>There already exists a NIM with this email address.</div>";
                ErrorMessage.Visible = true;
                break;

            case MembershipCreateStatus.InvalidEmail:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>The email address you provided in invalid.</div>";
                ErrorMessage.Visible = true;
                break;

            // Any status not listed above lands here, including a password the provider rejects,
            // such as an empty one from an empty date.
            default:
                ErrorMessage.Text = "<div class='response-msg error ui-corner-all'><span>Error message</span>There was an unknown error; the user account was NOT created.</div>";
                ErrorMessage.Visible = true;
                break;
        }
    }
}
