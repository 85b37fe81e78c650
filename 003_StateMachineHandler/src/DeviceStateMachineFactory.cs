/*
 * Builds a fixed, linear state machine that identifies a device: prepare the system, initialize
 * communication, identify, log device properties, finalize communication, then stop. Each step's
 * success leads to the next one. A failure at any step before FinalizeCommunication jumps to Stop,
 * and Stop is the only final activity. Every activity is built with the same WorkflowStorage
 * instance that is passed in. ModifyStateMachine does nothing, so callers run the graph exactly as
 * it was built.
 */
using ActivitiesExecutor;
using DevLayer.Activity;
using WorkflowActivities;
using StateMachineHandler;
using WorkflowActivities.Storage;
using WorkflowActivities.Generic;
using System;
using System.Collections.Generic;
using HWProfile;
using Utility;

internal class DeviceStateMachineFactory : IAbstractStateMachineFactory
{

    #region Private Constant Members

    /// <summary>
    /// These keys both register each transition and name the OnSuccess/OnFailure targets, so a key
    /// must match exactly in both places for the step to be reached.
    /// </summary>
    private const string STOP = "Stop";
    private const string IDENTIFY = "Identify";
    private const string PREPARE_SYSTEM = "PrepareSystem";
    private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
    private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
    private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";

    #endregion

    #region Public Members

    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        var stateMachine = new StateMachine();

        // Connect transitions to activities

        stateMachine.StartActivityId = PREPARE_SYSTEM;

        stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = INITIALIZE_COMMUNICATION,
            OnFailure = STOP
        });

        stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = IDENTIFY,
            OnFailure = STOP
        });

        // Identify is the only step here that receives ignoreWarnings, and it also gets the
        // application profile.
        stateMachine.AddTransition(IDENTIFY, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput,
                                                            ignoreWarnings,
                                                            ApplicationProfile.Application))
        {
            OnSuccess = LOG_DEVICE_PROPERTIES,
            OnFailure = STOP
        });

        // Every failure before this point goes straight to STOP and skips FinalizeCommunication;
        // STOP stops the communication services, which closes a connection opened earlier.
        stateMachine.AddTransition(LOG_DEVICE_PROPERTIES, new Transition(new LogDevicePropertiesActivity(workflowStorage, true))
        {
            OnSuccess = FINALIZE_COMMUNICATION,
            OnFailure = STOP
        });

        // Only OnSuccess is set here, so the StateMachine class decides what happens when
        // finalizing fails.
        stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
        {
            OnSuccess = STOP
        });

        // Stop has no OnSuccess or OnFailure target; the run ends here because Stop is the only
        // entry in FinalActivitiesIds.
        stateMachine.AddTransition(STOP, new Transition(new StopActivity(workflowStorage, waitForUserInput)));

        // Final activity
        stateMachine.FinalActivitiesIds = new List<String>() { 
            STOP
        };

        return stateMachine;
    }

    /// <summary>
    /// Intentionally empty: the interface requires this method, and here the graph from
    /// GetStateMachine is used unchanged.
    /// </summary>
    public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
    }

    #endregion

}
