/*
 * Records through IDocumentService that the running instance's document is sent to UserName at
 * UserEmail, then closes at once.
 */
namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// Sends the document to the employee UserName.
    /// </summary>
    public class EmployeeActivity : System.Workflow.ComponentModel.Activity {
        public string EmployeeName { get; set; }

        public string UserName { get; set; }

        public string UserEmail { get; set; }

        protected override System.Workflow.ComponentModel.ActivityExecutionStatus Execute(System.Workflow.ComponentModel.ActivityExecutionContext executionContext) {
            // WorkflowInstanceId is the instance this activity runs in, so the service files the
            // recipient under that instance's id.
            executionContext.GetService<MIBERA.Workflow.DocumentBase.IDocumentService>().SendDocument(System.Workflow.Runtime.WorkflowEnvironment.WorkflowInstanceId, this.UserName, this.UserEmail);
            return System.Workflow.ComponentModel.ActivityExecutionStatus.Closed;
        }
    }
}
