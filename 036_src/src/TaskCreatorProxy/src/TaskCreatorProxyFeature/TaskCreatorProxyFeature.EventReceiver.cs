using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.UserCode;

namespace TaskCreatorProxy.Features.TaskCreatorProxyFeature
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("052577f3-7d93-4083-9ea9-39a4c29e48d0")]
    public class TaskCreatorProxyFeatureEventReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The type name string must match TaskCreationOperation's namespace and class exactly;
            // renaming either without updating it breaks the registration.
            SPProxyOperationType operationType = new SPProxyOperationType(typeof(TaskCreationOperation).Assembly.FullName, "TaskCreatorProxy.TaskCreationOperation");
            SPUserCodeService userCodeService = SPUserCodeService.Local;
            userCodeService.ProxyOperationTypes.Add(operationType);
            // Without Update the added operation type is not persisted for the user code service.
            userCodeService.Update();
             
        }
    }
}
