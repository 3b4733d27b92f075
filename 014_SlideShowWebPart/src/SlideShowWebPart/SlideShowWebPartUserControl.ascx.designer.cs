namespace SlideShowWebPart.SlideShowWebPart
{
    public partial class SlideShowWebPartUserControl
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.Timer ImageTransitionTimer;

        protected global::System.Web.UI.WebControls.Panel PanleMainContainer;

        protected global::System.Web.UI.WebControls.Panel PanelImageContainer;

        protected global::System.Web.UI.WebControls.Panel PanelTopMargin;

        protected global::System.Web.UI.WebControls.Image Image1;

        protected global::System.Web.UI.UpdateProgress UpdateProgress1;

        protected global::System.Web.UI.WebControls.ImageButton ImageButtonBack;

        protected global::System.Web.UI.WebControls.ImageButton ImageButtonPlayPause;

        protected global::System.Web.UI.WebControls.ImageButton ImageButtonNext;
    }
}
