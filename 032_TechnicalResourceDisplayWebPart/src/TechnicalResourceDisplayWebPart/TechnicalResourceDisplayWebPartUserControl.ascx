<%@ Control Language="C#" AutoEventWireup="true" Inherits="SearchDemo.TechnicalResourceDisplayWebPart.TechnicalResourceDisplayWebPartUserControl" %>
<asp:DataList ID="dataList1" runat="server">
    <ItemTemplate>
        <a href="<%# Eval("Path") %>"><%# Eval("Title") %></a> <%# Eval("Path") %>
    </ItemTemplate>
</asp:DataList>
