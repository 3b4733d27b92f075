/*
 * Code-behind for the page that rejected solutions link to; Page_Load does nothing.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System;

namespace CustomSolutionValidator.Layouts.CustomSolutionValidator
{
    public class CustomValidationError : LayoutsPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {   
            
        }
    }
}
