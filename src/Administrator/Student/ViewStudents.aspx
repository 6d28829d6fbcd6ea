<%@ Page Language="C#" Inherits="Administrator_Student_ViewStudents" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Students</title>
</head>
<body>
    <form id="ViewStudentsForm" runat="server">
        <h1>Students</h1>
        <p><a href="AddNewUser.aspx">Add a student</a></p>
        <asp:Label ID="ErrorMessage" runat="server" Visible="false" EnableViewState="false" />
        <p>
            <asp:Repeater ID="FilteringUI" runat="server" OnItemCommand="FilteringUI_ItemCommand">
                <ItemTemplate><asp:LinkButton ID="Initial" runat="server" Text='<%# Container.DataItem %>' CommandName='<%# Container.DataItem %>' /></ItemTemplate>
                <SeparatorTemplate> | </SeparatorTemplate>
            </asp:Repeater>
        </p>
        <asp:Label ID="NoticeMessage" runat="server" Visible="false" EnableViewState="false" />
        <asp:GridView ID="Students" runat="server" AutoGenerateColumns="false" OnRowDataBound="Students_RowDataBound" OnRowDeleting="Students_RowDeleting">
            <Columns>
                <asp:TemplateField HeaderText="NIM">
                    <ItemTemplate><asp:Label ID="NIMLabel" runat="server" Text='<%# Eval("NIM") %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="FirstName" HeaderText="First name" />
                <asp:BoundField DataField="LastName" HeaderText="Last name" />
                <asp:BoundField DataField="Generation" HeaderText="Generation" />
                <asp:TemplateField>
                    <ItemTemplate><a href='StudentInformation.aspx?user=<%# Eval("NIM") %>'>Open</a></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <p>
            <asp:LinkButton ID="lnkFirst" runat="server" Text="First" OnClick="lnkFirst_Click" />
            <asp:LinkButton ID="lnkPrev" runat="server" Text="Prev" OnClick="lnkPrev_Click" />
            <asp:LinkButton ID="lnkNext" runat="server" Text="Next" OnClick="lnkNext_Click" />
            <asp:LinkButton ID="lnkLast" runat="server" Text="Last" OnClick="lnkLast_Click" />
        </p>
    </form>
</body>
</html>
