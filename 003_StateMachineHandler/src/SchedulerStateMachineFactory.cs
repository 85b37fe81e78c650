/*
 * Builds the chain for running a schedule: prepare, initialize communication, traceability, load,
 * check and execute the schedule, finalize communication, then stop. A failure at any step before
 * FinalizeCommunication goes to Stop, and Stop is the only final activity. ModifyStateMachine then
 * optionally inserts a DaliFactoryNew activity, but only when the storage's DaliFactoryNew flag is
 * set. It does so by adding that transition and redirecting the success of InitializeCommunication
 * to it. Because it edits a transition that GetStateMachine adds, it works on the machine that
 * GetStateMachine returned.
 */
using ActivitiesExecutor;
using DevLayer.Activity;
using WorkflowActivities;
using StateMachineHandler;
using WorkflowActivities.Storage;
using WorkflowActivities.Generic;
using System;
using Scheduler.Activity;
using Traceability.Activity;
using System.Collections.Generic;
using WorkflowActivities.Workflow;
using CommLayerInterface;

internal class SchedulerStateMachineFactory: IAbstractStateMachineFactory
{

    #region Private Constant Members

    private const string PREPARE_SYSTEM = "PrepareSystem";
    private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
    private const string TRACEABILITY = "Traceability";
    private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
    private const string STOP = "Stop";
    private const string EXECUTE_SCHEDULE = "ExecuteSchedule";
    /// <summary>
    /// GetStateMachine never registers this key; only ModifyStateMachine adds it, and only when the
    /// flag is set.
    /// </summary>
    private const string DALI_FACTORY_NEW = "DaliFactoryNew";
    private const string LOAD_SCHEDULE = "LoadSchedule";
    private const string CHECK_SCHEDULE = "CheckSchedule";

    #endregion

    #region Public Members

    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        var stateMachine = new StateMachine();

        // Without modification, the success path runs eight activities, from PrepareSystem through
        // Stop.
        stateMachine.StartActivityId = PREPARE_SYSTEM;

        stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = INITIALIZE_COMMUNICATION,
            OnFailure = STOP
        });

        stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = TRACEABILITY,
            OnFailure = STOP
        });

        stateMachine.AddTransition(TRACEABILITY, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = LOAD_SCHEDULE,
            OnFailure = STOP
        });

        // The schedule file is loaded, then checked, then executed, and each step runs only after
        // the previous one succeeds. A failure in any of them goes to Stop and skips
        // FinalizeCommunication.
        stateMachine.AddTransition(LOAD_SCHEDULE, new Transition(new LoadScheduleFileActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = CHECK_SCHEDULE,
            OnFailure = STOP
        });

        stateMachine.AddTransition(CHECK_SCHEDULE, new Transition(new CheckSchedulerActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = EXECUTE_SCHEDULE,
            OnFailure = STOP
        });

        stateMachine.AddTransition(EXECUTE_SCHEDULE, new Transition(new ExecuteScheduleActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = FINALIZE_COMMUNICATION,
            OnFailure = STOP
        });

        // No OnFailure target is set here, so the StateMachine class decides what happens when
        // finalizing fails.
        stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = STOP
        });

        stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

        // Final activity
        stateMachine.FinalActivitiesIds = new List<String>() { 
            STOP
        };

        return stateMachine;
    }

    /// <summary>
    /// Reads the storage when it is called, so the flag value at that moment decides the shape of
    /// the graph.
    /// </summary>
    public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        // When the flag is false, nothing below runs and the eight-step machine is left as built.
        bool daliFactoryNew = workflowStorage.DaliFactoryNew;

        // With the flag true, the success path grows to nine activities: PrepareSystem,
        // InitializeCommunication, DaliFactoryNew, Traceability, the three schedule steps,
        // FinalizeCommunication and Stop.
        if (daliFactoryNew)
        {
            // After the reset the path goes on to traceability, the step the reset displaced.
            stateMachine.AddTransition(DALI_FACTORY_NEW, new Transition(new DaliFactoryNewActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = TRACEABILITY,
                OnFailure = STOP,
            });

            // Places the reset after the successful connection. The flow becomes prepare,
            // connect, reset, traceability and the schedule steps.
            stateMachine.ModifyTransition(INITIALIZE_COMMUNICATION, TransitionType.OnSuccess, DALI_FACTORY_NEW);
        }
    }

    #endregion

}
