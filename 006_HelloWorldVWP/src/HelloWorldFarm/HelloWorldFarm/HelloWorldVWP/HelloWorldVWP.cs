/*
 * Renders the web part by loading a user control from a fixed virtual path and adding it as the
 * part's child control.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;

namespace HelloWorldFarm.HelloWorldVWP
{
    [ToolboxItemAttribute(false)]
    public class HelloWorldVWP : WebPart
    {
        private const string _ascxPath = @"~/_CONTROLTEMPLATES/HelloWorldFarm/HelloWorldVWP/HelloWorldVWPUserControl.ascx";

        protected override void CreateChildControls()
        {
            // The tilde path resolves against the web application root when the control loads.
            Control control = Page.LoadControl(_ascxPath);
            Controls.Add(control);
        }
    }
}
