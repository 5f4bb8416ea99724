// Stand-in for Windows Workflow Foundation 3 (System.Workflow.ComponentModel): the members this project calls.
namespace System.Workflow.ComponentModel {
    public sealed class DependencyProperty {
        private DependencyProperty(System.Type propertyType) {
            this.PropertyType = propertyType;
        }

        public System.Type PropertyType { get; }

        public static DependencyProperty Register(string name, System.Type propertyType, System.Type ownerType) {
            return new DependencyProperty(propertyType);
        }
    }

    /// <summary>Holds dependency property values; a bound property reads its bind's value at run time.</summary>
    public class DependencyObject {
        private readonly System.Collections.Generic.Dictionary<DependencyProperty, object> values = new System.Collections.Generic.Dictionary<DependencyProperty, object>();
        private readonly System.Collections.Generic.Dictionary<DependencyProperty, ActivityBind> bindings = new System.Collections.Generic.Dictionary<DependencyProperty, ActivityBind>();

        public object GetValue(DependencyProperty dependencyProperty) {
            ActivityBind bind;
            if (this.bindings.TryGetValue(dependencyProperty, out bind)) {
                return bind.GetRuntimeValue();
            }
            object value;
            if (this.values.TryGetValue(dependencyProperty, out value)) {
                return value;
            }
            return dependencyProperty.PropertyType.IsValueType ? System.Activator.CreateInstance(dependencyProperty.PropertyType) : null;
        }

        public void SetValue(DependencyProperty dependencyProperty, object value) {
            this.values[dependencyProperty] = value;
        }

        public void SetBinding(DependencyProperty dependencyProperty, ActivityBind bind) {
            this.bindings[dependencyProperty] = bind;
        }
    }

    /// <summary>Reads the public property Path of the activity Name of the workflow that runs now.</summary>
    public sealed class ActivityBind {
        public string Name { get; set; }

        public string Path { get; set; }

        internal object GetRuntimeValue() {
            Activity activity = System.Workflow.Runtime.WorkflowEnvironment.Current.Workflow.GetActivityByName(this.Name);
            if (activity == null) {
                throw new System.InvalidOperationException("ActivityBind: the workflow holds no activity named '" + this.Name + "'.");
            }
            System.Reflection.PropertyInfo property = activity.GetType().GetProperty(this.Path);
            if (property == null) {
                throw new System.InvalidOperationException("ActivityBind: the activity '" + this.Name + "' has no property '" + this.Path + "'.");
            }
            return property.GetValue(activity);
        }
    }

    public sealed class WorkflowParameterBinding : DependencyObject {
        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(WorkflowParameterBinding));

        public string ParameterName { get; set; }

        public object Value {
            get {
                return this.GetValue(ValueProperty);
            }
            set {
                this.SetValue(ValueProperty, value);
            }
        }
    }

    public enum ActivityExecutionStatus {
        Closed
    }

    /// <summary>What an activity's Execute is handed: the services of the runtime that runs it.</summary>
    public sealed class ActivityExecutionContext {
        private readonly System.Workflow.Runtime.WorkflowRuntime runtime;

        internal ActivityExecutionContext(System.Workflow.Runtime.WorkflowRuntime runtime) {
            this.runtime = runtime;
        }

        public T GetService<T>() {
            object service = this.runtime.GetService(typeof(T));
            if (service == null) {
                throw new System.InvalidOperationException("No service " + typeof(T).FullName + " was added to the workflow runtime.");
            }
            return (T)service;
        }
    }

    public class Activity : DependencyObject {
        public string Name { get; set; }

        public CompositeActivity Parent { get; internal set; }

        protected internal virtual ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) {
            return ActivityExecutionStatus.Closed;
        }

        /// <summary>Runs the activity; each item yielded is the set of event activities that it waits for.</summary>
        internal virtual System.Collections.Generic.IEnumerable<System.Workflow.Activities.HandleExternalEventActivity[]> Run(ActivityExecutionContext executionContext) {
            this.Execute(executionContext);
            yield break;
        }

        internal virtual Activity GetActivityByName(string activityName) {
            return this.Name == activityName ? this : null;
        }
    }

    public sealed class ActivityCollection : System.Collections.ObjectModel.Collection<Activity> {
        private readonly CompositeActivity owner;

        internal ActivityCollection(CompositeActivity owner) {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Activity item) {
            item.Parent = this.owner;
            base.InsertItem(index, item);
        }
    }

    /// <summary>Runs its children in order.</summary>
    public class CompositeActivity : Activity {
        public CompositeActivity() {
            this.Activities = new ActivityCollection(this);
        }

        public ActivityCollection Activities { get; }

        protected bool CanModifyActivities { get; set; }

        internal override System.Collections.Generic.IEnumerable<System.Workflow.Activities.HandleExternalEventActivity[]> Run(ActivityExecutionContext executionContext) {
            foreach (Activity child in this.Activities) {
                foreach (System.Workflow.Activities.HandleExternalEventActivity[] waiting in child.Run(executionContext)) {
                    yield return waiting;
                }
            }
        }

        internal override Activity GetActivityByName(string activityName) {
            Activity found = base.GetActivityByName(activityName);
            foreach (Activity child in this.Activities) {
                found = found ?? child.GetActivityByName(activityName);
            }
            return found;
        }
    }

    public class WorkflowTerminatedException : System.Exception {
        public WorkflowTerminatedException(string message) : base(message) {
        }
    }

    /// <summary>Ends the workflow instance as terminated.</summary>
    public sealed class TerminateActivity : Activity {
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext) {
            throw new WorkflowTerminatedException("The workflow was terminated by " + this.Name + ".");
        }
    }
}

namespace System.Workflow.ComponentModel.Compiler {
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class WorkflowMarkupSourceAttribute : System.Attribute {
        public WorkflowMarkupSourceAttribute(string fileName, string md5Digest) {
            this.FileName = fileName;
            this.MD5Digest = md5Digest;
        }

        public string FileName { get; }

        public string MD5Digest { get; }
    }
}
