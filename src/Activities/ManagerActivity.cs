/*
 * Looks up the holder of Position in the same department as EmployeeUserName through the
 * EmployeeDirectory service. It keeps that holder's user name and email in ManagerUserName and
 * ManagerEmail, then sends the document to the holder through IDocumentService. When no one
 * matches, the lookup throws and nothing is sent.
 */
namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// Finds the holder of Position in the department of EmployeeUserName and sends the document to
    /// that manager.
    /// </summary>
    public class ManagerActivity : System.Workflow.ComponentModel.Activity {
        /// <summary>
        /// EmployeeUserName is kept as a registered DependencyProperty, so its value lives in the
        /// activity's property store through GetValue and SetValue rather than in a field.
        /// </summary>
        public static System.Workflow.ComponentModel.DependencyProperty EmployeeUserNameProperty = System.Workflow.ComponentModel.DependencyProperty.Register("EmployeeUserName", typeof(string), typeof(ManagerActivity));

        public string EmployeeUserName {
            get {
                return ((string)(base.GetValue(EmployeeUserNameProperty)));
            }
            set {
                base.SetValue(EmployeeUserNameProperty, value);
            }
        }

        public string Position { get; set; }

        public string ManagerUserName { get; set; }

        public string ManagerEmail { get; set; }

        protected override System.Workflow.ComponentModel.ActivityExecutionStatus Execute(System.Workflow.ComponentModel.ActivityExecutionContext executionContext) {
            (string UserName, string Email) manager = executionContext.GetService<MIBERA.Workflow.Data.EmployeeDirectory>().FindInDepartment(this.Position, this.EmployeeUserName);
            // The result is kept on the activity after Execute, so it is still available once the
            // activity has closed.
            this.ManagerUserName = manager.UserName;
            // The email is null when the directory row has no EMAIL.
            this.ManagerEmail = manager.Email;
            executionContext.GetService<MIBERA.Workflow.DocumentBase.IDocumentService>().SendDocument(System.Workflow.Runtime.WorkflowEnvironment.WorkflowInstanceId, this.ManagerUserName, this.ManagerEmail);
            return System.Workflow.ComponentModel.ActivityExecutionStatus.Closed;
        }
    }
}
