/*
 * Adds a custom sitemap provider entry to the web application's web.config when the feature is
 * activated, and removes it when the feature is deactivated. Activation builds one modification,
 * tags it with the feature definition id as its owner, and adds it to the web service's
 * modification collection. It then saves the collection and applies it to web.config. Deactivation
 * finds the entry by that same owner string and reverses the same three steps.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace ModifyingWebConfig.Features.ModifyingWebConfigFeature
{
    /// <summary>
    /// This class handles events raised during feature activation and deactivation.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("ec40b167-00a1-45d9-82ec-903804662f4d")]
    public class ModifyingWebConfigFeatureEventReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWebApplication webApplication = properties.Feature.Parent as SPWebApplication;
            SPWebService webService = webApplication.WebService;
            SPWebConfigModification webConfigModification = new SPWebConfigModification();

            webConfigModification.Path = @"configuration/system.web/siteMap/providers";

            // Name is the XPath, relative to Path, that locates the node Value creates, and its
            // three attribute tests match Value's attributes. EnsureChildNode uses it to find the
            // node that Value adds.
            webConfigModification.Name = 
                @"add[@name='CustomSiteMapProvider1'][@siteMapFile='_layouts/DelegateControlDemo/custom.sitemap'][@type='Microsoft.SharePoint.Navigation.SPXmlContentMapProvider, Microsoft.SharePoint, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c']";

            webConfigModification.Sequence = 0;
            // FeatureDeactivating looks up the entry to remove by this same id string.
            webConfigModification.Owner = properties.Feature.DefinitionId.ToString();
            webConfigModification.Type = SPWebConfigModification.SPWebConfigModificationType.EnsureChildNode;
            
            webConfigModification.Value = 
                @"<add name='CustomSiteMapProvider1' siteMapFile='_layouts/DelegateControlDemo/custom.sitemap' type='Microsoft.SharePoint.Navigation.SPXmlContentMapProvider, Microsoft.SharePoint, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c' />";
            
            // Add only changes the in-memory collection. Update saves it, and
            // ApplyWebConfigModifications then writes the saved entries into web.config, so the
            // three calls must run in this order.
            webService.WebConfigModifications.Add(webConfigModification);
            webService.Update();
            webService.ApplyWebConfigModifications();
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            SPWebConfigModification webConfigModification = null;
            SPWebApplication webApplication = properties.Feature.Parent as SPWebApplication;
            SPWebService webService = webApplication.WebService;
            Collection<SPWebConfigModification> webConfigModCollection = webService.WebConfigModifications;

            // The loop stops at the first entry with this owner, so each deactivation removes at
            // most one matching entry.
            foreach (SPWebConfigModification modification in webConfigModCollection)
            {
                if (modification.Owner == properties.Feature.DefinitionId.ToString())
                {
                    webConfigModification = modification;
                    break;
                }
            }

            // This uses the same remove, save and apply order as activation, so the removal
            // reaches web.config.
            webService.WebConfigModifications.Remove(webConfigModification);
            webService.Update();
            webService.ApplyWebConfigModifications();
        }
    }
}
