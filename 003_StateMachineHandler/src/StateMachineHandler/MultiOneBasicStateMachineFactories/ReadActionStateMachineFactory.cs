/*
 * Builds the MultiOne Basic workflow that reads one device's AOC value through a fixed chain of
 * states: prepare the system, wait for a device, initialize NFC communication, identify the
 * device, get its properties, read the value and finalize communication. Each step's success leads
 * to the next. Every failure, and a cancel while waiting, jumps straight to the single final Stop
 * state. All activities share the workflowStorage passed in, and the method resets two of its
 * values before building the chain.
 */
using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using FeaturesHandler.Activity;
using WorkflowActivities.Storage;
using Utility;
using DevLayer.Activity;
using WorkflowDataHandler;

namespace StateMachineHandler.MultiOneBasicStateMachineFactories
{
    public class ReadActionStateMachineFactory : IMultiOneBasicStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string WAIT_FOR_DEVICE_TO_READ = "WaitForDeviceToRead";
        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";
        protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
        protected const string READ_AOC_VALUE = "ReadAocValue";
        protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        protected const string STOP = "Stop";

        public StateMachine GetStateMachine(MultiOneBasicStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            StateMachine stateMachine = new StateMachine();

            // Sets the step to the name of Step.None with an empty GUI message before any activity
            // runs, so the run starts from the neutral step.
            workflowStorage.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(Step), Step.None), string.Empty);

            // Zeroed at build time, so the stored AOC value does not carry over from an earlier
            // run of a machine built on the same storage.
            workflowStorage.ReadAocValue = 0;

            stateMachine.StartActivityId = PREPARE_SYSTEM;

            stateMachine.FinalActivitiesIds = new List<string> { STOP };

            stateMachine.ShutdownActivityId = STOP;

            stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WAIT_FOR_DEVICE_TO_READ,
                OnFailure = STOP,
                OnRetry = PREPARE_SYSTEM
            });

            stateMachine.AddTransition(WAIT_FOR_DEVICE_TO_READ, new Transition(new WaitForDeviceToReadActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = INITIALIZE_COMMUNICATION,
                OnCancel = STOP,
                OnFailure = STOP
            });

            stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = IDENTIFY_DEVICE,
                OnFailure = STOP
            });

            // Uses the Production profile for identification, the same profile the write
            // workflow passes.
            stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.Production))
            {
                OnSuccess = GET_DEVICE_PROPERTIES,
                OnFailure = STOP
            });

            stateMachine.AddTransition(GET_DEVICE_PROPERTIES, new Transition(new GetDevicePropertiesActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = READ_AOC_VALUE,
                OnFailure = STOP
            });

            stateMachine.AddTransition(READ_AOC_VALUE, new Transition(new ReadAocValueActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINALIZE_COMMUNICATION,
                OnFailure = STOP
            });

            // Both outcomes end at Stop. A failure at any earlier step goes straight to Stop and
            // does not pass through this finalize state.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new BasicReadFinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = STOP
            });

            // Stop has no outgoing routes. It is the only final state and also the shutdown state.
            stateMachine.AddTransition(STOP, new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));

            return stateMachine;
        }

        /// <summary>
        /// Leaves the given machine unchanged. The whole read flow is set in GetStateMachine.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, MultiOneBasicStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
