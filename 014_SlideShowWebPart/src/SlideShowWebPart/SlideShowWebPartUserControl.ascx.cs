/*
 * Shows a slide show of images from a picture library in the site collection's root web. Next,
 * back and a timer tick move through the images. The current index is kept in ViewState across
 * postbacks: Page_Load restores it, the event handlers change it, DisplayImage wraps it and
 * renders that picture, and OnPreRender saves it again and applies the timer interval. Play/pause
 * starts or stops the timer, and reads its state from the button's current image.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using Microsoft.SharePoint;

namespace SlideShowWebPart.SlideShowWebPart
{
    public partial class SlideShowWebPartUserControl : UserControl
    {
        # region fields
        /// <summary>
        /// Zero-based index into the library's Items, kept in ViewState. Handlers may push it one
        /// past either end, and DisplayImage then wraps it.
        /// </summary>
        private int currentImageID;
        #endregion

        #region methods
        protected void Page_Load(object sender, EventArgs e)
        {
            // The first request shows image 0. On postback the index is only restored here,
            // because click and tick handlers run after Page_Load and change the restored value.
            if (!this.Page.IsPostBack)
            {
                currentImageID = 0;
                DisplayImage();
            }
            else
            {
                // If the stored text does not parse, TryParse sets the index to 0.
                if (this.ViewState["CurrentImageID"] != null)
                    int.TryParse(this.ViewState["CurrentImageID"].ToString(), out currentImageID);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Saved at PreRender, after the event handlers, so the next postback gets the index
            // they left.
            this.ViewState["CurrentImageID"] = currentImageID;
            ImageTransitionTimer.Interval = TimerInterval;
        }

        #region properties
        public String PictureLibraryName { get; set; }              // Lista de imagenes

        public int TimerInterval { get; set; }                      // Intervalo de tiempo    
        #endregion

        protected void ImageTransitionTimer_Tick(object sender, EventArgs e)
        {
            // Wrap-around past the last image happens in DisplayImage.
            currentImageID++;
            DisplayImage();
        }

        protected void ImageButtonNext_Click(object sender, ImageClickEventArgs e)
        {
            currentImageID++;
            DisplayImage();
        }

        protected void ImageButtonBack_Click(object sender, ImageClickEventArgs e)
        {
            currentImageID--;
            DisplayImage();
        }

        /// <summary>
        /// Does nothing when no library name is set. Any exception resets the index to 0.
        /// </summary>
        private void DisplayImage()
        {
            if (!string.IsNullOrEmpty(PictureLibraryName))
            {
                try
                {
                    // The library is looked up in the root web of the current site collection, not
                    // the current subsite.
                    SPWeb web = SPContext.Current.Site.RootWeb;             // Sitio raíz de la colección actual
                    SPPictureLibrary pictureLibrary = web.GetList(PictureLibraryName) as SPPictureLibrary;  // Trae las imagenes del directorio enviado
                    if (pictureLibrary != null)
                    {
                        // Valida si la imagen a visualizar esta fuera de la lista del directorio
                        if (currentImageID == pictureLibrary.ItemCount)
                            currentImageID = 0;
                        // With 5 items, index 5 becomes 0 and index -1 becomes 4. Only these exact
                        // edges wrap.
                        if (currentImageID < 0)
                            currentImageID = pictureLibrary.ItemCount - 1;

                        if (pictureLibrary != null)
                        {
                            // Carga la imagen actual
                            Image1.ImageUrl = web.Url + "/" + pictureLibrary.Items[currentImageID].Url;
                            Image1.Visible = true;

                            // Valida la altura y anchura máxima de la imagen
                            int pictureHeight, pictureWidth;
                            int.TryParse(pictureLibrary.Items[currentImageID]["Picture Height"].ToString(), out pictureHeight);
                            int.TryParse(pictureLibrary.Items[currentImageID]["Picture Width"].ToString(), out pictureWidth);
                            // Scales so the longer side is 200 px and keeps the aspect ratio,
                            // using integer division. For example, 400x300 becomes 200x150, and
                            // the top margin below is (200-150)/2 = 25 px, which centers it
                            // vertically in a 200 px box. Images no larger than 200 px keep their
                            // size.
                            if (pictureWidth > 200 || pictureHeight > 200)
                            {
                                if (pictureWidth > pictureHeight)
                                {
                                    Image1.Width = 200;
                                    Image1.Height = (pictureHeight * 200) / pictureWidth;
                                }
                                else
                                {
                                    Image1.Height = 200;
                                    Image1.Width = (pictureWidth * 200) / pictureHeight;
                                }

                            }
                            else
                            {
                                Image1.Width = pictureWidth;
                                Image1.Height = pictureHeight;


                            }
                            // Valida la poscición de la imagen
                            PanelTopMargin.Height = new Unit((200 - Image1.Height.Value) / 2, UnitType.Pixel);
                        }
                    }
                }
                catch { currentImageID = 0; }
            }
        }

        protected void ImageButtonPlayPause_Click(object sender, ImageClickEventArgs e)
        {
            // Any image other than pause.jpg counts as paused, so a click starts the timer. The
            // comparison ignores case.
            if (Path.GetFileName(ImageButtonPlayPause.ImageUrl).ToLower().Equals("pause.jpg"))
            {
                ImageTransitionTimer.Enabled = false;
                // Invierte el Boton
                ImageButtonPlayPause.ImageUrl = "~/_layouts/images/SlideShowWebPart/play.jpg";
            }
            else
            {
                ImageTransitionTimer.Enabled = true;
                // Invierte el Boton
                ImageButtonPlayPause.ImageUrl = "~/_layouts/images/SlideShowWebPart/pause.jpg";
            }
        }

        #endregion
    }
}
