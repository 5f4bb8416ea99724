namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// Imports the form's values: sets each workflow property that DynamicProperties names to the value
    /// of the workflow's Document, or to the parameter's Value where the form has none.
    /// </summary>
    public class ImportPageActivity : System.Workflow.ComponentModel.Activity {
        public string FilePath { get; set; }

        public string ActionButton { get; set; }

        public System.Collections.Generic.List<MIBERA.Workflow.Activities.Parameter> DynamicProperties { get; set; }

        protected override System.Workflow.ComponentModel.ActivityExecutionStatus Execute(System.Workflow.ComponentModel.ActivityExecutionContext executionContext) {
            System.Workflow.ComponentModel.Activity workflow = this;
            while (workflow.Parent != null) {
                workflow = workflow.Parent;
            }
            MIBERA.Workflow.DocumentBase.IDocument document = (MIBERA.Workflow.DocumentBase.IDocument)workflow.GetType().GetProperty("Document").GetValue(workflow);
            foreach (MIBERA.Workflow.Activities.Parameter parameter in this.DynamicProperties) {
                string value = document == null ? null : document.GetValue(parameter.Name);
                workflow.GetType().GetProperty(parameter.Name).SetValue(workflow, value ?? parameter.Value);
            }
            return System.Workflow.ComponentModel.ActivityExecutionStatus.Closed;
        }
    }
}
