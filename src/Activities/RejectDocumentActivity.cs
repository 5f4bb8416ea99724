namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// Waits for the rejection of the document.
    /// </summary>
    public class RejectDocumentActivity : MIBERA.Workflow.Activities.DocumentEventActivity {
        public string ActionTitle { get; set; }
    }
}
