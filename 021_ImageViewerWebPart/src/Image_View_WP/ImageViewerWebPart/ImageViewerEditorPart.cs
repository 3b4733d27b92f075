/*
 * Editor panel that lets a user choose which picture library the image viewer web part shows. It
 * lists the titles of the root web's picture libraries in a drop-down, preselects the part's
 * current library and writes the chosen title back when changes are applied.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace ImageViewerWebPart.ImageViewerWebPart
{
    public class ImageViewerEditorPart : EditorPart
    {
        private DropDownList pictureLibraryList;

        public ImageViewerEditorPart()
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

            // Items survive postbacks in view state, so the libraries are scanned only while the
            // list is still empty; both branches then preselect the saved library.
            if (pictureLibraryList.Items.Count == 0)
            {
                SPWeb web = SPContext.Current.Site.RootWeb;
                foreach (SPList list in web.Lists)
                {
                    if (list is SPPictureLibrary)
                    {
                        // The title serves as both text and value, and it is what the web part
                        // later uses to look the list up.
                        pictureLibraryList.Items.Add(list.Title);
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
            ImageViewerWebPart webPart = WebPartToEdit as ImageViewerWebPart;
            if (webPart != null)
            {
                try
                {
                    // Setting a value that is not among the items throws, and the empty catch
                    // leaves the current selection in place.
                    pictureLibraryList.SelectedValue = webPart.PictureLibraryName;
                }
                catch { }
            }
        }

        public override bool ApplyChanges()
        {
            ImageViewerWebPart webPart = WebPartToEdit as ImageViewerWebPart;
            if (webPart != null)
            {
                webPart.PictureLibraryName = pictureLibraryList.SelectedValue;
            }
            
            return true;
        }
    }
}
