/*
 * Builds a minimal state machine that only prepares the system and lets the user pick a feature
 * file. After PREPARE_SYSTEM, the file step sends both failure and cancel back to itself. Only a
 * successful selection, or a failed preparation, reaches STOP, which is also the final and
 * shutdown step.
 */
using ActivitiesExecutor;
using FeaturesHandler.Activity;
using Generic = WorkflowActivities.Generic;
using StorageActivity = WorkflowActivities.Storage;
using StateMachineHandler;

class SelectFeatureFileStateMachineFactory : IAbstractStateMachineFactory
{
    private const string PREPARE_SYSTEM = "PrepareSystem";
    private const string SELECT_FEATURE_FILE = "SelectFeatureFile";
    /// <summary>
    /// nameof yields the ID string "STOP" for this machine.
    /// </summary>
    private const string STOP = nameof(STOP);

    public StateMachine GetStateMachine(StorageActivity.WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        var stateMachine = new StateMachine();

        // Prepare System
        stateMachine.AddTransition(
            PREPARE_SYSTEM,
            new Transition(new WorkflowActivities.PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = SELECT_FEATURE_FILE,
                OnFailure = STOP
            });

        // Open Feature File
        stateMachine.AddTransition(
            SELECT_FEATURE_FILE,
            new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = SELECT_FEATURE_FILE,
                OnCancel = SELECT_FEATURE_FILE
            });

        // Stop
        stateMachine.AddTransition(
            STOP,
            new Transition(new Generic.StopActivity(workflowStorage, waitForUserInput)));

        // START & FINAL
        stateMachine.StartActivityId = PREPARE_SYSTEM;
        stateMachine.FinalActivitiesIds = new System.Collections.Generic.List<string> { STOP };
        stateMachine.ShutdownActivityId = STOP;

        return stateMachine;
    }

    /// <summary>
    /// Leaves the machine exactly as built; no setting changes its routing.
    /// </summary>
    public void ModifyStateMachine(StateMachine stateMachine, StorageActivity.WorkflowStorage workflowStorage, bool waitForUserInput)
    {
    }
}
