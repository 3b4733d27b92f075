/*
 * Shows a SharePoint slide show built from two shared settings: a picture library name and a timer
 * interval. When both are set, it loads a user control from a fixed template path and passes both
 * values to it. Otherwise it shows a text message for each setting that is missing.
 */
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using System.ComponentModel;

namespace SlideShowWebPart.SlideShowWebPart
{
    [ToolboxItemAttribute(false)]
    public class SlideShowWebPart : WebPart
    {
        private const string _ascxPath = @"~/_CONTROLTEMPLATES/SlideShowWebPart/SlideShowWebPart/SlideShowWebPartUserControl.ascx";

        /// <summary>
        /// Shared personalization stores one value for every user of the page, and WebBrowsable
        /// lets editors set it in the property pane.
        /// </summary>
        [WebBrowsable, Category("SlideShow Settings"), Personalizable(PersonalizationScope.Shared)]
        public string PictureLibraryName { get; set; }      // Lista de imagenes

        [WebBrowsable, Category("SlideShow Settings"), Personalizable(PersonalizationScope.Shared)]
        public int TimerInterval { get; set; }              // Intervalo de tiempo    

        protected override void CreateChildControls()
        {
            // An unset interval stays at 0, the int default, so a new part goes to the message
            // branch.
            if (TimerInterval > 0 && !string.IsNullOrEmpty(PictureLibraryName))
            {

                SlideShowWebPartUserControl control = this.Page.LoadControl(_ascxPath) as SlideShowWebPartUserControl;
                control.PictureLibraryName = PictureLibraryName;
                control.TimerInterval = TimerInterval;

                this.Controls.Add(control);

            }
            else
            {
                // The two checks are separate, so when neither setting is configured, both
                // messages appear.
                if (TimerInterval <= 0)
                    this.Controls.Add(new LiteralControl("Please configure a value greate than 0 for timer<br/>"));
                if (string.IsNullOrEmpty(PictureLibraryName))
                    this.Controls.Add(new LiteralControl("Please configure a picture library<br/>"));
            }

        }
    }
}
