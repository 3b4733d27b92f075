/*
 * Runs a SharePoint sequential workflow over a list item whose Salary and LoanAmount fields drive
 * a loan decision. Calculate acts as a code condition: it reads both fields and sets the condition
 * result from LoanEligibilityCalculator.IsEligible. ApproveLoan writes "Approved" into the item's
 * LoanStatus field and saves it. createTask1_MethodInvoking fills in a manual approval task before
 * it is created. All three share the activation properties held in workflowProperties.
 */
namespace ComplexCalcWF.Workflow1
{
    using System;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Workflow;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Workflow.Activities;
    using Microsoft.SharePoint.WorkflowActions;
    using CalculatorComponent;

    public sealed partial class Workflow1 : SequentialWorkflowActivity
    {
        public Workflow1()
        {
            InitializeComponent();
        }

        public Guid workflowId = default(System.Guid);
        public SPWorkflowActivationProperties workflowProperties = new SPWorkflowActivationProperties();
        public Guid createTask1_TaskId1 = default(System.Guid);
        public SPWorkflowTaskProperties createTask1_TaskProperties1 = new Microsoft.SharePoint.Workflow.SPWorkflowTaskProperties();

        public void Calculate(object sender, ConditionalEventArgs e)
        {
            // Both fields go through ToString and Convert.ToInt32, so an empty field or
            // non-numeric text throws instead of yielding a value.
            int salary = (Convert.ToInt32((workflowProperties.Item["Salary"]).ToString()));
            int loanAmount = (Convert.ToInt32((workflowProperties.Item["LoanAmount"]).ToString()));

            e.Result = LoanEligibilityCalculator.IsEligible(salary, loanAmount);
        }

        private void ApproveLoan(object sender, EventArgs e)
        {

            workflowProperties.Item["LoanStatus"] = "Approved";
            // Without Update the LoanStatus change is not saved to the list.
            workflowProperties.Item.Update();
        }

        private void createTask1_MethodInvoking(object sender, EventArgs e)
        {
            // Each time this handler runs, it issues a new task id.
            createTask1_TaskId1 = Guid.NewGuid();
            createTask1_TaskProperties1.Title = "Loan requires additional Approval";
            createTask1_TaskProperties1.Description = @"
                                            Loan amount has exceed 10 times the salary
                                            Loan amount = " + (workflowProperties.Item["LoanAmount"]).ToString() + @",
                                            Salary = " + (workflowProperties.Item["Salary"]).ToString() + @"
                                            Cannot perform automated approval. 
                                            Requires manual approval from Bank Manager";
            createTask1_TaskProperties1.SendEmailNotification = true;
            // The task goes to the user who started the workflow.
            createTask1_TaskProperties1.AssignedTo = workflowProperties.Originator;
        }
    }
}
