/*
 * Builds a read workflow as a linear chain of states: system preparation, waiting for a device,
 * opening communication, identification, property retrieval, feature selection, two value reads
 * and closing communication. Each success moves to the next key and each failure goes to Stop,
 * which is the shutdown state and the only final state. All activities share the same storage
 * object. The method also writes to that storage while it builds the chain, before any state runs.
 * Only preparation has a retry target, and only the wait state has a cancel target.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using WorkflowActivities.Storage;
using DevLayer.Activity;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Generic;
using DeviceLayer;
using InfraStructure;
using System;
using System.Collections.Generic;
using WorkflowActivities.MultiOneExpress;
using Utility;
using FeaturesHandler.Activity;
using WorkflowDataHandler;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class ReadActionStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        #region private constants
        protected const string PREPARE_SYSTEM                           = "PrepareSystem";
        protected const string WAIT_FOR_DEVICE_TO_READ                  = "WaitForDeviceToRead";
        protected const string INITIALIZE_COMMUNICATION                 = "InitializeCommunication";
        protected const string IDENTIFY_DEVICE                          = "IdentifyDevice";
        protected const string GET_DEVICE_PROPERTIES                    = "GetDeviceProperties";
        protected const string DETERMINE_FEATURE_TO_READ                = "DetermineFeaturesToRead";
        protected const string READ_AOC_VALUE                           = "ReadAocValue";
        protected const string READ_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT       = "ReadMinDimLevel1To10V";
        protected const string FINALIZE_COMMUNICATION                   = "FinalizeCommunication";
        protected const string STOP                                     = "Stop";
        /// <summary>
        /// Unlike the other keys, this one is a static read-only property rather than a const, but
        /// it is used the same way, as a target key.
        /// </summary>
        private static string CANCELLED
        {
            get { return "Cancelled"; }
        }
        #endregion

        public StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();


            #region Activity manager Dto initialization

            stateMachine.StartActivityId = PREPARE_SYSTEM;

            stateMachine.AddTransition(PREPARE_SYSTEM,
                       new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput)
                       {
                           OnSuccess = WAIT_FOR_DEVICE_TO_READ,
                           OnFailure = STOP,
                           OnRetry = PREPARE_SYSTEM
                       }));

            // This is the only state with a cancel target, and that target is the CANCELLED key
            // rather than STOP.
            stateMachine.AddTransition(WAIT_FOR_DEVICE_TO_READ,
                     new Transition(new WaitForDeviceToReadActivity(workflowStorage, waitForUserInput)
                     {
                         OnSuccess = INITIALIZE_COMMUNICATION,
                         OnCancel = CANCELLED,
                         OnFailure = STOP,
                     }));

            stateMachine.AddTransition(INITIALIZE_COMMUNICATION,
                                       new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput)
                                       {
                                           OnSuccess = IDENTIFY_DEVICE,
                                           OnFailure = STOP
                                       }));

            // Only this activity receives ignoreWarnings. Its ApplicationProfile is fetched from
            // GenericObjectsHolder once, when the machine is built, not when this state runs.
            stateMachine.AddTransition(IDENTIFY_DEVICE,
                                      new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, GenericObjectsHolder.GetObject<ApplicationProfile>() as ApplicationProfile)
                                      {
                                          OnSuccess = GET_DEVICE_PROPERTIES,
                                          OnFailure = STOP
                                      }));

            #region filter

            stateMachine.AddTransition(GET_DEVICE_PROPERTIES,
                                       new Transition(new GetDevicePropertiesActivity(workflowStorage, waitForUserInput)
                                       {
                                           OnSuccess = DETERMINE_FEATURE_TO_READ,
                                           OnFailure = STOP
                                       }));

            //reset fields
            workflowStorage.ReadLightLevel = null;

            // Feature selection is followed by a fixed order of reads: on success the AOC read
            // runs, then the minimum dim level read. Any skipping of a read has to happen inside
            // the activities, because the transitions do not branch.
            stateMachine.AddTransition(DETERMINE_FEATURE_TO_READ,
                                      new Transition(new DetermineFeaturesToReadActivity(workflowStorage, waitForUserInput)
                                      {
                                          OnSuccess = READ_AOC_VALUE,
                                          OnFailure = STOP
                                      }));

            stateMachine.AddTransition(READ_AOC_VALUE,
                                       new Transition(new ReadAocValueActivity(workflowStorage, waitForUserInput)
                                       {
                                           OnSuccess = READ_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT,
                                           OnFailure = STOP
                                       }));

            // This line and the ReadLightLevel reset above run during construction, so they change
            // the storage before PrepareSystem starts, not when the read states are reached. A
            // machine that is built but never run still has these fields cleared.
            workflowStorage.ReadAocValue = false;

            // Enum.GetName yields the member's name, so the tuple becomes
            // ("ReadMinDimLevelOneToTenV", ""). Because it is set at build time, the storage holds
            // this step from the start of the run.
            workflowStorage.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(Step), Step.ReadMinDimLevelOneToTenV), String.Empty);

            stateMachine.AddTransition(READ_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT,
                                       new Transition(new ReadMinDimLevel1To10VActivity(workflowStorage, waitForUserInput)
                                       {
                                           OnSuccess = FINALIZE_COMMUNICATION,
                                           OnFailure = STOP
                                       }));
            #endregion

            // Closing communication goes to Stop on both success and failure, so every run that
            // reaches this state ends right after it.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                                       new Transition(new BasicReadFinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput)
                                       {
                                           OnSuccess = STOP,
                                           OnFailure = STOP
                                       }));
            #endregion

            #region Shutdown Configuration
            // Every state except the wait state's cancel path ends in Stop on failure, so this one
            // key ends all failed runs and completed runs alike.
            stateMachine.ShutdownActivityId = STOP;

            stateMachine.FinalActivitiesIds = new List<string>() { STOP };

            stateMachine.AddTransition(STOP,
                                       new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));

            #endregion

            return stateMachine;

        }

        public void ModifyStateMachine(StateMachine stateMachine, MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
