namespace MIBERA.Workflow.DocumentBase {
    /// <summary>
    /// The args of the document events: the document and, for an assignment, the employee's name,
    /// attachments and comments.
    /// </summary>
    public class DocumentEventArgs : System.Workflow.Activities.ExternalDataEventArgs {
        public DocumentEventArgs(System.Guid instanceId, MIBERA.Workflow.DocumentBase.IDocument document) : base(instanceId) {
            this.Document = document;
        }

        public MIBERA.Workflow.DocumentBase.IDocument Document { get; }

        public string EmployeeName { get; set; }

        public string Attachments { get; set; }

        public string Comments { get; set; }
    }
}
