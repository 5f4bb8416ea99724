namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// Waits for the assignment of the document to an employee and takes the employee's name, the
    /// attachments and the comments from its args.
    /// </summary>
    public class AssignDocumentActivity : MIBERA.Workflow.Activities.DocumentEventActivity {
        public string EmployeeName { get; set; }

        public string sAttachments { get; set; }

        public string sComments { get; set; }

        protected override void OnInvoked(System.EventArgs e) {
            base.OnInvoked(e);
            MIBERA.Workflow.DocumentBase.DocumentEventArgs args = (MIBERA.Workflow.DocumentBase.DocumentEventArgs)e;
            this.EmployeeName = args.EmployeeName;
            this.sAttachments = args.Attachments;
            this.sComments = args.Comments;
        }
    }
}
