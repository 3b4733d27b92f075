/*
 * Layouts page code-behind whose empty load handler adds no server-side behavior.
 */
using Microsoft.SharePoint.WebControls;
using System;
using UserAndCustomControl.CustomControl;

namespace ImageUploaderUserControl.Layouts
{
    public partial class ControlDemo : LayoutsPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
