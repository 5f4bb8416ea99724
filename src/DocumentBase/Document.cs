namespace MIBERA.Workflow.DocumentBase {
    /// <summary>
    /// The submitted form as its names and values; the host fills it from the posted form.
    /// </summary>
    public class Document : System.Collections.Generic.Dictionary<string, string>, MIBERA.Workflow.DocumentBase.IDocument {
        public string GetValue(string propertyName) {
            string value;
            this.TryGetValue(propertyName, out value);
            return value;
        }
    }
}
