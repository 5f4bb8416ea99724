namespace MIBERA.Workflow.DocumentBase {
    /// <summary>
    /// The submitted form.
    /// </summary>
    public interface IDocument {
        /// <summary>
        /// The form's value for a property name such as "ctrlreqValue", or null where it has none.
        /// </summary>
        string GetValue(string propertyName);
    }
}
