/*
 * Hosts the upload user control and carries the shared, personalizable name of the target picture
 * library, handing that name to the control when child controls are built. CreateEditorParts adds
 * the custom editor part, through which that name is chosen, after the default editor parts.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace ImageUploaderVisualWebPart
{
    [ToolboxItemAttribute(false)]
    public class ImageUploaderVisualWebPart : WebPart
    {
        // Visual Studio might automatically update this path when you change the Visual Web Part project item.
        private const string _ascxPath = @"~/_CONTROLTEMPLATES/ImageUploaderVisualWebPart/ImageUploaderVisualWebPart/ImageUploaderVisualWebPartUserControl.ascx";

        private ImageUploaderVisualWebPartUserControl userControl;

        private string _pictureLibraryName;

        [Category("Configuration")]
        [Personalizable(PersonalizationScope.Shared)]
        public string PictureLibraryName
        {
            get { return _pictureLibraryName; }
            set { _pictureLibraryName = value; }
        }

        protected override void CreateChildControls()
        {
            userControl = Page.LoadControl(_ascxPath) as ImageUploaderVisualWebPartUserControl;
            // The control reads this name only when an upload is clicked, so it has to be copied
            // here. A part that has never been configured passes its null name on unchanged.
            userControl.PictureLibraryName = PictureLibraryName; 
            Controls.Add(userControl);
        }


        public override EditorPartCollection CreateEditorParts()
        {
            EditorPartCollection partCollection = base.CreateEditorParts();
            ImageUploaderEditorPart part = new ImageUploaderEditorPart();
            // A fixed ID gives the editor part the same control identity on every request, so its
            // posted selection can be matched up on postback.
            part.ID = "ImageViewerEditorPart";
            List<EditorPart> newParts = new List<EditorPart>
            {
                part
            };
            return new EditorPartCollection(partCollection, newParts);
        }
    }
}
