namespace MIBERA.Workflow.Data {
    /// <summary>
    /// The connection of a DatabaseActivity. DatasourceType 1 is MySQL/MariaDB. Where the setting
    /// WORKFLOW_CONNECTION_STRING is set, it is used in place of ConnectionStringText; the login comes
    /// with the setting, not with the workflow file.
    /// </summary>
    public class ConnectionString {
        public string ConnectionStringText { get; set; }

        public int DatasourceType { get; set; }

        public string Name { get; set; }

        public MySqlConnector.MySqlConnection Open() {
            if (this.DatasourceType != 1) {
                throw new System.NotSupportedException("Datasource type " + this.DatasourceType + " is not supported: 1 is MySQL/MariaDB.");
            }
            MySqlConnector.MySqlConnection connection = new MySqlConnector.MySqlConnection(System.Environment.GetEnvironmentVariable("WORKFLOW_CONNECTION_STRING") ?? this.ConnectionStringText);
            connection.Open();
            return connection;
        }
    }
}
