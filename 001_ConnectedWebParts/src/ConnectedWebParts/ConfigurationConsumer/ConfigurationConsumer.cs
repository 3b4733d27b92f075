using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;
using System.IO;
using System.Web;
using Microsoft.SharePoint;


namespace ConnectedWebParts.ConfigurationConsumer
{
    /// <summary>
    /// ConfigurationConsumer WebPart that utilizes the ConfigurationProvider
    /// </summary>
    [ToolboxItemAttribute(false)]
    public class ConfigurationConsumer : WebPart
    {
        // Image control to displayer config provided image url
        private Image imageDisplayer;
        private IConfigurationProvider configurationProvider;


        /// <summary>
        /// Connection endpoint that will provider interface with image configuration
        /// </summary>
        /// <param name="configurationProvider">image configuration provider</param>
        [ConnectionConsumer("Image Configuration", AllowsMultipleConnections = false)]
        public void ConfigurationProviderConnectionPoint(IConfigurationProvider configurationProvider)
        {
            // Stays null until a provider connects; OnPreRender reads null as "not connected".
            this.configurationProvider = configurationProvider;
        }

        /// <summary>
        /// Override to build out childe controls used by the WebPart
        /// </summary>
       protected override void CreateChildControls()
        {
            // Create our image control.
            imageDisplayer = new Image();
            // Starts hidden, so nothing renders when no provider is connected or no library item
            // matches.
            imageDisplayer.Visible = false;
            Controls.Add(imageDisplayer);
        }

         /// <summary>
         /// Override that provides opportunity to determine which image to display.
         /// </summary>
         /// <param name="e"></param>
         protected override void OnPreRender(EventArgs e)
         {
             // Check if we have a connected config provider
             if (configurationProvider != null)
             {
                // The library is looked up in the site collection's root web rather than the
                // current web, and the image URL is built from that root web's address.
                var web = SPContext.Current.Site.RootWeb;

                //Get a handle to the picture library
                SPPictureLibrary pictureLibrary = web.Lists.TryGetList(configurationProvider.PictureLibraryName) as SPPictureLibrary;

                // Check to make sure our picture library object is not null
                 if (pictureLibrary != null)
                 {
                    // Check each item in our library
                    foreach (SPListItem item in pictureLibrary.Items)
                    {
                        // Check to see if that image is the one that should be displayed
                        if (Path.GetFileName(item.Url).Equals(configurationProvider.ImageFileName, StringComparison.OrdinalIgnoreCase))
                        {
                            // Display it!!
                            imageDisplayer.ImageUrl = web.Url + "/" + item.Url;
                            imageDisplayer.Visible = true;
                            // The first item whose file name matches, ignoring case and folder,
                            // wins; later items with the same name are never shown.
                            break;
                        }

                    }
                 }

             }
             else
             {
                imageDisplayer.Visible = false;
             }

         }
    }
}
