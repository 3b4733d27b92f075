/*
 * Edits a SharePoint field through a drop-down of fixed country names, taken from the rendering
 * template named by DefaultTemplateName. CreateChildControls finds the list in that template and
 * binds the names; Value first calls EnsureChildControls so the list exists.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace AdvancedDropDownList
{
    public class CountryDropDownListFieldControl : BaseFieldControl
    {
        protected DropDownList countryDropDownList;

        public override object Value
        {
            get
            {
                EnsureChildControls();

                return countryDropDownList.SelectedValue;
            }
            set
            {
                EnsureChildControls();

                // A value that is not a string becomes null through the as cast.
                countryDropDownList.SelectedValue = value as string;
            }
        }

        protected override void CreateChildControls()
        {
            if (Field == null || ControlMode == SPControlMode.Display)
            {
                return;
            }

            base.CreateChildControls();

            // Lookup is by control ID, which must match the template's DropDownList.
            countryDropDownList = TemplateContainer.FindControl("countryDropDownList") as DropDownList;

            //bind a data source to the control such as a hard coded array of data items
            string[] dataSource = new string[] { "Australia", "Brazil", "Canada", "France", "Germany", "India", "Russia", "U.K.", "U.S.A." };

            countryDropDownList.DataSource = dataSource;

            // Binding plain strings gives each item the same text and value, so Value returns the
            // displayed name.
            countryDropDownList.DataBind();
        }

        protected override string DefaultTemplateName
        {
            get
            {
                return "CountryDropDownListTemplate";
            }
        }
    }
}
