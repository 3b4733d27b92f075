/*
 * Shows each item of a picture library on the current site collection's root web as an image
 * inside one bordered panel. Any exception while building appears as its message text after
 * whatever was already added.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System;
using System.Drawing;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace UserAndCustomControl.CustomControl
{
    public class ImageViewerCustomControl: Control
    {
        protected override void CreateChildControls()
        {
            try
            {
                SPWeb web = SPContext.Current.Site.RootWeb;
                // The as cast yields null for a list that is not a picture library, so the loop
                // below throws and the catch reports it.
                SPPictureLibrary myPictureLibrary = web.GetList("MyPictureLibrary") as SPPictureLibrary;

                Panel panel = new Panel();
                panel.Width = 353;
                panel.BorderColor = Color.Gray;
                panel.BorderStyle = BorderStyle.Solid;
                panel.BorderWidth = 1;
                Controls.Add(panel);

                foreach (SPListItem item in myPictureLibrary.Items)
                {
                    System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                    // The image address joins the web URL and the item's web-relative path with a
                    // slash.
                    image.ImageUrl = web.Url + "/" + item.Url;
                    panel.Controls.Add(image);
                }
            }
            catch (Exception ex)
            {
                Controls.Add(new LiteralControl(ex.Message));
            }
           
        }
    }
}
