using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;
using System.Web;

namespace ConnectedWebParts.ConfigurationProvider
{
    /// <summary>
    /// ConfigurationProvider that provides image configuration to a ConfigurationConsumer web part
    /// via a ConnectionPoint.
    /// </summary>
    [ToolboxItemAttribute(false)]
    public class ConfigurationProvider : WebPart, IConfigurationProvider
    {

        #region Exposed Properties
        // Name of picture library that contains image to display
        private string pictureLibraryName;

        /// <summary>
        /// Property to get or set the pictures library name
        /// </summary>
        [WebBrowsable]
        [Personalizable(PersonalizationScope.Shared)]
        [WebDisplayName("Picture Library")]
        [WebDescription("Top level site's picture library")]
        public string PictureLibraryName
        {
           get { return pictureLibraryName; }
           set { pictureLibraryName = value; }
        }


        // Name of image file to display
        private string imageFileName;
       
        /// <summary>
        /// Property to get or set the image filename
        /// </summary>
        [WebBrowsable]
        [Personalizable(PersonalizationScope.Shared)]
        [WebDisplayName("Image File")]
        [WebDescription("Name of image file to display")]
        public string ImageFileName
        {
           get { return imageFileName; }
           set { imageFileName = value; }
        }

        #endregion


        /// <summary>
        /// Override to build out child controls.
        /// Simply displays to the WebPart what library and file name is config
        /// Does not perform any validation that the picture library or file exists
        /// </summary>
        protected override void CreateChildControls()
        {
            // Check to make sure picture library is set
            if (string.IsNullOrEmpty(PictureLibraryName))
            {
                Controls.Add(new LiteralControl("Please configure a picture library<br/>"));
            }
            else
            {
                Controls.Add(new LiteralControl("Configured Picture Library:" + HttpUtility.HtmlEncode(PictureLibraryName) + "<br/>"));
            }

            // Check to make sure image filename is set
            if (string.IsNullOrEmpty(ImageFileName))
            {
                Controls.Add(new LiteralControl("Please configure a image library<br/>"));
            }
            else
            {
                Controls.Add(new LiteralControl("Configured Image File:" + HttpUtility.HtmlEncode(ImageFileName) + "<br/>"));
            }
        }


        /// <summary>
        /// Connection endpoint that will provde interface with image configuration
        /// </summary>
        [ConnectionProvider("Image Configuration", AllowsMultipleConnections = true)]
        public IConfigurationProvider ConfigurationProviderConnectionPoint()
        {
            return this;
        }
    }
}
