/*
 * Defines a web part whose only content is one label with a fixed greeting, created when ASP.NET
 * builds the part's child controls.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;
using System.ComponentModel;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;


namespace HelloWorldSandBoxed.HelloWorldWP
{
    /// <summary>
    /// Keeps this class out of the designer toolbox.
    /// </summary>
    [ToolboxItemAttribute(false)]
    public class HelloWorldWP : WebPart
    {
        protected override void CreateChildControls()
        {
            Label lblHelloWorld = new Label { Text = "Hello World - My first sandboxed solution in SharePoint 2010" };
            // Without this add, the label is never rendered.
            Controls.Add(lblHelloWorld);
        }
    }
}
