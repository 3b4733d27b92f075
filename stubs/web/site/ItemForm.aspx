<%@ Page Language="C#" Inherits="WebFrontEnd.ItemForm" %>
<%-- Stand-in for SharePoint's list item form (DispForm/EditForm): see WebFrontEnd.ItemForm. --%>
<html>
<head><title>Item Form</title></head>
<body>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="Fields" runat="server" />
        <asp:Button ID="Save" runat="server" Text="Save" />
    </form>
</body>
</html>
