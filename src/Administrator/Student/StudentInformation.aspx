<%@ Page Language="C#" Inherits="Administrator_Student_StudentInformation" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Student information</title>
</head>
<body>
    <form id="StudentInformationForm" runat="server">
        <h1>Student information</h1>
        <asp:Label ID="ErrorMessage" runat="server" Visible="false" EnableViewState="false" />
        <p><asp:Label ID="NIMLabel" runat="server" AssociatedControlID="NIM" Text="NIM:" /> <asp:Label ID="NIM" runat="server" /></p>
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
        <p><asp:Label ID="ApprovedLabel" runat="server" AssociatedControlID="IsApproved" Text="Approved:" /> <asp:CheckBox ID="IsApproved" runat="server" AutoPostBack="true" OnCheckedChanged="IsApproved_CheckedChanged" /></p>
        <p><asp:Label ID="AccountCreatedLabel" runat="server" Text="Account created:" /> <asp:Label ID="AccountCreated" runat="server" /></p>
        <p><asp:Label ID="LastPasswordChangedDateLabel" runat="server" Text="Password last changed:" /> <asp:Label ID="LastPasswordChangedDate" runat="server" /></p>
        <p><asp:Label ID="NewPasswordLabel" runat="server" AssociatedControlID="NewPassword" Text="New password:" /> <asp:TextBox ID="NewPassword" runat="server" TextMode="Password" /></p>
        <p><asp:Label ID="NewPasswordConfirmLabel" runat="server" AssociatedControlID="NewPasswordConfirm" Text="Confirm the new password:" /> <asp:TextBox ID="NewPasswordConfirm" runat="server" TextMode="Password" /></p>
        <p>
            <asp:Label ID="LockedOutLabel" runat="server" Text="This account is locked out. Last locked out:" />
            <asp:Label ID="LastLockedOutDateLabel" runat="server" />
            <asp:Button ID="UnlockUserButton" runat="server" Text="Unlock" OnClick="UnlockUserButton_Click" />
        </p>
        <p>
            <asp:Button ID="UpdateUser" runat="server" Text="Update" OnClick="UpdateUser_Click" />
            <asp:Button ID="CancelUpdate" runat="server" Text="Cancel" OnClick="CancelUpdate_Click" />
        </p>
    </form>
</body>
</html>
