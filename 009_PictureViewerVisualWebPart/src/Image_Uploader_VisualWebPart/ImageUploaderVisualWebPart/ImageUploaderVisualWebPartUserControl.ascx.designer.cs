namespace ImageUploaderVisualWebPart
{
    public partial class ImageUploaderVisualWebPartUserControl
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.FileUpload FileUpload1;

        protected global::System.Web.UI.WebControls.Button ButtonUpload;

        protected global::System.Web.UI.WebControls.Label LabelUploadResult;
    }
}
