/*
 * User control the web part loads, exposing one label.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace HelloWorldFarm.HelloWorldVWP
{
    public class HelloWorldVWPUserControl : UserControl
    {
        protected Label lblHelloWorld;

        /// <summary>
        /// Empty, so the label keeps its markup text.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
