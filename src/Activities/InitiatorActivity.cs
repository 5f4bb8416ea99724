/*
 * Sends the document back to whoever started the workflow. The activity climbs to the root
 * activity, reads its Initiator property by reflection, looks that user name up in the
 * EmployeeDirectory service, and passes the name and email found there to SendDocument.
 */
namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// Sends the document back to the workflow's Initiator.
    /// </summary>
    public class InitiatorActivity : System.Workflow.ComponentModel.Activity {
        protected override System.Workflow.ComponentModel.ActivityExecutionStatus Execute(System.Workflow.ComponentModel.ActivityExecutionContext executionContext) {
            System.Workflow.ComponentModel.Activity workflow = this;
            // The root is the workflow object, whose Initiator property is filled from the
            // "Initiator" parameter given to CreateWorkflow.
            while (workflow.Parent != null) {
                workflow = workflow.Parent;
            }
            (string UserName, string Email) initiator = executionContext.GetService<MIBERA.Workflow.Data.EmployeeDirectory>().FindByUserName((string)workflow.GetType().GetProperty("Initiator").GetValue(workflow));
            // If the directory has no such employee, FindByUserName throws before anything is
            // sent.
            executionContext.GetService<MIBERA.Workflow.DocumentBase.IDocumentService>().SendDocument(System.Workflow.Runtime.WorkflowEnvironment.WorkflowInstanceId, initiator.UserName, initiator.Email);
            return System.Workflow.ComponentModel.ActivityExecutionStatus.Closed;
        }
    }
}
