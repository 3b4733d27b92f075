/*
 * A web part that shows a user control by loading its .ascx file from a virtual path and adding it
 * to its own child controls.
 */
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;

namespace SearchDemo.TechnicalResourceDisplayWebPart
{
    /// <summary>
    /// Keeps this class out of the designer toolbox.
    /// </summary>
    [ToolboxItemAttribute(false)]
    public class TechnicalResourceDisplayWebPart : WebPart
    {
        private const string _ascxPath = 
          
           @"~/_CONTROLTEMPLATES/SearchDemo/TechnicalResourceDisplayWebPart/TechnicalResourceDisplayWebPartUserControl.ascx";

        protected override void CreateChildControls()
        {
            // If no file exists at this path, loading fails and the web part renders nothing.
            Control control =
                   Page.LoadControl(_ascxPath);
            Controls.Add(control);
        }
    }
}
