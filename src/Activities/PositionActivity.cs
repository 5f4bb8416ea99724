/*
 * Looks up the employee who holds Position through the EmployeeDirectory service and sends the
 * instance's document to that employee through IDocumentService, then closes.
 */
namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// Sends the document to the holder of Position.
    /// </summary>
    public class PositionActivity : System.Workflow.ComponentModel.Activity {
        public string Position { get; set; }

        protected override System.Workflow.ComponentModel.ActivityExecutionStatus Execute(System.Workflow.ComponentModel.ActivityExecutionContext executionContext) {
            (string UserName, string Email) holder = executionContext.GetService<MIBERA.Workflow.Data.EmployeeDirectory>().FindByPosition(this.Position);
            // When several employees hold the position, this sends to the one with the first
            // USERNAME in sort order, because FindByPosition orders by it.
            executionContext.GetService<MIBERA.Workflow.DocumentBase.IDocumentService>().SendDocument(System.Workflow.Runtime.WorkflowEnvironment.WorkflowInstanceId, holder.UserName, holder.Email);
            return System.Workflow.ComponentModel.ActivityExecutionStatus.Closed;
        }
    }
}
