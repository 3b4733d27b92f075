/*
 * Saves the posted file's bytes into the "MyPictureLibrary" picture library of the current site
 * collection's root web when the upload button is clicked. The label then shows success or the
 * exception message; Page_Load does nothing.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace UserAndCustomControl.ControlTemplates
{
    public partial class ImageUploaderUserControl : UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void ButtonUpload_Click(object sender, EventArgs e)
        {
            try
            {
                SPWeb web = SPContext.Current.Site.RootWeb;
                SPPictureLibrary myPictureLibrary = web.GetList("MyPictureLibrary") as SPPictureLibrary;

                byte[] contents = FileUpload1.FileBytes;
                // Path.GetFileName keeps only the bare name when a browser sends a full
                // client-side path.
                string fileName = Path.GetFileName(FileUpload1.PostedFile.FileName);
                // Passing true overwrites any file that already has this name.
                SPFile myPhoto = myPictureLibrary.RootFolder.Files.Add(fileName, contents, true);
                myPhoto.Update();

                LabelUploadResult.Text = "Upload Successful!";
            }
            catch (Exception ex)
            {
                LabelUploadResult.Text = "Upload Failed:" +ex.Message;
            }
            
        }
    }
}
