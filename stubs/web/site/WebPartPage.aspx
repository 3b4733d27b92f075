<%@ Page Language="C#" Inherits="WebFrontEnd.WebPartPage" %>
<%-- Stand-in for a SharePoint web part page: the web parts named in the query string (see WebFrontEnd.WebPartPage). --%>
<%@ Register TagPrefix="wfe" Namespace="WebFrontEnd" Assembly="WebFrontEnd" %>
<html>
<head><title>Web Part Page</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <wfe:PartZone ID="Zone" runat="server" />
    </form>
</body>
</html>
