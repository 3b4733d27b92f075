<%@ Control Language="C#" AutoEventWireup="true" Inherits="HelloWorldFarm.HelloWorldVWP.HelloWorldVWPUserControl" %>
<asp:Label ID="lblHelloWorld" runat="server" Text="Hello World - My first visual web part in SharePoint 2010" />
