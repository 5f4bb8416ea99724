/*
 * Reads commands from the console, one per line, and drives one purchase-request workflow through
 * a WorkflowRuntime on which the document service and the employee directory are registered.
 * submit builds a Document from the name=value words and starts MyWorkflow with it and the
 * initiator. approve, reject and assign raise events on DocumentService for the last submitted
 * instance and its document; before any submit they carry Guid.Empty and a null document. After
 * each accepted command the loop prints whom the document is with and, when the workflow completed
 * or was terminated during that command, the outcome.
 */
namespace MIBERA.Example {
    /// <summary>
    /// The start: does the host's part for the purchase-request workflow (in production a web
    /// application's btnSubmit starts it) from commands typed one a line:
    /// submit &lt;initiator&gt; &lt;name&gt;=&lt;value&gt; …, approve, reject, assign &lt;employee&gt; [comments].
    /// </summary>
    public static class Program {
        private const string Usage = "commands: submit <initiator> <name>=<value> ... | approve | reject | assign <employee> [comments]";

        public static void Main() {
            System.Workflow.Runtime.WorkflowRuntime runtime = new System.Workflow.Runtime.WorkflowRuntime();
            System.Workflow.Activities.ExternalDataExchangeService exchange = new System.Workflow.Activities.ExternalDataExchangeService();
            // The exchange must reach the runtime before DocumentService is added to it, because
            // AddService hooks the service's events to the exchange's delivery; without that
            // hookup Approve, Reject and Assign find no subscriber and do nothing.
            runtime.AddService(exchange);
            MIBERA.Workflow.DocumentBase.DocumentService documents = new MIBERA.Workflow.DocumentBase.DocumentService();
            exchange.AddService(documents);
            // A null value, when the setting is absent, is passed to the directory unchanged.
            runtime.AddService(new MIBERA.Workflow.Data.EmployeeDirectory(System.Environment.GetEnvironmentVariable("WORKFLOW_CONNECTION_STRING")));
            // The runtime's handlers set this, and the loop clears it before each command, so a
            // message is printed only for the command during which it was set.
            string outcome = null;
            runtime.WorkflowCompleted += (sender, e) => outcome = "the workflow completed";
            runtime.WorkflowTerminated += (sender, e) => outcome = "the workflow was terminated: " + e.Exception.Message;
            runtime.StartRuntime();
            System.Guid instanceId = System.Guid.Empty;
            MIBERA.Workflow.DocumentBase.Document document = null;
            System.Console.WriteLine(Usage);
            string line;
            while ((line = System.Console.ReadLine()) != null) {
                // Splitting on single spaces and dropping the empty pieces means a value can't
                // contain a space: "a=x y" gives the pair a=x and a word y, which is stored with
                // an empty value.
                string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
                outcome = null;
                try {
                    // A bare "submit" with no initiator falls through to the usage text.
                    if (words.Length >= 2 && words[0] == "submit") {
                        document = new MIBERA.Workflow.DocumentBase.Document();
                        for (int i = 2; i < words.Length; i++) {
                            string[] pair = words[i].Split('=', 2);
                            // "amount=5=6" splits only at the first '=', giving the key amount and
                            // the value "5=6"; a word with no '=' gets the value ""; a repeated
                            // name keeps its last value.
                            document[pair[0]] = pair.Length == 2 ? pair[1] : "";
                        }
                        System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
                        parameters.Add("Initiator", words[1]);
                        parameters.Add("Document", document);
                        System.Workflow.Runtime.WorkflowInstance instance = runtime.CreateWorkflow(typeof(MIBERA.MyWorkflow), parameters);
                        instanceId = instance.InstanceId;
                        instance.Start();
                    } else if (line.Trim() == "approve") {
                        documents.Approve(instanceId, document);
                    } else if (line.Trim() == "reject") {
                        documents.Reject(instanceId, document);
                    } else if (words.Length >= 2 && words[0] == "assign") {
                        // Attachments are always null here, and the comments are the words after
                        // the employee joined back with single spaces; "assign bob" gives empty
                        // comments.
                        documents.Assign(instanceId, document, words[1], null, string.Join(" ", words, 2, words.Length - 2));
                    } else {
                        System.Console.WriteLine(Usage);
                        continue;
                    }
                } catch (System.Workflow.Activities.EventDeliveryFailedException refused) {
                    // A refused event skips the holder and outcome printing for this line.
                    System.Console.WriteLine("refused: " + refused.Message);
                    continue;
                }
                (string UserName, string Email) holder = documents.GetHolder(instanceId);
                System.Console.WriteLine("the document is with " + holder.UserName + " <" + holder.Email + ">");
                if (outcome != null) {
                    System.Console.WriteLine(outcome);
                }
            }
        }
    }
}
