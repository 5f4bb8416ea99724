/*
 * Answers three kinds of employee lookup with parameterized MySQL queries on WFL_EMPLOYEES, each
 * returning one user name and email. Each public method passes its SQL, its arguments and a
 * description of what it wants to Find. Find opens a fresh connection for the call, takes the
 * first row and throws when there is none, so callers never get an empty result.
 */
namespace MIBERA.Workflow.Data {
    /// <summary>
    /// A runtime service that the host adds: looks employees up in the table WFL_EMPLOYEES.
    /// </summary>
    public class EmployeeDirectory {
        /// <summary>
        /// This comes from the host when the service is created; each query opens its own
        /// connection with it.
        /// </summary>
        private readonly string connectionString;

        public EmployeeDirectory(string connectionString) {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// The employee who holds the position.
        /// </summary>
        public (string UserName, string Email) FindByPosition(string position) {
            // The ORDER BY makes the pick fixed when several employees share the position: holders
            // "carol" and "alice" give alice.
            return this.Find("SELECT USERNAME, EMAIL FROM WFL_EMPLOYEES WHERE POSITION = @position ORDER BY USERNAME", position, null, "holder of the position " + position);
        }

        /// <summary>
        /// The holder of the position in the department of the employee userName.
        /// </summary>
        public (string UserName, string Email) FindInDepartment(string position, string userName) {
            // The self-join goes from the employee's row to their DEPARTMENT and then to the
            // holder of the position in that department. For example, if dave is in Sales, the
            // query finds the Sales holder of "Manager".
            return this.Find("SELECT holder.USERNAME, holder.EMAIL FROM WFL_EMPLOYEES holder JOIN WFL_EMPLOYEES employee ON employee.DEPARTMENT = holder.DEPARTMENT WHERE holder.POSITION = @position AND employee.USERNAME = @userName ORDER BY holder.USERNAME", position, userName, "holder of the position " + position + " in the department of " + userName);
        }

        public (string UserName, string Email) FindByUserName(string userName) {
            // This query names only @userName; the unused @position is passed as null.
            return this.Find("SELECT USERNAME, EMAIL FROM WFL_EMPLOYEES WHERE USERNAME = @userName", null, userName, "employee " + userName);
        }

        /// <summary>
        /// Both parameters are always added, and each query uses only the ones it names; wanted
        /// only appears in the error message.
        /// </summary>
        private (string UserName, string Email) Find(string sql, string position, string userName, string wanted) {
            using (MySqlConnector.MySqlConnection connection = new MySqlConnector.MySqlConnection(this.connectionString)) {
                connection.Open();
                using (MySqlConnector.MySqlCommand command = new MySqlConnector.MySqlCommand(sql, connection)) {
                    command.Parameters.AddWithValue("@position", position);
                    command.Parameters.AddWithValue("@userName", userName);
                    using (MySqlConnector.MySqlDataReader reader = command.ExecuteReader()) {
                        if (!reader.Read()) {
                            // No matching row is an error here, not a null result; the message
                            // quotes wanted, such as "holder of the position Manager".
                            throw new System.InvalidOperationException("The employee directory holds no " + wanted + ".");
                        }
                        // A NULL EMAIL comes back as null, while the user name is read without a
                        // NULL check.
                        return (reader.GetString(0), reader.IsDBNull(1) ? null : reader.GetString(1));
                    }
                }
            }
        }
    }
}
