/*
 * Registers the custom validator with the local user code service when the feature activates. It
 * removes the validator by Id when the feature deactivates.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace CustomSolutionValidator.Features.Feature1
{
    [Guid("ad505974-850f-4bc6-9d99-9499f10e1cf4")]
    public class Feature1EventReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPUserCodeService userCodeService = SPUserCodeService.Local;
            // Passing the service to the constructor names the validator and sets its Signature
            // before it is added.
            CustomSolutionValidator validator = new CustomSolutionValidator(userCodeService);
            userCodeService.SolutionValidators.Add(validator);
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            SPUserCodeService userCodeService = SPUserCodeService.Local;
            // A fresh instance is built only to obtain the Id that Remove needs.
            CustomSolutionValidator validator = new CustomSolutionValidator(userCodeService);
            userCodeService.SolutionValidators.Remove(validator.Id);
        }
    }
}
