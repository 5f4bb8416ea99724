namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// A form value that ImportPageActivity imports into the workflow property Name; Value where the
    /// form has none.
    /// </summary>
    public class Parameter {
        public string Name { get; set; }

        public MIBERA.Workflow.Activities.ParameterType Type { get; set; }

        public string Value { get; set; }
    }
}
