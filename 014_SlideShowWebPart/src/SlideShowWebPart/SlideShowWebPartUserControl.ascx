<%@ Control Language="C#" AutoEventWireup="true" Inherits="SlideShowWebPart.SlideShowWebPart.SlideShowWebPartUserControl" %>
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
    <ContentTemplate>
        <asp:Timer ID="ImageTransitionTimer" runat="server" OnTick="ImageTransitionTimer_Tick" />
        <asp:Panel ID="PanleMainContainer" runat="server" Width="200px">
            <asp:Panel ID="PanelImageContainer" runat="server" Width="200px" Height="200px" HorizontalAlign="Center">
                <asp:Panel ID="PanelTopMargin" runat="server" />
                <asp:Image ID="Image1" runat="server" Visible="false" />
            </asp:Panel>
            <asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1">
                <ProgressTemplate>Loading...</ProgressTemplate>
            </asp:UpdateProgress>
            <asp:ImageButton ID="ImageButtonBack" runat="server" AlternateText="Back" ImageUrl="~/_layouts/images/SlideShowWebPart/back.jpg" OnClick="ImageButtonBack_Click" />
            <asp:ImageButton ID="ImageButtonPlayPause" runat="server" AlternateText="Play/Pause" ImageUrl="~/_layouts/images/SlideShowWebPart/pause.jpg" OnClick="ImageButtonPlayPause_Click" />
            <asp:ImageButton ID="ImageButtonNext" runat="server" AlternateText="Next" ImageUrl="~/_layouts/images/SlideShowWebPart/next.jpg" OnClick="ImageButtonNext_Click" />
        </asp:Panel>
    </ContentTemplate>
</asp:UpdatePanel>
