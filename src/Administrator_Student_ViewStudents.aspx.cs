/*
 * Lists students ten per page, filtered by a first initial. The stored procedure sp_StudentRec
 * takes the initial, the page index and the page size. Its first result set is bound to the grid,
 * and the first cell of its second result set is the total record count, which decides which
 * paging links are shown. The initial and the page index live in view state, so they survive
 * postbacks. Each filter or paging handler changes them and then rebinds. Deleting a row removes
 * the membership user and rebinds the current page.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Web.Caching;

public class Administrator_Student_ViewStudents : System.Web.UI.Page
{
    protected Label ErrorMessage;
    protected Repeater FilteringUI;
    protected Label NoticeMessage;
    protected GridView Students;
    protected LinkButton lnkFirst;
    protected LinkButton lnkPrev;
    protected LinkButton lnkNext;
    protected LinkButton lnkLast;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            BindStudentsList();
        }
        // The initials repeater is rebound on every request. The grid is bound here only on the
        // first request; on later requests the handlers rebind it after changing the filter or
        // page.
        BindFilteringUI();
    }

    /////////////////////////////////////////////////////////////////////////
    //////Binds the Students GridView based on the FilteringUI //////////////
    //////// and CurrentPage web controls on the page ///////////////////////
    /////////////////////////////////////////////////////////////////////////
    private void BindStudentsList()
    {
        string conn_str = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(conn_str);

        SqlCommand cmd = new SqlCommand("sp_StudentRec", conn);
        cmd.CommandType = CommandType.StoredProcedure;

        // An empty value stands for "All"; otherwise it is the single letter chosen in the
        // repeater.
        cmd.Parameters.Add("@FirstName", SqlDbType.Char).Value = UsernameToMatch;
        cmd.Parameters.Add("@pg", SqlDbType.Int).Value = PageIndex;
        cmd.Parameters.Add("@pgSize", SqlDbType.Int).Value = PageSize;

        SqlDataAdapter da = new SqlDataAdapter();
        da.SelectCommand = cmd;

        DataSet ds = new DataSet();
        da.Fill(ds);

        Students.DataSource = ds;
        Students.DataBind();

        //////////////////////////////////////////////////////////////////////
        int TotalRecord = Convert.ToInt16(ds.Tables[1].Rows[0][0].ToString());

        bool IsFirst = PageIndex == 0;
        lnkFirst.Visible = !IsFirst;
        lnkPrev.Visible = !IsFirst;

        // Integer division gives the last zero-based page: 23 records gives (23 - 1) / 10 = 2, so
        // pages 0 to 2 exist. With 0 records, -1 / 10 truncates to 0, so page 0 counts as both
        // first and last.
        int LastPage = (TotalRecord - 1) / PageSize;
        bool IsLast = PageIndex >= LastPage;
        lnkNext.Visible = !IsLast;
        lnkLast.Visible = !IsLast;
        //////////////////////////////////////////////////////////////////////////


        if (Students.Rows.Count > 0)
        {
            //This replaces <td> with <th> and adds the scope attribute
            Students.UseAccessibleHeader = true;

            //This will add the <thead> and <tbody> elements
            Students.HeaderRow.TableSection = TableRowSection.TableHeader;

            //This adds the <tfoot> element
            Students.FooterRow.TableSection = TableRowSection.TableFooter;
        }
        // An empty page hides every paging link and shows a notice naming the initial; for "All"
        // the bold part is empty.
        if (Students.Rows.Count == 0)
        {
            lnkFirst.Visible = false;
            lnkPrev.Visible = false;
            lnkNext.Visible = false;
            lnkLast.Visible = false;
            NoticeMessage.Text = "<div class='response-msg notice ui-corner-all'><span>Notice message</span>There's no user started with <b>" + UsernameToMatch + "</b></div>";
            NoticeMessage.Visible = true;
        }
    }


    /////////////////////////////////////////////////////////////////////////////
    //////// Binds the list of possible first initials of students ////////////////
    ///////////// to the FilteringUI repeater /////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////
    private void BindFilteringUI()
    {
        //Create the Data Source
        string[] Initials = { "All", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
        //Bind to the Repeater
        FilteringUI.DataSource = Initials;
        FilteringUI.DataBind();
    }

    //////////////////////////////////////////////////////////////////////////////
    ////////////// Gets or sets the first initial of students being viewed /////////
    //////////////////////////////////////////////////////////////////////////////
    private string UsernameToMatch
    {
        //Gets the name of the person that begain with this initial from ViewState
        get
        {
            // A missing value means no filter has been chosen yet, which is treated the same as
            // "All".
            Object initial = ViewState["UsernameToMatch"];
            if (initial == null)
            {
                return string.Empty;
            }
            else
            {
                return ((string)initial);
            }
        }
        set
        {
            ViewState["UsernameToMatch"] = value;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////
    //////////////////// Event Handler for the RepeaterItemCommand /////////////////////////
    ///////////Gets the first initial of the students to be displayed as ///////////////////
    /////////////////////specified in the CommandName property///////////////////////////////
    protected void FilteringUI_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        // The "All" item maps to an empty initial, and every other command name is used as the
        // initial itself.
        if (e.CommandName == "All")
        {
            UsernameToMatch = string.Empty;
        }
        else
        {
            UsernameToMatch = e.CommandName;
        }

        // The page goes back to 0 because the old index may lie past the end of the new filter's
        // results.
        PageIndex = 0;
        BindStudentsList();
    }


    //////////////////////////////////////////////////////////////////////////////
    ////////////// Gets or sets the Page number of the Students being viewed /////////
    //////////////////////////////////////////////////////////////////////////////
    private int PageIndex
    {
        //Gets the index of the current page from the ViewState
        get
        {
            object index = ViewState["PageIndex"];
            if (index == null)
            {
                return 0;
            }
            else
            {
                return ((int)index);
            }
        }
        set
        {
            //Stores the page number in ViewState
            ViewState["PageIndex"] = value;
        }
    }

    /// <summary>
    /// Fixed at 10 rows; it sets the procedure's page size and also divides into the last-page
    /// calculation.
    /// </summary>
    private int PageSize
    {
        get
        {
            return 10;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////
    //////////////////// Event Handler for the Paging /////////////////////////
    protected void lnkFirst_Click(object sender, EventArgs e)
    {
        PageIndex = 0;
        BindStudentsList();
    }

    protected void lnkPrev_Click(object sender, EventArgs e)
    {
        // The previous link is hidden on page 0, so this decrement is reached only from page 1 or
        // later.
        PageIndex -= 1;
        BindStudentsList();
    }

    protected void lnkNext_Click(object sender, EventArgs e)
    {
        PageIndex += 1;
        BindStudentsList();
    }

    /// <summary>
    /// Runs the procedure for the current page only to read the total count, then jumps to the last
    /// page and binds again; 23 records sets PageIndex to 2.
    /// </summary>
    protected void lnkLast_Click(object sender, EventArgs e)
    {
        string conn_str = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;

        SqlConnection conn = new SqlConnection(conn_str);
        SqlCommand cmd = new SqlCommand("sp_StudentRec", conn);
        cmd.CommandType = CommandType.StoredProcedure;

        cmd.Parameters.Add("@FirstName", SqlDbType.Char).Value = UsernameToMatch;
        cmd.Parameters.Add("@pg", SqlDbType.Int).Value = PageIndex;
        cmd.Parameters.Add("@pgSize", SqlDbType.Int).Value = PageSize;
        SqlDataAdapter da = new SqlDataAdapter();
        da.SelectCommand = cmd;

        DataSet ds = new DataSet();
        da.Fill(ds);

        Students.DataSource = ds;
        Students.DataBind();

        //////////////////////////////////////////////////////////////////////
        int TotalRecord = Convert.ToInt16(ds.Tables[1].Rows[0][0].ToString());

        PageIndex = (TotalRecord - 1) / PageSize;
        BindStudentsList();
    }

    /// <summary>
    /// Adds a browser confirm to each row's delete link; choosing Cancel returns false, which stops
    /// the postback.
    /// </summary>
    protected void Students_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            LinkButton deleteButton = (LinkButton)e.Row.FindControl("DeleteButton");

            deleteButton.Attributes.Add("onClick", "javascript:return confirm('Are you sure you want to delete this user ?')");
        }
    }

    protected void Students_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // The NIM label in the clicked row supplies the username, since the membership user is
        // deleted by name.
        Label username = (Students.Rows[e.RowIndex].FindControl("NIMLabel")) as Label;
        // Passing true also removes the user's related membership data, such as role assignments.
        Membership.DeleteUser(username.Text, true);

        ErrorMessage.Text = "<div class='response-msg success ui-corner-all'><span>Sucess message</span>The user was successfully deleted!</div>";
        ErrorMessage.Visible = true;

        // Refresh the grid
        BindStudentsList();
    }
}
