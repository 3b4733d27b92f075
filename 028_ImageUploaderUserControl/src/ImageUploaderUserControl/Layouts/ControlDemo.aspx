<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImageUploaderUserControl.Layouts.ControlDemo" %>
<%@ Register TagPrefix="uc" TagName="ImageUploaderUserControl" Src="~/_CONTROLTEMPLATES/ImageUploaderUserControl/ImageUploaderUserControl.ascx" %>
<%@ Register TagPrefix="cc" Namespace="UserAndCustomControl.CustomControl" Assembly="Parts" %>
<html>
<head><title>Control Demo</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <uc:ImageUploaderUserControl ID="PictureUploader" runat="server" />
        <cc:ImageViewerCustomControl ID="ImageViewer" runat="server" />
    </form>
</body>
</html>
