/*
 * Builds a workflow, as a state machine, that takes each device through a fixed chain of steps:
 * preparing the system, waiting for the device, starting NFC communication, identifying the
 * device, setting up, writing and verifying feature data, and closing communication. Each step is
 * an activity built from the same storage object and waitForUserInput flag, so state passes
 * between steps through that shared storage. Every step sends failure to Stop, and every step but
 * the first also sends cancel there. The last step loops back to waiting for the next device, and
 * Stop is the only final and shutdown state.
 */
using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Security.Activity;
using StateMachineHandler.MultiOneBasicStateMachineFactories;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace StateMachineHandler.MultiOneBasicStateMachineFactories
{
    public class StartActionStateMachineFactory : IMultiOneBasicStateMachineFactory
    {
        #region constants
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string WAIT_FOR_DEVICE_TO_START = "WaitForDeviceToStart";
        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";
        protected const string INITIALIZE_FEATURES_TO_WRITE = "InitializeFeaturesToWrite";
        protected const string CREATE_AOC_FEATURE = "CreateAocFeature";
        protected const string HANDLE_OWP = "HandleOemWriteProtection";
        protected const string SET_ACCESS_LEVEL = "SetAccessLevel";
        protected const string TRACEABILITY = "Traceability";
        protected const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";
        protected const string WRITE_FEATURE_DATA = "WriteFeatureData";
        protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
        protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
        protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        protected const string DONE_AND_WAIT_FOR_DEVICE_TO_START = "DoneAndWaitForDeviceToStart";
        protected const string STOP = "Stop";
        #endregion constants

        /// <summary>
        /// Returns the same id as ActivityIds.Stop, so the OnCancel and OnFailure targets below
        /// both lead to the one stop step.
        /// </summary>
        private static string _stop
        {
            get { return ActivityIds.Stop; }
        }

        #region public methods
        /// <summary>
        /// Returns a new machine on each call, wired to the given storage. The storage's step
        /// message is also reset to WaitingToStart. ignoreWarnings is passed only to the identify
        /// step.
        /// </summary>
        public StateMachine GetStateMachine(MultiOneBasicStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();

            // Execution begins at Prepare, which runs only once per machine because no later
            // transition leads back to it.
            stateMachine.StartActivityId = ActivityIds.Prepare;
            // Prepare is the only step with a retry target, which reruns Prepare itself. It sets
            // no cancel target, unlike the steps after it.
            stateMachine.AddTransition(ActivityIds.Prepare, new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.WaitForDeviceToStart,
                OnFailure = ActivityIds.Stop,
                OnRetry = ActivityIds.Prepare
            });
            stateMachine.AddTransition(ActivityIds.WaitForDeviceToStart, new Transition(new WaitForDeviceToStartActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.InitializeCommunication,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            stateMachine.AddTransition(ActivityIds.InitializeCommunication, new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.IdentifyDevice,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            // Identification is the only step given ignoreWarnings and a fixed Production profile,
            // so warnings raised while identifying can be skipped when the caller asks for it.
            stateMachine.AddTransition(ActivityIds.IdentifyDevice, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.Production))
            {
                OnSuccess = ActivityIds.InitializeFeaturesToWrite,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            stateMachine.AddTransition(ActivityIds.InitializeFeaturesToWrite, new Transition(new InitializeFeaturesToWriteActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.CreateAocFeature,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            stateMachine.AddTransition(ActivityIds.CreateAocFeature, new Transition(new CreateAocFeatureActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.HandleOwp,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            stateMachine.AddTransition(ActivityIds.HandleOwp, new Transition(new HandleOwpSimplifiedWorkflowActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.SetAccessLevel,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            // The access level is set here and reset only after verification, so traceability,
            // write flags, writing and verification all run with the raised level. A failure or
            // cancel in between goes straight to Stop without passing through ResetAccessLevel.
            stateMachine.AddTransition(ActivityIds.SetAccessLevel, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.Traceability,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            stateMachine.AddTransition(ActivityIds.Traceability, new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.SetFeatureWriteFlags,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            // These properties are listed in a different order than in the other steps, but object
            // initializer order does not change the targets.
            stateMachine.AddTransition(ActivityIds.SetFeatureWriteFlags, new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.WriteFeatureData,
                OnFailure = ActivityIds.Stop,
                OnCancel = _stop
            });
            stateMachine.AddTransition(ActivityIds.WriteFeatureData, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.VerifyFeatureData,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            // Verification runs only after a successful write. A mismatch, reported as failure,
            // ends the workflow at Stop.
            stateMachine.AddTransition(ActivityIds.VerifyFeatureData, new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.ResetAccessLevel,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            stateMachine.AddTransition(ActivityIds.ResetAccessLevel, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.FinalizeCommunication,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            stateMachine.AddTransition(ActivityIds.FinalizeCommunication, new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.DoneAndWaitForDeviceToStart,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            // On success this step goes back to WaitForDeviceToStart rather than to Stop. The
            // machine therefore keeps handling one device after another until some step fails or
            // is cancelled.
            stateMachine.AddTransition(ActivityIds.DoneAndWaitForDeviceToStart, new Transition(new DoneAndWaitForDeviceToStartActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ActivityIds.WaitForDeviceToStart,
                OnCancel = _stop,
                OnFailure = ActivityIds.Stop
            });
            // Stop has no outgoing targets. Its activity is the last to run whichever path led to
            // it.
            stateMachine.AddTransition(ActivityIds.Stop, new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));
            // Stop is both the only final activity and the shutdown activity, so normal ends and
            // shutdowns run the same stop logic.
            stateMachine.FinalActivitiesIds = new List<string> { ActivityIds.Stop };
            stateMachine.ShutdownActivityId = ActivityIds.Stop;

            // Enum.GetName turns Step.WaitingToStart into its name string, which is stored with an
            // empty GUI text as the initial step message.
            workflowStorage.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(Step), Step.WaitingToStart), string.Empty);

            return stateMachine;
        }

        /// <summary>
        /// Leaves both the given machine and the storage unchanged.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, MultiOneBasicStorage workflowStorage, bool waitForUserInput)
        {
        }
        #endregion public methods
    }
}
