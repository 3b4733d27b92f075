/*
 * Renders one button whose click handler throws NotImplementedException, so clicking it makes the
 * postback fail with that exception.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;

namespace ExceptionThrowerWebPart.ExceptionThrowerWebPart
{
    [ToolboxItem(false)]
    public class ExceptionThrowerWebPart : WebPart
    {
        Button buttonThrowException;

        protected override void CreateChildControls()
        {
            buttonThrowException = new Button();

            buttonThrowException.Text = "Throw Exception";

            buttonThrowException.Click += new EventHandler(buttonThrowException_Click);

            // The button must be in Controls to render and raise its Click event on postback.
            Controls.Add(buttonThrowException);

            base.CreateChildControls();
        }

        private void buttonThrowException_Click(object sender, EventArgs e)
        {
            // Nothing here catches this, so it leaves the postback's event handling.
            throw new NotImplementedException();
        }
    }
}
