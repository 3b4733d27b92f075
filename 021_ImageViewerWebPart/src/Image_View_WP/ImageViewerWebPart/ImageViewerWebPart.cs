/*
 * Web part that renders every item of one configured picture library as an image inside a bordered
 * panel. The library is named by a shared personalizable title property, set through the editor
 * part it registers or the standard property grid. The library is looked up in the site
 * collection's root web each time child controls are built.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.IO;
using System.Collections.Generic;

namespace ImageViewerWebPart.ImageViewerWebPart
{
    [ToolboxItemAttribute(false)]
    public class ImageViewerWebPart : WebPart
    {
        private string _pictureLibraryName;

        [Category("Configuration")]
        [WebBrowsable(true)]
        [Personalizable(PersonalizationScope.Shared)]
        public string PictureLibraryName
        {
            get { return _pictureLibraryName; }
            set { _pictureLibraryName = value; }
        }

        protected override void CreateChildControls()
        {
            try
            {
                if (!string.IsNullOrEmpty(PictureLibraryName))
                {
                    // The title is looked up on the root web, the same place the editor part gets
                    // its choices; an unknown title makes the indexer throw, which the catch below
                    // turns into text.
                    SPWeb web = SPContext.Current.Site.RootWeb;
                    SPPictureLibrary pictureLibrary = web.Lists[PictureLibraryName] as SPPictureLibrary;

                    Panel imagePanel = new Panel();
                    imagePanel.Width = 353;
                    imagePanel.BorderColor = System.Drawing.Color.Gray;
                    imagePanel.BorderStyle = BorderStyle.Solid;
                    imagePanel.BorderWidth = 1;
                    Controls.Add(imagePanel);

                    foreach (SPListItem item in pictureLibrary.Items)
                    {
                        Image image = new Image();
                        // Item URLs are relative to the web, so a web URL W and an item URL
                        // Lib/a.jpg give W/Lib/a.jpg.
                        image.ImageUrl = web.Url + "/" + item.Url;
                        imagePanel.Controls.Add(image);
                    }
                }
                else
                {
                    Controls.Add(new LiteralControl("Please configure a picture library"));
                }
            }
            catch (Exception ex)
            {
                // Any failure adds the exception message as text instead of letting the page fail.
                Controls.Add(new LiteralControl(ex.Message));
            }
        }

        public override EditorPartCollection CreateEditorParts()
        {
            EditorPartCollection editorParts = base.CreateEditorParts();
            ImageViewerEditorPart pickerToolPart = new ImageViewerEditorPart();
            // The web part framework requires an ID on every editor part returned here.
            pickerToolPart.ID = "ImageViewerEditorPart";
            List<ImageViewerEditorPart> pickerToolParts = new List<ImageViewerEditorPart>();
            pickerToolParts.Add(pickerToolPart);
            return new EditorPartCollection(editorParts, pickerToolParts);
        }
    }
}
