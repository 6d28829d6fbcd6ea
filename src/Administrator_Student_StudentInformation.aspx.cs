/*
 * Edits one student, chosen by the "user" query-string value. The first request loads the
 * membership user and the matching Student row into the form. Each handler looks the user up again
 * by that same query-string value, because no user object is kept between requests, and then
 * writes its change. The approval checkbox and the unlock button act at once. The update button
 * saves the Student row, an optional new password and the email. Cancel returns to the student
 * list.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.Caching;

public class Administrator_Student_StudentInformation : System.Web.UI.Page
{
    protected Label ErrorMessage;
    protected Label NIMLabel;
    protected Label NIM;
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
    protected Label ApprovedLabel;
    protected CheckBox IsApproved;
    protected Label AccountCreatedLabel;
    protected Label AccountCreated;
    protected Label LastPasswordChangedDateLabel;
    protected Label LastPasswordChangedDate;
    protected Label NewPasswordLabel;
    protected TextBox NewPassword;
    protected Label NewPasswordConfirmLabel;
    protected TextBox NewPasswordConfirm;
    protected Label LockedOutLabel;
    protected Label LastLockedOutDateLabel;
    protected Button UnlockUserButton;
    protected Button UpdateUser;
    protected Button CancelUpdate;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Filling the form only on the first request keeps the admin's edits on postback, since
        // they would otherwise be overwritten with the stored values.
        if (!Page.IsPostBack)
        {
            // The generation list must be filled before the reader runs, because FindByValue below
            // can match only years that are already in the list.
            BindGenerationList();

            string username = Request.QueryString["user"];

            // Response.Redirect(url) ends the current response, so a missing or unknown user never
            // reaches the lookups below.
            if (String.IsNullOrEmpty(username))
            {
                Response.Redirect("ViewStudents.aspx");
            }

            MembershipUser user = Membership.GetUser(username);

            if (user == null)
            {
                Response.Redirect("ViewStudents.aspx");
            }

            Guid UserId = (Guid)user.ProviderUserKey;

            string conn_str = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;

            String txt = "SELECT * FROM Student WHERE UserId=@UserId";

            using (SqlConnection conn = new SqlConnection(conn_str))
            {
                //Open connection
                conn.Open();
                //Construct SqlCommand
                SqlCommand cmd = new SqlCommand(txt, conn);
                cmd.Parameters.AddWithValue("@UserId", UserId);
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    // Each row for the UserId overwrites the fields, so with several rows the last
                    // one wins; with none the fields stay empty.
                    while (dr.Read())
                    {
                        FirstName.Text = dr["FirstName"].ToString();
                        LastName.Text = dr["LastName"].ToString();
                        DateofBirth.Text = dr["DateofBirth"].ToString();
                        // "F" selects the first radio item and any other value selects the second,
                        // so this relies on the item order in the Gender list.
                        if (dr["Gender"].ToString().Equals("F"))
                        {
                            Gender.Items[0].Selected = true;
                        }
                        else
                        {
                            Gender.Items[1].Selected = true;
                        }
                        //Generation
                        Generation.Items.FindByValue(dr["Generation"].ToString()).Selected = true;
                        Address.Text = dr["Address"].ToString();
                    }
                }
                //Execute the command
                cmd.ExecuteNonQuery();
                //close connection
                conn.Close();
            }

            NIM.Text = user.UserName;
            Email.Text = user.Email;
            IsApproved.Checked = user.IsApproved;

            // Lockout dates before 2000 are shown as blank; a date in 1900, for example, leaves
            // the label empty.
            if (user.LastLockoutDate.Year < 2000)
            {
                LastLockedOutDateLabel.Text = String.Empty;
            }
            else
            {
                LastLockedOutDateLabel.Text = user.LastLockoutDate.ToShortDateString();
            }

            // GetUser() with no argument returns the signed-in user, so an admin viewing their own
            // record cannot clear their own approval.
            if (user.UserName == Membership.GetUser().UserName)
            {
                // Don't let user remove their approved status...
                IsApproved.Enabled = false;
            }


            AccountCreated.Text = user.CreationDate.ToShortDateString();
            LastPasswordChangedDate.Text = user.LastPasswordChangedDate.ToShortDateString();
            // The locked-out notice and the unlock button appear only while the account is locked.
            LockedOutLabel.Visible = user.IsLockedOut;
            UnlockUserButton.Visible = user.IsLockedOut;
        }
    }

    protected void BindGenerationList()
    {
        int currentYear = DateTime.Now.Year;
        int firstGenerationYear = 2007;
        for (int year = firstGenerationYear; year <= currentYear; year++)
        {
            Generation.Items.Add(year.ToString());
        }
    }

    /// <summary>
    /// The change is saved as soon as the handler runs, separately from the update button.
    /// </summary>
    protected void IsApproved_CheckedChanged(object sender, EventArgs e)
    {
        string username = Request.QueryString["user"];
        MembershipUser user = Membership.GetUser(username);
        user.IsApproved = IsApproved.Checked;
        Membership.UpdateUser(user);

        ErrorMessage.Text = "<div class='response-msg success ui-corner-all'><span>Sucess message</span>The user's approved status has been updated.</div>";
        ErrorMessage.Visible = true;
    }

    protected void UnlockUserButton_Click(object sender, EventArgs e)
    {
        string username = Request.QueryString["user"];
        MembershipUser user = Membership.GetUser(username);
        user.UnlockUser();

        // Disabling the button stops the unlock from being sent again from this page.
        UnlockUserButton.Enabled = false;


        ErrorMessage.Text = "<div class='response-msg success ui-corner-all'><span>Sucess message</span>The user account has been unlocked.</div>";
        ErrorMessage.Visible = true;
    }

    protected void CancelUpdate_Click(object sender, EventArgs e)
    {
        Response.Redirect("ViewStudents.aspx");
    }

    /// <summary>
    /// Saves the Student row first, then the password when one was entered, and finally the email
    /// through UpdateUser.
    /// </summary>
    protected void UpdateUser_Click(object sender, EventArgs e)
    {
        string username = Request.QueryString["user"];
        MembershipUser user = Membership.GetUser(username);

        Guid UserId = (Guid)user.ProviderUserKey;
        string conn_str = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
        String txt = "UPDATE Student SET FirstName=@FirstName, LastName=@LastName,DateofBirth=@DateofBirth,Gender=@Gender,Generation=@Generation,Address=@Address WHERE UserId=@UserId";

        using (SqlConnection conn = new SqlConnection(conn_str))
        {
            //Open connection
            conn.Open();
            //Construct SqlCommand
            SqlCommand cmd = new SqlCommand(txt, conn);
            cmd.Parameters.AddWithValue("@UserId", UserId);
            cmd.Parameters.AddWithValue("@FirstName", FirstName.Text);
            cmd.Parameters.AddWithValue("@LastName", LastName.Text);
            cmd.Parameters.AddWithValue("@DateofBirth", DateofBirth.Text);
            cmd.Parameters.AddWithValue("@Gender", Gender.SelectedValue);
            cmd.Parameters.AddWithValue("@Generation", Generation.SelectedValue);
            cmd.Parameters.AddWithValue("@Address", Address.Text);

            //Execute the command
            cmd.ExecuteNonQuery();
            //close connection
            conn.Close();
        }

        // Leaving the field blank keeps the current password. ResetPassword returns a new
        // generated password, which is then passed as the "old" password to ChangePassword, so the
        // admin never needs to know the student's current password.
        if (NewPassword.Text != "")
        {
            // Reset the user's password
            string tempPassword = user.ResetPassword();
            user.ChangePassword(tempPassword, NewPassword.Text);
        }


        // UpdateUser writes the changed email and the other editable fields of the user object;
        // the password was already saved by ChangePassword.
        user.Email = Email.Text;
        Membership.UpdateUser(user);

        ErrorMessage.Text = "<div class='response-msg success ui-corner-all'><span>Sucess message</span>The student has been updated...</div>";
        ErrorMessage.Visible = true;


    }
}
