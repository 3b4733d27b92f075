/*
 * A web part that lets a user upload an image into a configured picture library on the root web of
 * the current site collection. When a library name is set, CreateChildControls builds a file
 * picker, an Upload button and a result label, and wires the button to UploadImage. Otherwise it
 * shows only a prompt. Each upload method reads the posted file, adds it to the library's root
 * folder under its bare file name, and writes either a success text or the exception message into
 * the label. The other upload methods repeat this through a site and web reopened by ID, one also
 * setting AllowUnsafeUpdates and one first checking the form digest.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;

namespace ImageUploaderWebPart.ImageUploaderWebPart
{
    [ToolboxItemAttribute(false)]
    public class ImageUploaderWebPart : WebPart
    {
        /// <summary>
        /// These stay null unless a library name is configured, and every upload method
        /// dereferences fileUpload and labelUploadResult.
        /// </summary>
        private FileUpload fileUpload;
        private Button uploadButton;
        private Label labelUploadResult;

        string _pictureLibraryName;
        /// <summary>
        /// Personalizable with User scope lets each user store their own value, so whether the
        /// upload controls appear can differ from one user to another.
        /// </summary>
        [WebBrowsable(true), Personalizable(PersonalizationScope.User)]
        public string PictureLibraryName {
            get { return _pictureLibraryName; }
            set { _pictureLibraryName = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void CreateChildControls()
        {
            // A null or empty name yields only the prompt text: no button exists, so no upload can
            // be triggered.
            if (!String.IsNullOrEmpty(PictureLibraryName))
            {
                // Create upload button
                fileUpload = new FileUpload();
                uploadButton = new Button();
                uploadButton.Text = "Upload";
                // The handler must be attached while the controls are built on each request, so
                // the postback's Click event can find it.
                uploadButton.Click += new EventHandler(uploadButton_Click);
                labelUploadResult = new Label();

                Controls.Add(fileUpload);
                Controls.Add(uploadButton);
                Controls.Add(new LiteralControl("<br/>"));
                Controls.Add(labelUploadResult);
            }
            else
            {
                // No label is created on this path, so the upload methods must not run here.
                Controls.Add(new LiteralControl("Please configure a picture library"));
            }
        }

        private void uploadButton_Click(object sender, EventArgs e)
        {
            UploadImage();
        }

        private void UploadImage()
        {
            try
            {
                SPSite site = SPContext.Current.Site;
                SPWeb web = site.RootWeb;
                // GetList takes a server-relative URL. The "as" cast gives null for a list that is
                // not a picture library, and the Add call below then throws into the catch.
                SPPictureLibrary pictureLibrary = web.GetList(PictureLibraryName) as SPPictureLibrary;

                var fileBytes = fileUpload.FileBytes;
                // GetFileName keeps only the last path segment when a browser sends a full client
                // path, so "C:\pics\a.png" becomes "a.png".
                var fileName = System.IO.Path.GetFileName(fileUpload.PostedFile.FileName);
                // The true argument overwrites an existing file of the same name instead of
                // failing.
                var file = pictureLibrary.RootFolder.Files.Add(fileName, fileBytes, true);
                file.Update();
                labelUploadResult.Text = "Upload Successful!";
            }
            catch (Exception ex)
            {
                // No failure is rethrown; the user only sees the message text in the label.
                labelUploadResult.Text = "Upload Failed:" + ex.Message;
            }
        }

        private void UploadImageElevated()
        {
            try
            {
                // get the IDs from the current web
                Guid webID = SPContext.Current.Site.RootWeb.ID;
                Guid siteID = SPContext.Current.Site.ID;
                // Unlike the context objects used in UploadImage, this SPSite and the SPWeb below
                // are created here, so the using blocks dispose them.
                using (SPSite site = new SPSite(siteID))
                {
                    // open the web from the new site
                    using (SPWeb web = site.OpenWeb(webID))
                    {
                        SPPictureLibrary pictureLibrary = web.GetList(PictureLibraryName) as SPPictureLibrary;

                        var fileBytes = fileUpload.FileBytes;
                        var fileName = System.IO.Path.GetFileName(fileUpload.PostedFile.FileName);
                        var file = pictureLibrary.RootFolder.Files.Add(fileName, fileBytes, true);
                        file.Update();
                        labelUploadResult.Text = "Upload Successful!";
                    }
                }
            }
            catch (Exception ex)
            {
                labelUploadResult.Text = "Upload Failed:" + ex.Message;
            }
        }

        private void UploadImageElevatedWithUnsafeUpdates()
        {
            try
            {
                // get the IDs from the current web
                Guid webID = SPContext.Current.Site.RootWeb.ID;
                Guid siteID = SPContext.Current.Site.ID;
                using (SPSite site = new SPSite(siteID))
                {
                    // Open the web from the new site
                    using (SPWeb web = site.OpenWeb(webID))
                    {
                        SPPictureLibrary pictureLibrary = web.GetList(PictureLibraryName) as SPPictureLibrary;

                        var fileBytes = fileUpload.FileBytes;
                        var fileName = System.IO.Path.GetFileName(fileUpload.PostedFile.FileName);

                        // ensure unsafe updates is true.
                        web.AllowUnsafeUpdates = true;

                        // Add the file to the gallery
                        var file = pictureLibrary.RootFolder.Files.Add(fileName, fileBytes, true);
                        file.Update();
                        labelUploadResult.Text = "Upload Successful!";
                    }
                }
            }
            catch (Exception ex)
            {
                labelUploadResult.Text = "Upload Failed:" + ex.Message;
            }
        }

        private void UploadImageElevatedWithValidateFormDigest()
        {
            try
            {
                // When validation returns false, nothing is uploaded and the label is left
                // unchanged, with no message shown.
                if (SPUtility.ValidateFormDigest()) {
                    // get the IDs from the current web
                    Guid webID = SPContext.Current.Site.RootWeb.ID;
                    Guid siteID = SPContext.Current.Site.ID;
                    using (SPSite site = new SPSite(siteID))
                    {
                        // Open the web from the new site
                        using (SPWeb web = site.OpenWeb(webID))
                        {
                            SPPictureLibrary pictureLibrary = web.GetList(PictureLibraryName) as SPPictureLibrary;

                            var fileBytes = fileUpload.FileBytes;
                            var fileName = System.IO.Path.GetFileName(fileUpload.PostedFile.FileName);

                            // Add the file to the gallery
                            var file = pictureLibrary.RootFolder.Files.Add(fileName, fileBytes, true);
                            file.Update();
                            labelUploadResult.Text = "Upload Successful!";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                labelUploadResult.Text = "Upload Failed:" + ex.Message;
            }
        }

    }
}
