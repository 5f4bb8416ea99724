namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// The base of the designed workflows: a sequential workflow filed under a category.
    /// </summary>
    public class SquentialWF : System.Workflow.Activities.SequentialWorkflowActivity {
        public MIBERA.Workflow.DocumentBase.Category Category { get; set; }
    }
}
