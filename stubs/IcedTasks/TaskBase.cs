// Stands in for IcedTasks' TaskBase module (the IcedTasks library is not served): the state
// machine data that resumable-code state machines of the value-task builders carry.
namespace IcedTasks;

public static class TaskBase
{
    /// <summary>
    /// The data a compiled state machine holds: the method builder that makes its task.
    /// </summary>
    public struct TaskBaseStateMachineData<T, TBuilder>
    {
        public TBuilder MethodBuilder;
    }
}
