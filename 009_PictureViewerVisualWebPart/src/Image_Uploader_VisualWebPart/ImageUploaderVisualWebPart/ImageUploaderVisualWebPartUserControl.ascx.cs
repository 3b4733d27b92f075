/*
 * Saves the file posted through FileUpload1 into the root folder of the configured picture library
 * in the site collection's root web. It then reports success, or the error text, in
 * LabelUploadResult.
 */
using Microsoft.SharePoint;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;

namespace ImageUploaderVisualWebPart
{
    public partial class ImageUploaderVisualWebPartUserControl : UserControl
    {
        public string PictureLibraryName { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        protected void ButtonUpload_Click(object sender, EventArgs e)
        {
            try
            {
                var rootWeb = SPContext.Current.Site.RootWeb;
                // The library is looked up by title. If the list is not a picture library, the
                // cast gives null and the next access throws, which ends in the failure message.
                var pictureLibrary = rootWeb.Lists[PictureLibraryName] as SPPictureLibrary;

                byte[] fileBytes = FileUpload1.FileBytes;
                string fileName = System.IO.Path.GetFileName(FileUpload1.PostedFile.FileName);
                // The true argument overwrites an existing file of the same name.
                var file = pictureLibrary.RootFolder.Files.Add(fileName, fileBytes, true);
                file.Update();

                LabelUploadResult.Text = "Upload Successful!";
            }
            catch (Exception ex)
            {
                LabelUploadResult.Text = "Upload Failed:" + ex.Message;
            }

        }
    }
}
