// Stand-in for Windows Workflow Foundation 3 (System.Workflow.Activities): the members this project calls.
namespace System.Workflow.Activities {
    public class SequentialWorkflowActivity : System.Workflow.ComponentModel.CompositeActivity {
    }

    public sealed class EventDrivenActivity : System.Workflow.ComponentModel.CompositeActivity {
    }

    public sealed class IfElseBranchActivity : System.Workflow.ComponentModel.CompositeActivity {
        public System.Workflow.Activities.Rules.RuleConditionReference Condition { get; set; }
    }

    /// <summary>Runs the first branch whose condition holds; a branch without one always.</summary>
    public sealed class IfElseActivity : System.Workflow.ComponentModel.CompositeActivity {
        internal override System.Collections.Generic.IEnumerable<HandleExternalEventActivity[]> Run(System.Workflow.ComponentModel.ActivityExecutionContext executionContext) {
            foreach (IfElseBranchActivity branch in this.Activities) {
                if (branch.Condition == null || branch.Condition.Evaluate()) {
                    foreach (HandleExternalEventActivity[] waiting in branch.Run(executionContext)) {
                        yield return waiting;
                    }
                    yield break;
                }
            }
        }
    }

    /// <summary>Waits until the first activity of one branch receives its event, then runs that branch alone.</summary>
    public sealed class ListenActivity : System.Workflow.ComponentModel.CompositeActivity {
        internal override System.Collections.Generic.IEnumerable<HandleExternalEventActivity[]> Run(System.Workflow.ComponentModel.ActivityExecutionContext executionContext) {
            HandleExternalEventActivity[] events = new HandleExternalEventActivity[this.Activities.Count];
            for (int i = 0; i < events.Length; i++) {
                events[i] = (HandleExternalEventActivity)((EventDrivenActivity)this.Activities[i]).Activities[0];
            }
            yield return events;
            int chosen = System.Array.FindIndex(events, e => e.Invoked);
            foreach (HandleExternalEventActivity[] waiting in this.Activities[chosen].Run(executionContext)) {
                yield return waiting;
            }
        }
    }

    /// <summary>Waits for the event EventName of InterfaceType, raised through the ExternalDataExchangeService.</summary>
    public class HandleExternalEventActivity : System.Workflow.ComponentModel.Activity {
        public System.Type InterfaceType { get; set; }

        public string EventName { get; set; }

        internal bool Invoked { get; private set; }

        protected virtual void OnInvoked(System.EventArgs e) {
        }

        internal void Invoke(System.EventArgs e) {
            this.Invoked = true;
            this.OnInvoked(e);
        }

        internal override System.Collections.Generic.IEnumerable<HandleExternalEventActivity[]> Run(System.Workflow.ComponentModel.ActivityExecutionContext executionContext) {
            if (!this.Invoked) {
                yield return new HandleExternalEventActivity[] { this };
            }
            this.Invoked = false;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Interface)]
    public sealed class ExternalDataExchangeAttribute : System.Attribute {
    }

    public class ExternalDataEventArgs : System.EventArgs {
        public ExternalDataEventArgs(System.Guid instanceId) {
            this.InstanceId = instanceId;
        }

        public System.Guid InstanceId { get; }
    }

    public class EventDeliveryFailedException : System.Exception {
        public EventDeliveryFailedException(string message) : base(message) {
        }
    }

    /// <summary>
    /// Subscribes to the events of each service's [ExternalDataExchange] interfaces and delivers a raised
    /// event to the workflow instance that its args name.
    /// </summary>
    public class ExternalDataExchangeService {
        private readonly System.Collections.Generic.List<object> services = new System.Collections.Generic.List<object>();

        internal System.Workflow.Runtime.WorkflowRuntime Runtime { get; set; }

        public void AddService(object service) {
            foreach (System.Type interfaceType in service.GetType().GetInterfaces()) {
                if (!interfaceType.IsDefined(typeof(ExternalDataExchangeAttribute), false)) {
                    continue;
                }
                foreach (System.Reflection.EventInfo raised in interfaceType.GetEvents()) {
                    System.EventHandler<ExternalDataEventArgs> deliver = (sender, e) => this.Deliver(interfaceType, raised.Name, e);
                    raised.AddEventHandler(service, System.Delegate.CreateDelegate(raised.EventHandlerType, deliver.Target, deliver.Method));
                }
            }
            this.services.Add(service);
        }

        public object GetService(System.Type serviceType) {
            return this.services.Find(serviceType.IsInstanceOfType);
        }

        private void Deliver(System.Type interfaceType, string eventName, ExternalDataEventArgs e) {
            System.Workflow.Runtime.WorkflowInstance instance = null;
            if (this.Runtime == null || !this.Runtime.Instances.TryGetValue(e.InstanceId, out instance)) {
                throw new EventDeliveryFailedException("The event " + eventName + " can't be delivered: no workflow instance " + e.InstanceId + " runs.");
            }
            instance.Deliver(interfaceType, eventName, e);
        }
    }
}

namespace System.Workflow.Activities.Rules {
    /// <summary>
    /// Evaluates the named condition of the workflow's rules: the embedded resource "workflow type's full
    /// name.rules" in RuleDefinitions XML, with the expression forms this project's rules use.
    /// </summary>
    public class RuleConditionReference {
        public string ConditionName { get; set; }

        internal bool Evaluate() {
            System.Workflow.ComponentModel.Activity workflow = System.Workflow.Runtime.WorkflowEnvironment.Current.Workflow;
            string resource = workflow.GetType().FullName + ".rules";
            using (System.IO.Stream stream = workflow.GetType().Assembly.GetManifestResourceStream(resource)) {
                if (stream == null) {
                    throw new System.InvalidOperationException("The workflow has no rules resource " + resource + ".");
                }
                foreach (System.Xml.Linq.XElement condition in System.Xml.Linq.XDocument.Load(stream).Descendants()) {
                    if (condition.Name.LocalName == "RuleExpressionCondition" && (string)condition.Attribute("Name") == this.ConditionName) {
                        return (bool)Evaluate(Part(condition, "Expression"), workflow);
                    }
                }
            }
            throw new System.InvalidOperationException("The rules " + resource + " hold no condition " + this.ConditionName + ".");
        }

        private static System.Xml.Linq.XElement Part(System.Xml.Linq.XElement expression, string part) {
            return System.Linq.Enumerable.First(expression.Element(expression.Name + "." + part).Elements());
        }

        /// <summary>
        /// This evaluates only a reference to the workflow itself, property reads, string literals
        /// and ValueEquality, and throws NotSupportedException for anything else. The Windows
        /// Workflow rules engine also handles other literals, operators and method calls.
        /// </summary>
        private static object Evaluate(System.Xml.Linq.XElement expression, System.Workflow.ComponentModel.Activity workflow) {
            switch (expression.Name.LocalName) {
                case "CodeThisReferenceExpression":
                    return workflow;
                case "CodePropertyReferenceExpression":
                    object target = Evaluate(Part(expression, "TargetObject"), workflow);
                    return target.GetType().GetProperty((string)expression.Attribute("PropertyName")).GetValue(target);
                case "CodePrimitiveExpression" when Part(expression, "Value").Name.LocalName == "String":
                    return Part(expression, "Value").Value;
                case "CodeBinaryOperatorExpression" when (string)expression.Attribute("Operator") == "ValueEquality":
                    return object.Equals(Evaluate(Part(expression, "Left"), workflow), Evaluate(Part(expression, "Right"), workflow));
                default:
                    throw new System.NotSupportedException("The rule expression " + expression + " is not supported.");
            }
        }
    }
}
