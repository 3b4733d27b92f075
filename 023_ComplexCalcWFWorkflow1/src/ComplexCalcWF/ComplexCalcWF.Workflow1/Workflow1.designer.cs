namespace ComplexCalcWF.Workflow1
{
    using System;
    using System.Diagnostics;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;
    using Microsoft.SharePoint.WorkflowActions;

    public sealed partial class Workflow1
    {
        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            CorrelationToken correlationToken1 = new CorrelationToken();
            ActivityBind activitybind1 = new ActivityBind();
            ActivityBind activitybind2 = new ActivityBind();
            CodeCondition codecondition1 = new CodeCondition();
            ActivityBind activitybind3 = new ActivityBind();
            CorrelationToken correlationToken2 = new CorrelationToken();
            ActivityBind activitybind4 = new ActivityBind();
            this.createTask1 = new CreateTask();
            this.automaticApproval = new CodeActivity();
            this.ifElseBranchActivity2 = new IfElseBranchActivity();
            this.ifElseBranchActivity1 = new IfElseBranchActivity();
            this.ifElseActivity1 = new IfElseActivity();
            this.onWorkflowActivated1 = new OnWorkflowActivated();
            // 
            // createTask1
            // 
            correlationToken1.Name = "correlationToken1";
            correlationToken1.OwnerActivityName = "Workflow1";
            this.createTask1.CorrelationToken = correlationToken1;
            this.createTask1.ListItemId = -1;
            this.createTask1.Name = "createTask1";
            this.createTask1.SpecialPermissions = null;
            activitybind1.Name = "Workflow1";
            activitybind1.Path = "createTask1_TaskId1";
            activitybind2.Name = "Workflow1";
            activitybind2.Path = "createTask1_TaskProperties1";
            this.createTask1.MethodInvoking += new EventHandler(this.createTask1_MethodInvoking);
            this.createTask1.SetBinding(CreateTask.TaskIdProperty, activitybind1);
            this.createTask1.SetBinding(CreateTask.TaskPropertiesProperty, activitybind2);
            // 
            // automaticApproval
            // 
            this.automaticApproval.Name = "automaticApproval";
            this.automaticApproval.ExecuteCode += new EventHandler(this.ApproveLoan);
            // 
            // ifElseBranchActivity2
            // 
            this.ifElseBranchActivity2.Activities.Add(this.createTask1);
            this.ifElseBranchActivity2.Name = "ifElseBranchActivity2";
            // 
            // ifElseBranchActivity1
            // 
            this.ifElseBranchActivity1.Activities.Add(this.automaticApproval);
            codecondition1.Condition += new EventHandler<ConditionalEventArgs>(this.Calculate);
            this.ifElseBranchActivity1.Condition = codecondition1;
            this.ifElseBranchActivity1.Name = "ifElseBranchActivity1";
            // 
            // ifElseActivity1
            // 
            this.ifElseActivity1.Activities.Add(this.ifElseBranchActivity1);
            this.ifElseActivity1.Activities.Add(this.ifElseBranchActivity2);
            this.ifElseActivity1.Name = "ifElseActivity1";
            // 
            // onWorkflowActivated1
            // 
            activitybind3.Name = "Workflow1";
            activitybind3.Path = "workflowId";
            correlationToken2.Name = "workflowToken";
            correlationToken2.OwnerActivityName = "Workflow1";
            this.onWorkflowActivated1.CorrelationToken = correlationToken2;
            this.onWorkflowActivated1.EventName = "OnWorkflowActivated";
            this.onWorkflowActivated1.Name = "onWorkflowActivated1";
            activitybind4.Name = "Workflow1";
            activitybind4.Path = "workflowProperties";
            this.onWorkflowActivated1.SetBinding(OnWorkflowActivated.WorkflowIdProperty, activitybind3);
            this.onWorkflowActivated1.SetBinding(OnWorkflowActivated.WorkflowPropertiesProperty, activitybind4);
            // 
            // Workflow1
            // 
            this.Activities.Add(this.onWorkflowActivated1);
            this.Activities.Add(this.ifElseActivity1);
            this.Name = "Workflow1";
            this.CanModifyActivities = false;
        }

        private CreateTask createTask1;
        private CodeActivity automaticApproval;
        private IfElseBranchActivity ifElseBranchActivity2;
        private IfElseBranchActivity ifElseBranchActivity1;
        private IfElseActivity ifElseActivity1;
        private OnWorkflowActivated onWorkflowActivated1;
    }
}
