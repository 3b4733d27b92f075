// Stand-in for the Windows Workflow Foundation 3 types (System.Workflow.*, empty under Mono) and for
// SharePoint's workflow activities: it executes the activity tree that a workflow's InitializeComponent builds.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;

namespace System.Workflow.ComponentModel
{
    public sealed class DependencyProperty
    {
        private DependencyProperty() { }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            // Name and types are dropped and each call gives a new object, whereas WF's
            // DependencyProperty keeps them as Name, PropertyType and OwnerType.
            return new DependencyProperty();
        }
    }

    public class ActivityBind
    {
        public string Name { get; set; }

        public string Path { get; set; }
    }

    public sealed class CorrelationToken
    {
        public string Name { get; set; }

        public string OwnerActivityName { get; set; }
    }

    public abstract class ActivityCondition
    {
        public abstract bool Evaluate(Activity activity, IServiceProvider provider);
    }

    public class Activity
    {
        private Dictionary<DependencyProperty, ActivityBind> bindings = new Dictionary<DependencyProperty, ActivityBind>();

        public string Name { get; set; }

        public void SetBinding(DependencyProperty dependencyProperty, ActivityBind bind)
        {
            bindings[dependencyProperty] = bind;
        }

        // A bound property stands for the workflow's field that the bind's Path names.
        internal object GetValue(DependencyProperty dependencyProperty, Activity workflow)
        {
            return Field(dependencyProperty, workflow).GetValue(workflow);
        }

        internal void SetValue(DependencyProperty dependencyProperty, Activity workflow, object value)
        {
            Field(dependencyProperty, workflow).SetValue(workflow, value);
        }

        private FieldInfo Field(DependencyProperty dependencyProperty, Activity workflow)
        {
            // Only a field named by the bind's Path, on the root workflow, is found; WF resolves
            // Path on the activity that the bind's Name names and accepts properties too.
            return workflow.GetType().GetField(bindings[dependencyProperty].Path, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        internal virtual void Execute(Activity workflow) { }
    }

    public class CompositeActivity : Activity
    {
        public CompositeActivity()
        {
            Activities = new List<Activity>();
        }

        public IList<Activity> Activities { get; private set; }

        /// <summary>
        /// A plain flag here: Activities can be changed whatever its value, whereas WF refuses
        /// changes to the activity collection while it is false.
        /// </summary>
        protected bool CanModifyActivities { get; set; }

        internal override void Execute(Activity workflow)
        {
            foreach (Activity activity in Activities)
            {
                activity.Execute(workflow);
            }
        }
    }
}

namespace System.Workflow.Activities
{
    public class ConditionalEventArgs : EventArgs
    {
        public bool Result { get; set; }
    }

    public class SequenceActivity : CompositeActivity
    {
    }

    public class SequentialWorkflowActivity : SequenceActivity
    {
        internal object ActivationProperties;

        internal void Run(object activationProperties)
        {
            ActivationProperties = activationProperties;
            Execute(this);
        }
    }

    public sealed class CodeActivity : Activity
    {
        public event EventHandler ExecuteCode;

        internal override void Execute(Activity workflow)
        {
            ExecuteCode(this, EventArgs.Empty);
        }
    }

    public class CodeCondition : ActivityCondition
    {
        public event EventHandler<ConditionalEventArgs> Condition;

        public override bool Evaluate(Activity activity, IServiceProvider provider)
        {
            ConditionalEventArgs e = new ConditionalEventArgs();
            Condition(activity, e);
            return e.Result;
        }
    }

    public sealed class IfElseBranchActivity : SequenceActivity
    {
        public ActivityCondition Condition { get; set; }
    }

    // Runs the first branch whose condition comes out true, else the first branch without one.
    public sealed class IfElseActivity : CompositeActivity
    {
        internal override void Execute(Activity workflow)
        {
            foreach (IfElseBranchActivity branch in Activities)
            {
                if (branch.Condition == null || branch.Condition.Evaluate(branch, null))
                {
                    branch.Execute(workflow);
                    return;
                }
            }
        }
    }
}

namespace Microsoft.SharePoint.Workflow
{
    public class SPWorkflowActivationProperties
    {
        public SPWeb Web { get { return Item.ParentList.ParentWeb; } }

        public SPListItem Item { get; internal set; }

        public string Originator { get; internal set; }
    }

    public class SPWorkflowTaskProperties
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public bool SendEmailNotification { get; set; }

        public string AssignedTo { get; set; }
    }
}

namespace Microsoft.SharePoint.WorkflowActions
{
    using Microsoft.SharePoint.Workflow;

    public sealed class OnWorkflowActivated : Activity
    {
        public static DependencyProperty WorkflowIdProperty = DependencyProperty.Register("WorkflowId", typeof(Guid), typeof(OnWorkflowActivated));

        public static DependencyProperty WorkflowPropertiesProperty = DependencyProperty.Register("WorkflowProperties", typeof(SPWorkflowActivationProperties), typeof(OnWorkflowActivated));

        public CorrelationToken CorrelationToken { get; set; }

        public string EventName { get; set; }

        internal override void Execute(Activity workflow)
        {
            // A new GUID on each run, where SharePoint gives the ID of the running workflow
            // instance.
            SetValue(WorkflowIdProperty, workflow, Guid.NewGuid());
            SetValue(WorkflowPropertiesProperty, workflow, ((SequentialWorkflowActivity)workflow).ActivationProperties);
        }
    }

    // Raises MethodInvoking, then adds the bound task to the workflow web's Tasks list.
    public sealed class CreateTask : Activity
    {
        public static DependencyProperty TaskIdProperty = DependencyProperty.Register("TaskId", typeof(Guid), typeof(CreateTask));

        public static DependencyProperty TaskPropertiesProperty = DependencyProperty.Register("TaskProperties", typeof(SPWorkflowTaskProperties), typeof(CreateTask));

        public event EventHandler MethodInvoking;

        public CorrelationToken CorrelationToken { get; set; }

        public int ListItemId { get; set; }

        public HybridDictionary SpecialPermissions { get; set; }

        internal override void Execute(Activity workflow)
        {
            MethodInvoking(this, EventArgs.Empty);
            SPWorkflowTaskProperties task = (SPWorkflowTaskProperties)GetValue(TaskPropertiesProperty, workflow);
            SPWorkflowActivationProperties activation = (SPWorkflowActivationProperties)((SequentialWorkflowActivity)workflow).ActivationProperties;
            // Always the web's list titled Tasks, where SharePoint uses the workflow association's
            // task list; TaskId, SpecialPermissions and SendEmailNotification are ignored.
            SPListItem item = activation.Web.Lists["Tasks"].AddItem();
            item["Title"] = task.Title;
            item["Description"] = task.Description;
            item["AssignedTo"] = task.AssignedTo;
            item.Update();
        }
    }
}
