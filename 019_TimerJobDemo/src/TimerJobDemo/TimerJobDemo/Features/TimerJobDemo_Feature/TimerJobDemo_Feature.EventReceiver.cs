/*
 * Adds a timer job to the web application this feature is activated on, and deletes it on
 * deactivation. Removal looks the job up by the name "TimerJobDemo", so the job must carry that
 * name.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WebControls;

namespace TimerJobDemo.Features.TimerJobDemo_Feature
{
    /// <summary>
    /// This class handles events raised during feature activation and deactivation.
    /// </summary>

    [Guid("f45870e6-5b74-4244-b61c-e4e2a2be99ea")]
    public class TimerJobDemo_FeatureEventReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWebApplication webApp = properties.Feature.Parent as SPWebApplication;
            TimerJobDemo job = new TimerJobDemo(webApp);
            // Runs every five minutes, and may start at any second (0 to 59) of the scheduled
            // minute.
            job.Schedule=new SPMinuteSchedule{BeginSecond=0,EndSecond=59,Interval=5};
            // Saves the job definition; until then it exists only in memory.
            job.Update();
        }


        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            SPWebApplication webApp = properties.Feature.Parent  as SPWebApplication;
            foreach (SPJobDefinition job in webApp.JobDefinitions)
            {
                if (job.Name == "TimerJobDemo")
                {
                    job.Delete();
                    // Stops at the first match, so enumeration does not go on after Delete.
                    break;
                }

            }

        }
    }
}
