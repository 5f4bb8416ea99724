// Stand-in for Windows Workflow Foundation 3 (System.Workflow.Runtime): the members this project calls.
// Instances run on the caller's thread: Start() and each delivered event run the instance until it
// waits for an event again, completes or is terminated.
namespace System.Workflow.Runtime {
    public class WorkflowEventArgs : System.EventArgs {
        internal WorkflowEventArgs(WorkflowInstance workflowInstance) {
            this.WorkflowInstance = workflowInstance;
        }

        public WorkflowInstance WorkflowInstance { get; }
    }

    public class WorkflowTerminatedEventArgs : WorkflowEventArgs {
        internal WorkflowTerminatedEventArgs(WorkflowInstance workflowInstance, System.Exception exception) : base(workflowInstance) {
            this.Exception = exception;
        }

        public System.Exception Exception { get; }
    }

    public static class WorkflowEnvironment {
        /// <summary>The instance that runs now on this thread, or null.</summary>
        [System.ThreadStatic]
        internal static WorkflowInstance Running;

        internal static WorkflowInstance Current {
            get {
                return Running ?? throw new System.InvalidOperationException("No workflow instance runs on this thread.");
            }
        }

        public static System.Guid WorkflowInstanceId {
            get {
                return Current.InstanceId;
            }
        }
    }

    public class WorkflowRuntime {
        private readonly System.Collections.Generic.List<object> services = new System.Collections.Generic.List<object>();

        public event System.EventHandler<WorkflowEventArgs> WorkflowCompleted;

        public event System.EventHandler<WorkflowTerminatedEventArgs> WorkflowTerminated;

        internal System.Collections.Generic.Dictionary<System.Guid, WorkflowInstance> Instances { get; } = new System.Collections.Generic.Dictionary<System.Guid, WorkflowInstance>();

        public void AddService(object service) {
            System.Workflow.Activities.ExternalDataExchangeService exchange = service as System.Workflow.Activities.ExternalDataExchangeService;
            if (exchange != null) {
                exchange.Runtime = this;
            }
            this.services.Add(service);
        }

        /// <summary>A service added here, or one added to an ExternalDataExchangeService added here.</summary>
        public object GetService(System.Type serviceType) {
            foreach (object service in this.services) {
                System.Workflow.Activities.ExternalDataExchangeService exchange = service as System.Workflow.Activities.ExternalDataExchangeService;
                object found = serviceType.IsInstanceOfType(service) ? service : exchange?.GetService(serviceType);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        public void StartRuntime() {
            // Nothing to start: instances run on the caller's thread.
        }

        /// <summary>Creates an instance of workflowType; each named argument sets its public property of that name.</summary>
        public WorkflowInstance CreateWorkflow(System.Type workflowType, System.Collections.Generic.Dictionary<string, object> namedArgumentValues) {
            System.Workflow.ComponentModel.Activity workflow = (System.Workflow.ComponentModel.Activity)System.Activator.CreateInstance(workflowType);
            foreach (System.Collections.Generic.KeyValuePair<string, object> argument in namedArgumentValues) {
                System.Reflection.PropertyInfo property = workflowType.GetProperty(argument.Key);
                if (property == null || !property.CanWrite) {
                    throw new System.ArgumentException("The workflow " + workflowType.FullName + " has no public property " + argument.Key + ".", nameof(namedArgumentValues));
                }
                property.SetValue(workflow, argument.Value);
            }
            WorkflowInstance instance = new WorkflowInstance(this, workflow);
            this.Instances.Add(instance.InstanceId, instance);
            return instance;
        }

        internal void OnClosed(WorkflowInstance instance, System.Exception exception) {
            this.Instances.Remove(instance.InstanceId);
            if (exception == null) {
                this.WorkflowCompleted?.Invoke(this, new WorkflowEventArgs(instance));
            } else {
                this.WorkflowTerminated?.Invoke(this, new WorkflowTerminatedEventArgs(instance, exception));
            }
        }
    }

    public sealed class WorkflowInstance {
        private readonly WorkflowRuntime runtime;
        private System.Collections.Generic.IEnumerator<System.Workflow.Activities.HandleExternalEventActivity[]> steps;

        internal WorkflowInstance(WorkflowRuntime runtime, System.Workflow.ComponentModel.Activity workflow) {
            this.runtime = runtime;
            this.Workflow = workflow;
            this.InstanceId = System.Guid.NewGuid();
        }

        public System.Guid InstanceId { get; }

        internal System.Workflow.ComponentModel.Activity Workflow { get; }

        public void Start() {
            this.steps = this.Workflow.Run(new System.Workflow.ComponentModel.ActivityExecutionContext(this.runtime)).GetEnumerator();
            this.Resume(null, null);
        }

        /// <summary>Hands the event to the event activity that waits for it; refused where none does.</summary>
        internal void Deliver(System.Type interfaceType, string eventName, System.EventArgs e) {
            System.Workflow.Activities.HandleExternalEventActivity waiting = this.steps == null ? null : System.Array.Find(this.steps.Current, activity => activity.InterfaceType == interfaceType && activity.EventName == eventName);
            if (waiting == null) {
                throw new System.Workflow.Activities.EventDeliveryFailedException("The workflow instance " + this.InstanceId + " is not waiting for the event " + eventName + ".");
            }
            this.Resume(waiting, e);
        }

        private void Resume(System.Workflow.Activities.HandleExternalEventActivity invoked, System.EventArgs e) {
            WorkflowInstance outer = WorkflowEnvironment.Running;
            WorkflowEnvironment.Running = this;
            System.Exception exception = null;
            try {
                invoked?.Invoke(e);
                if (this.steps.MoveNext()) {
                    return;
                }
            } catch (System.Exception thrown) {
                exception = thrown;
            } finally {
                WorkflowEnvironment.Running = outer;
            }
            this.runtime.OnClosed(this, exception);
        }
    }
}
