namespace MIBERA.Workflow.DocumentBase {
    /// <summary>
    /// What the host calls to approve, reject and assign the document of a workflow instance, and the
    /// record of whom each instance's document is with now.
    /// </summary>
    public class DocumentService : MIBERA.Workflow.DocumentBase.IDocumentService {
        private readonly System.Collections.Generic.Dictionary<System.Guid, (string UserName, string Email)> holders = new System.Collections.Generic.Dictionary<System.Guid, (string UserName, string Email)>();

        public event System.EventHandler<MIBERA.Workflow.DocumentBase.DocumentEventArgs> RaiseApproveDocumentWorkflowEvent;

        public event System.EventHandler<MIBERA.Workflow.DocumentBase.DocumentEventArgs> RaiseRejectDocumentWorkflowEvent;

        public event System.EventHandler<MIBERA.Workflow.DocumentBase.DocumentEventArgs> RaiseAssignDocumentWorkflowEvent;

        public void SendDocument(System.Guid instanceId, string userName, string email) {
            this.holders[instanceId] = (userName, email);
        }

        /// <summary>
        /// Whom the document of the instance is with now; both null where it was never sent.
        /// </summary>
        public (string UserName, string Email) GetHolder(System.Guid instanceId) {
            (string UserName, string Email) holder;
            this.holders.TryGetValue(instanceId, out holder);
            return holder;
        }

        public void Approve(System.Guid instanceId, MIBERA.Workflow.DocumentBase.IDocument document) {
            this.RaiseApproveDocumentWorkflowEvent?.Invoke(this, new MIBERA.Workflow.DocumentBase.DocumentEventArgs(instanceId, document));
        }

        public void Reject(System.Guid instanceId, MIBERA.Workflow.DocumentBase.IDocument document) {
            this.RaiseRejectDocumentWorkflowEvent?.Invoke(this, new MIBERA.Workflow.DocumentBase.DocumentEventArgs(instanceId, document));
        }

        public void Assign(System.Guid instanceId, MIBERA.Workflow.DocumentBase.IDocument document, string employeeName, string attachments, string comments) {
            MIBERA.Workflow.DocumentBase.DocumentEventArgs e = new MIBERA.Workflow.DocumentBase.DocumentEventArgs(instanceId, document);
            e.EmployeeName = employeeName;
            e.Attachments = attachments;
            e.Comments = comments;
            this.RaiseAssignDocumentWorkflowEvent?.Invoke(this, e);
        }
    }
}
