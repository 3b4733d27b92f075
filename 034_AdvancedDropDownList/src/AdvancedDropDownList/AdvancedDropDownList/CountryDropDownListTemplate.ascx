<%@ Control Language="C#" %>
<%@ Register TagPrefix="SharePoint" Assembly="Microsoft.SharePoint" Namespace="Microsoft.SharePoint.WebControls" %>
<SharePoint:RenderingTemplate ID="CountryDropDownListTemplate" runat="server">
    <Template>
        <asp:DropDownList ID="countryDropDownList" runat="server" />
    </Template>
</SharePoint:RenderingTemplate>
