/*
 * Sandboxed web part that gathers a task name and description and hands them to a registered proxy
 * operation to create the task. CreateChildControls builds the inputs, button and result label.
 * The click handler packs the inputs and the current site URL into a TaskDetails object, runs the
 * proxy, and shows its boolean outcome.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TaskCreatorProxy;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace TaskCreatorSandboxedSolution.TaskCreatorSanboxedWebPart
{
    [ToolboxItemAttribute(false)]
    public class TaskCreatorSanboxedWebPart : WebPart
    {
        TextBox taskName;
        TextBox taskDescription;
        Label resultLabel;
        Button createTask;

        protected override void CreateChildControls()
        {
            taskName = new TextBox();
            // These default texts are real values, so they are submitted unchanged if the user
            // never edits them.
            taskName.Text = "Task Name";
            taskDescription = new TextBox();
            taskDescription.Text = "Description";
            resultLabel = new Label();
            createTask = new Button();
            createTask.Text = "Creat Task";
            createTask.Click += new EventHandler(createTask_Click);
            this.Controls.Add(taskName);
            this.Controls.Add(taskDescription);
            this.Controls.Add(createTask);
            this.Controls.Add(new LiteralControl("<br/>"));
            this.Controls.Add(resultLabel);
            base.CreateChildControls();
        }

        private void createTask_Click(object sender, EventArgs e)
        {
            TaskDetails taskDetails = new TaskDetails();
            taskDetails.TaskName = taskName.Text;
            taskDetails.TaskDescription = taskDescription.Text;
            taskDetails.SiteUrl = SPContext.Current.Web.Url;
            // The proxy is found by the assembly and type full names of TaskCreationOperation. Its
            // returned object is converted to bool, so a null return becomes false and is reported
            // as failure.
            bool result = Convert.ToBoolean(SPUtility.ExecuteRegisteredProxyOperation(typeof(TaskCreationOperation).Assembly.FullName, typeof(TaskCreationOperation).FullName, taskDetails));
            if (result)
            {
                resultLabel.Text = "Task creation successful!";
            }
            else
            {
                resultLabel.Text = "Task creation failed!";
            }
        }
    }
}
