/*
 * Code-behind for a user control whose Page_Load handler does nothing.
 */
using System;

namespace CustomMasterPage.ControlTemplates.CustomMasterPage
{
    public class DelegateControlDemo : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {


        }
    }
}
