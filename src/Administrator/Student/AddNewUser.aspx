<%@ Page Language="C#" Inherits="Administrator_Student_AddNewUser" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Add a student</title>
</head>
<body>
    <form id="AddNewUserForm" runat="server">
        <h1>Add a student</h1>
        <asp:Label ID="ErrorMessage" runat="server" Visible="false" EnableViewState="false" />
        <p><asp:Label ID="NIMLabel" runat="server" AssociatedControlID="NIM" Text="NIM:" /> <asp:TextBox ID="NIM" runat="server" /></p>
        <p><asp:Label ID="FirstNameLabel" runat="server" AssociatedControlID="FirstName" Text="First name:" /> <asp:TextBox ID="FirstName" runat="server" /></p>
        <p><asp:Label ID="LastNameLabel" runat="server" AssociatedControlID="LastName" Text="Last name:" /> <asp:TextBox ID="LastName" runat="server" /></p>
        <p><asp:Label ID="EmailLabel" runat="server" AssociatedControlID="Email" Text="E-mail:" /> <asp:TextBox ID="Email" runat="server" /></p>
        <p>
            <asp:Label ID="DateofBirthLabel" runat="server" AssociatedControlID="DateofBirth" Text="Date of birth (dd/mm/yyyy):" /> <asp:TextBox ID="DateofBirth" runat="server" />
            <ajaxToolkit:CalendarExtender ID="CalendarDateofBirthExtender" runat="server" TargetControlID="DateofBirth" Format="dd/MM/yyyy" />
        </p>
        <asp:Label ID="GenderLabel" runat="server" AssociatedControlID="Gender" Text="Gender:" />
        <asp:RadioButtonList ID="Gender" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Value="F" Text="Female" />
            <asp:ListItem Value="M" Text="Male" />
        </asp:RadioButtonList>
        <p><asp:Label ID="GenerationLabel" runat="server" AssociatedControlID="Generation" Text="Generation:" /> <asp:DropDownList ID="Generation" runat="server" /></p>
        <p><asp:Label ID="AddressLabel" runat="server" AssociatedControlID="Address" Text="Address:" /> <asp:TextBox ID="Address" runat="server" /></p>
        <p><asp:Button ID="SubmitButton" runat="server" Text="Submit" OnClick="SubmitButton_Click" /> <a href="ViewStudents.aspx">Back to the students</a></p>
    </form>
</body>
</html>
