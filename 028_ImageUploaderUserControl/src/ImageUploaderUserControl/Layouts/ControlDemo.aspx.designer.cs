namespace ImageUploaderUserControl.Layouts
{
    public partial class ControlDemo
    {
        protected global::System.Web.UI.UserControl PictureUploader;

        protected global::UserAndCustomControl.CustomControl.ImageViewerCustomControl ImageViewer;
    }
}
