namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// Waits for the approval of the document.
    /// </summary>
    public class ApproveDocumentActivity : MIBERA.Workflow.Activities.DocumentEventActivity {
        public string ActionTitle { get; set; }
    }
}
