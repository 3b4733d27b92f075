/*
 * A SharePoint field type whose rendering goes to a CountryDropDownListFieldControl; each read of
 * FieldRenderingControl creates a new control, while both constructors just pass their arguments
 * to SPField.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace AdvancedDropDownList
{
    public class CountryDropDownListField : SPField
    {
        public CountryDropDownListField(SPFieldCollection fields, string fieldName) :
            base(fields, fieldName) { }

        public CountryDropDownListField(SPFieldCollection fields, string typeName, string displayName) :
            base(fields, typeName, displayName) { }

        public override BaseFieldControl FieldRenderingControl
        {
            get
            {
                BaseFieldControl control = new CountryDropDownListFieldControl();

                // The internal name, not the display name, ties the control to this field.
                control.FieldName = InternalName;

                return control;
            }
        }
    }
}
