/*
 * Runs a stored procedure on a MySQL connection that is opened for this execution and disposed
 * when it ends. Each parameter the server reports for the procedure starts as NULL and is then
 * overwritten by the binding with the same name. Without ExecuteDataset the procedure runs as a
 * non-query; with it, the rows are loaded into a new DataSet. RowsAffected is set either way, and
 * the activity closes in one step.
 */
namespace MIBERA.Workflow.Activities {
    /// <summary>
    /// Calls the stored procedure CommandText with the values of its ParameterBindings; the procedure's
    /// parameters that no binding names go as NULL. With ExecuteDataset it fills DataSet.
    /// </summary>
    public class DatabaseActivity : System.Workflow.ComponentModel.Activity {
        public string CommandText { get; set; }

        public MIBERA.Workflow.Data.ConnectionString ConnectionString { get; set; }

        public System.Collections.Generic.List<System.Workflow.ComponentModel.WorkflowParameterBinding> ParameterBindings { get; } = new System.Collections.Generic.List<System.Workflow.ComponentModel.WorkflowParameterBinding>();

        public bool ExecuteDataset { get; set; }

        public System.Data.DataSet DataSet { get; set; }

        public string SourceTable { get; set; }

        public int RowsAffected { get; set; }

        protected override System.Workflow.ComponentModel.ActivityExecutionStatus Execute(System.Workflow.ComponentModel.ActivityExecutionContext executionContext) {
            using (MySqlConnector.MySqlConnection connection = this.ConnectionString.Open()) {
                using (MySqlConnector.MySqlCommand command = new MySqlConnector.MySqlCommand(this.CommandText, connection)) {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    // DeriveParameters asks the server for the procedure's parameter list, so
                    // command.Parameters holds exactly the procedure's parameters before any
                    // values are set.
                    MySqlConnector.MySqlCommandBuilder.DeriveParameters(command);
                    foreach (MySqlConnector.MySqlParameter parameter in command.Parameters) {
                        // This resets every parameter first, so one that no binding names is sent
                        // as NULL.
                        parameter.Value = System.DBNull.Value;
                    }
                    foreach (System.Workflow.ComponentModel.WorkflowParameterBinding binding in this.ParameterBindings) {
                        // A binding whose Value is null is sent as NULL as well.
                        command.Parameters[binding.ParameterName].Value = binding.Value ?? System.DBNull.Value;
                    }
                    if (!this.ExecuteDataset) {
                        this.RowsAffected = command.ExecuteNonQuery();
                        return System.Workflow.ComponentModel.ActivityExecutionStatus.Closed;
                    }
                    using (MySqlConnector.MySqlDataReader reader = command.ExecuteReader()) {
                        // A new DataSet replaces any earlier one on each run, so results from a
                        // previous execution don't remain in it.
                        this.DataSet = new System.Data.DataSet();
                        // The rows go into a table named SourceTable, or "Table" when that is
                        // null.
                        this.DataSet.Load(reader, System.Data.LoadOption.OverwriteChanges, this.SourceTable ?? "Table");
                        // This is read before the reader is disposed and gives the reader's
                        // affected-row count in place of ExecuteNonQuery's result.
                        this.RowsAffected = reader.RecordsAffected;
                    }
                }
            }
            return System.Workflow.ComponentModel.ActivityExecutionStatus.Closed;
        }
    }
}
