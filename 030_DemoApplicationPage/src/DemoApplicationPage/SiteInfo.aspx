<%@ Page Language="C#" AutoEventWireup="true" Inherits="DemoApplicationPage.Layouts.DemoApplicationPage.SiteInfo" %>
<html>
<head><title>Site Info</title></head>
<body>
    <asp:Literal ID="LiteralInfo" runat="server" />
</body>
</html>
