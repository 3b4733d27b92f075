/*
 * Validates sandboxed solutions. ValidateSolution runs the base check and then rejects any package
 * whose file location begins with "FailValidation", ignoring case. A rejected package gets a
 * message and a link to the error page. Every other package, and every assembly checked by
 * ValidateAssembly, is marked valid after the base method runs.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.UserCode;
using System;
using System.Runtime.InteropServices;

namespace CustomSolutionValidator
{
    [Guid("45861A3A-71FB-438C-9B60-DA57DE2F94ED")]
    class CustomSolutionValidator : SPSolutionValidator
    {
        private const string validatorName = "Custom Solution Validator";

        /// <summary>
        /// Leaves the validator unnamed and its Signature unset; only the other constructor does
        /// both.
        /// </summary>
        public CustomSolutionValidator()
        {
        }

        public CustomSolutionValidator(SPUserCodeService userCodeService)
            : base(validatorName, userCodeService)
        {
            this.Signature = 2222;
        }

        public override void ValidateSolution(SPSolutionValidationProperties properties)
        {
            base.ValidateSolution(properties);
            // For example, "failvalidation_demo.wsp" is rejected, while "Demo_FailValidation.wsp"
            // passes because only the prefix is tested.
            if (properties.PackageFile.Location.StartsWith("FailValidation", StringComparison.CurrentCultureIgnoreCase))
            {
                properties.ValidationErrorMessage = "Sorry, your solution failed Validation.";
                // Relative path of the page served by CustomValidationError, shown to users
                // alongside the message.
                properties.ValidationErrorUrl = "/_layouts/CustomSolutionValidator/CustomValidationError.aspx";
                properties.Valid = false;
            }
            else
            {
                properties.Valid = true;
            }
        }

        public override void ValidateAssembly(SPSolutionValidationProperties properties, SPSolutionFile assembly)
        {
            base.ValidateAssembly(properties, assembly);
            // Overwrites whatever the base call set, so no single assembly causes rejection here.
            properties.Valid = true;
        }
    }
}
