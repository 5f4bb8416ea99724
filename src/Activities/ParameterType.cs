/*
 * The kind of value a form Parameter holds; String is its only member.
 */
namespace MIBERA.Workflow.Activities {
    public enum ParameterType {
        String
    }
}
