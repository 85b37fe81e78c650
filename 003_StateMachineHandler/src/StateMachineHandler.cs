/*
 * Builds and adjusts workflow state machines. One factory produces a two-activity machine in which
 * PrepareSystem always hands over to Stop, and takes the machine's culture from the selected
 * language. A derived factory keeps the base full workflow. When device configuration is disabled,
 * it reroutes success transitions so that PrepareSystem leads to the tray scan and the scan leads
 * to barcode assessment, and it removes CheckStates.
 */
using ActivitiesExecutor;
using FeaturesHandler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using Utility;
using Scheduler;
using StateMachineHandler;

class WorkflowStateMachineFactory2 : IAbstractStateMachineFactory
{
    private const string PREPARE_SYSTEM = "PrepareSystem";
    private const string STOP = "Stop";

    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        StateMachine stateMachine = new StateMachine();
        // Success and failure both go to Stop, so a failed PrepareSystem still ends at the final
        // activity.
        stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput)) { OnSuccess = STOP, OnFailure = STOP });
        // No outcomes are set for Stop here; it is registered below as both the final and the
        // shutdown activity.
        stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));
        stateMachine.StartActivityId = PREPARE_SYSTEM;
        stateMachine.FinalActivitiesIds = new List<string> { STOP };
        stateMachine.ShutdownActivityId = STOP;

        return stateMachine;
    }

    public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        // A null or empty language gives the invariant culture; a name such as "de-DE" gives that
        // specific culture.
        stateMachine.CurrentCultureInfo = string.IsNullOrEmpty(workflowStorage.SelectedLanguage) ? CultureInfo.InvariantCulture : CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage);
    }
}

class ConfigurationStateMachineModifier : FullWorkflowStateMachineFactory
{
    /// <summary>
    /// Cancelling is routed to PrepareSystem.
    /// </summary>
    protected override string CancelActivityId { get { return PREPARE_SYSTEM; } }

    public override void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        // The base runs first, so the full workflow's transitions exist before they are rerouted
        // below.
        base.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);

        if (workflowStorage.ConfigurationMode == DeviceConfigurationMode.Disabled)
        {
            stateMachine.ModifyTransition("ExecuteTrayScan", TransitionType.OnSuccess, "BarcodeScanAssessment");
            stateMachine.ModifyTransition(PREPARE_SYSTEM, TransitionType.OnSuccess, "ExecuteTrayScan");
            stateMachine.RemoveActivity("CheckStates");
        }
    }
}
