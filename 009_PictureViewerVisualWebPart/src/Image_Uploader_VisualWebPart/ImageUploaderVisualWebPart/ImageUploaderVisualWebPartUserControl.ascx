<%@ Control Language="C#" AutoEventWireup="true" Inherits="ImageUploaderVisualWebPart.ImageUploaderVisualWebPartUserControl" %>
<asp:Panel ID="Panel1" runat="server">
    <asp:FileUpload ID="FileUpload1" runat="server" />
    <asp:Button ID="ButtonUpload" runat="server" Text="Upload" OnClick="ButtonUpload_Click" />
    <br />
    <asp:Label ID="LabelUploadResult" runat="server" />
</asp:Panel>
