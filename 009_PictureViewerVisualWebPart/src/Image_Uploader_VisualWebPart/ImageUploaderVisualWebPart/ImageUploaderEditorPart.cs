/*
 * Lets an editor pick, from a drop-down, which picture library the image uploader web part uses,
 * stored in the part's shared PictureLibraryName property. CreateChildControls builds the list. At
 * pre-render it is filled with the titles of the picture libraries in the site collection's root
 * web, and SyncChanges then selects the part's current name. ApplyChanges writes the chosen title
 * back to the part.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint;

namespace ImageUploaderVisualWebPart
{
    public class ImageUploaderEditorPart : EditorPart
    {
        DropDownList pictureLibraryList;

        public ImageUploaderEditorPart()
        {
            Title = "Image Viewer Configuration";
        }

        protected override void CreateChildControls()
        {
            pictureLibraryList = new DropDownList();
            Controls.Add(new LiteralControl("Select Picture Library"));
            Controls.Add(pictureLibraryList);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The list is filled only while it is empty. On postbacks its items come back from
            // view state, so only the selection is refreshed from the part.
            if (pictureLibraryList.Items.Count == 0)
            {
                var rootWeb = SPContext.Current.Site.RootWeb;
                foreach (SPList list in rootWeb.Lists)
                {
                    var pictureLibrary = list as SPPictureLibrary;
                    if (pictureLibrary != null)
                    {
                        // Each item's text and value are both the title, so ApplyChanges stores a
                        // library title, not an ID or URL.
                        pictureLibraryList.Items.Add(pictureLibrary.Title);
                    }
                }
                SyncChanges();
            }
            else
            {
                
                SyncChanges();
            }
        }

        public override void SyncChanges()
        {
            ImageUploaderVisualWebPart part = WebPartToEdit as ImageUploaderVisualWebPart;
            if (part != null)
            {
                try
                {
                    // Any exception from this setter, such as for a stored name that is not in the
                    // list, is ignored, which leaves the selection as it was.
                    pictureLibraryList.SelectedValue = part.PictureLibraryName;
                }
                catch { }
            }
        }

        public override bool ApplyChanges()
        {
            ImageUploaderVisualWebPart part = WebPartToEdit as ImageUploaderVisualWebPart;
            if (part != null)
            {
                part.PictureLibraryName = pictureLibraryList.SelectedValue;
            }
            return true;
        }
    }
}
