using ActivitiesExecutor;
using WorkflowActivities.Storage;

namespace StateMachineHandler
{
    /// <summary>
    /// Builds the state machine of one flow from the storage settings.
    /// </summary>
    public interface IAbstractStateMachineFactory
    {
        /// <summary>
        /// Builds the flow's default graph.
        /// </summary>
        StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings);

        /// <summary>
        /// Adds, removes and rewires steps of a graph from GetStateMachine for the current settings.
        /// </summary>
        void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput);
    }
}
