namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// Waits for a document event of IDocumentService and takes the Document from its args.
    /// </summary>
    public class DocumentEventActivity : System.Workflow.Activities.HandleExternalEventActivity {
        public MIBERA.Workflow.DocumentBase.IDocument Document { get; set; }

        protected override void OnInvoked(System.EventArgs e) {
            this.Document = ((MIBERA.Workflow.DocumentBase.DocumentEventArgs)e).Document;
        }
    }
}
