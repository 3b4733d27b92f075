/*
 * Adds one item to a site's "Tasks" list on behalf of the caller. TaskDetails carries the site
 * URL, task name and description, and Execute receives it as its argument. Execute opens the site,
 * adds the item and reports success as a boolean.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.UserCode;
using Microsoft.SharePoint.Administration;

namespace TaskCreatorProxy
{
    /// <summary>
    /// Class for Creation of a task.
    /// This class derives from SPProxyOperation.
    /// </summary>
    public class TaskCreationOperation : SPProxyOperation
    {
        public override object Execute(SPProxyOperationArgs args)
        {
            // The `as` cast gives null for a null argument or any other SPProxyOperationArgs type,
            // and both cases fall through to return false.
            TaskDetails taskDetailsObject = args as TaskDetails;
            if (taskDetailsObject != null)
            {


                // Both using blocks dispose the site and web, even when the method returns from
                // inside them.
                using (SPSite siteCollection = new SPSite(taskDetailsObject.SiteUrl))
                using (SPWeb site = siteCollection.OpenWeb())
                {
                    // TryGetList returns null when no list titled "Tasks" exists, so the method
                    // returns false instead of throwing.
                    SPList taskList = site.Lists.TryGetList("Tasks");
                    if (taskList != null)
                    {
                        SPListItem newItem = taskList.AddItem();
                        newItem["Title"] = taskDetailsObject.TaskName;
                        newItem["Description"] = taskDetailsObject.TaskDescription;
                        // The item is only saved once Update is called.
                        newItem.Update();
                        return true;
                    }
                }

            }
            
            return false;

        }
    }

    /// <summary>
    /// This class will be passed from the C# object model to the server. 
    /// </summary>
    [Serializable]
    public class TaskDetails : SPProxyOperationArgs
    {
        private string m_strSiteUrl;
        public string SiteUrl
        {
            set { m_strSiteUrl = value; }
            get { return m_strSiteUrl; }
        }

        private string m_strTaskName;
        public string TaskName
        {
            set { m_strTaskName = value; }
            get { return m_strTaskName; }
        }

        private string m_strTaskDescription;
        public string TaskDescription
        {
            set { m_strTaskDescription = value; }
            get { return m_strTaskDescription; }
        }
    }
}
