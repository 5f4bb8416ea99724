namespace MIBERA.Workflow.DocumentBase {
    /// <summary>
    /// The events by which a person acts on a workflow's document, and the way the workflow sends it on.
    /// </summary>
    [System.Workflow.Activities.ExternalDataExchange]
    public interface IDocumentService {
        event System.EventHandler<MIBERA.Workflow.DocumentBase.DocumentEventArgs> RaiseApproveDocumentWorkflowEvent;

        event System.EventHandler<MIBERA.Workflow.DocumentBase.DocumentEventArgs> RaiseRejectDocumentWorkflowEvent;

        event System.EventHandler<MIBERA.Workflow.DocumentBase.DocumentEventArgs> RaiseAssignDocumentWorkflowEvent;

        /// <summary>
        /// Sends the document of the workflow instance to a person.
        /// </summary>
        void SendDocument(System.Guid instanceId, string userName, string email);
    }
}
