namespace MIBERA.Workflow.DocumentBase {
    /// <summary>
    /// The category a workflow is filed under.
    /// </summary>
    public enum Category {
        General
    }
}
