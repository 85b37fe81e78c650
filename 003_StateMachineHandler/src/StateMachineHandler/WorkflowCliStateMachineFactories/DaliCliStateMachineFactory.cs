/*
 * Builds the step graph for one command-line device configuration run over DALI, keyed by string
 * step ids that each map to a Transition with success and failure targets. All activities share
 * one WorkflowStorage and the waitForUserInput flag, so each step reads what earlier steps stored
 * there. The run starts at PrepareSystem and ends at Stop. Before programming, the graph adds an
 * identical-device comparison. After read-back, it resets the short address and runs the
 * DaliFactoryNew step. Steps through write-protection handling fail directly to Stop, while later
 * device steps fail to DataLoggingFail. A fully successful run serializes view-model data after
 * logging and then stops.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using HWProfile;
using Security.Activity;
using System.Collections.Generic;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;

namespace StateMachineHandler.WorkflowCliStateMachineFactories
{
    /// <summary>
    /// Public factory implementing IAbstractStateMachineFactory; callers get the whole graph from
    /// GetStateMachine.
    /// </summary>
    public class DaliCliStateMachineFactory : IAbstractStateMachineFactory
    {
        /// <summary>
        /// Each value is a state key; an OnSuccess or OnFailure target only resolves if some
        /// AddTransition call below uses the same string.
        /// </summary>
        private const string PREPARE_SYSTEM = "PrepareSystem";
        private const string OPEN_FILE = "OpenFile";
        private const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        private const string IDENTIFY_DEVICE = "IdentifyDevice";
        private const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
        private const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
        private const string HANDLE_OWP = "HandleOemWriteProtection";
        private const string SET_ACCESS_LEVEL = "SetAccessLevel";
        private const string TRACEABILITY = "Traceability";
        private const string WRITE_FEATURE_DATA = "WriteFeatureData";
        private const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
        private const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
        private const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
        private const string STOP = "Stop";
        private const string RESET_SHORTADDRESS = "ResetShortAddress";
        private const string DALI_FACTORY_NEW = "DaliFactoryNew";
        private const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
        private const string READ_FEATURE_DATA = "ReadFeatureData";
        /// <summary>
        /// The id string differs from the constant name; only the string
        /// "CityTouchClientSerializeViewModelData" is used as the key.
        /// </summary>
        private const string CTC_SERIALIZE_VIEWMODELS_ACTIVITY = "CityTouchClientSerializeViewModelData";
        private const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
        private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";
        private const string DATA_LOGGING = "DataLogging";
        /// <summary>
        /// Evaluates to "DataLoggingFail", which gives failed runs their own logging state with its
        /// own next step.
        /// </summary>
        private const string DATA_LOGGING_FAIL = DATA_LOGGING + "Fail";
        private const string IDENTICAL_DEVICE_COMPARISON = "IdenticalDeviceComparison";
        private const string ASSIGN_CONFIG_RESULT = "AssignConfigResult";
        private const string VALIDATE_FEATURE_COMPLETENESS = "ValidateFeatureCompleteness";

        /// <summary>
        /// Returns a new machine with new activity instances on each call; ignoreWarnings is used
        /// only by IdentifyDevice.
        /// </summary>
        public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            var stateMachine = new StateMachine();

            //Workflow
            stateMachine.StartActivityId = PREPARE_SYSTEM;
            // Stop is the single final id, and both logging branches and the serialize step lead
            // to it.
            stateMachine.FinalActivitiesIds = new List<string>() { STOP };

            stateMachine.AddTransition(PREPARE_SYSTEM,
                 new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = OPEN_FILE,
                     OnFailure = STOP,
                 }
             );

            stateMachine.AddTransition(OPEN_FILE,
                 new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = INITIALIZE_COMMUNICATION,
                     OnFailure = STOP,
                 }
             );
            // Uses InitializeCommunicationActivity, paired with FinalizeCommunicationActivity near
            // the end of the success path.
            stateMachine.AddTransition(INITIALIZE_COMMUNICATION,
                 new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = IDENTIFY_DEVICE,
                     OnFailure = STOP,
                 }
             );

            stateMachine.AddTransition(IDENTIFY_DEVICE,
                 new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, HWProfileMaster.ApplicationProfile))
                 {
                     OnSuccess = GET_DEVICE_PROPERTIES,
                     OnFailure = STOP
                 }
             );

            // The bool argument is true only for the Cli_No_Gui profile; LogDeviceProperties
            // receives the same comparison.
            stateMachine.AddTransition(GET_DEVICE_PROPERTIES,
                 new Transition(
                     new GetDevicePropertiesActivity(workflowStorage,
                     HWProfileMaster.ApplicationProfile == ApplicationProfile.Cli_No_Gui))
                 {
                     OnSuccess = LOG_DEVICE_PROPERTIES,
                     OnFailure = STOP
                 }
                 );
            stateMachine.AddTransition(LOG_DEVICE_PROPERTIES,
                 new Transition(
                     new LogDevicePropertiesActivity(workflowStorage,
                     HWProfileMaster.ApplicationProfile == ApplicationProfile.Cli_No_Gui))
                 {
                     OnSuccess = IDENTICAL_DEVICE_COMPARISON,
                     OnFailure = STOP
                 }
            );

            // Inserted between logging properties and the file check; a failure here stops the run
            // before any feature data is converted.
            stateMachine.AddTransition(IDENTICAL_DEVICE_COMPARISON,
                 new Transition(new IdenticalDeviceComparisonActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
                     OnFailure = STOP
                 }
             );

            stateMachine.AddTransition(CHECK_IF_DEVICE_MATCHES_FILE,
                 new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = CONVERT_FEATURE_DATA,
                     OnFailure = STOP
                 }
             );

            stateMachine.AddTransition(CONVERT_FEATURE_DATA,
                 new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = VALIDATE_FEATURE_COMPLETENESS,
                     OnFailure = STOP
                 }
             );
            stateMachine.AddTransition(VALIDATE_FEATURE_COMPLETENESS,
                 new Transition(new FeatureCompletenessValidationActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = HANDLE_OWP,
                     OnFailure = STOP
                 }
             );

            // The last step whose failure goes straight to Stop without a logging pass.
            stateMachine.AddTransition(HANDLE_OWP,
                 new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = SET_ACCESS_LEVEL,
                     OnFailure = STOP
                 }
             );
            // Only OnSuccess is set, so no failure target is named for this step.
            stateMachine.AddTransition(SET_ACCESS_LEVEL,
                new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = TRACEABILITY,
                 }
             );

            // Traceability leads straight to WriteFeatureData; there is no separate write-flags
            // step in this graph.
            stateMachine.AddTransition(TRACEABILITY,
                 new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = WRITE_FEATURE_DATA,
                     OnFailure = DATA_LOGGING_FAIL
                 }
             );
            stateMachine.AddTransition(WRITE_FEATURE_DATA,
                 new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = VERIFY_FEATURE_DATA,
                     OnFailure = DATA_LOGGING_FAIL
                 }
             );
            stateMachine.AddTransition(VERIFY_FEATURE_DATA,
                 new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = READ_FEATURE_DATA,
                     OnFailure = DATA_LOGGING_FAIL
                 }
             );
            // After a successful read-back, the chain continues: reset the short address, run
            // DaliFactoryNew, then reset the access level.
            stateMachine.AddTransition(READ_FEATURE_DATA,
                 new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = RESET_SHORTADDRESS,
                     OnFailure = DATA_LOGGING_FAIL
                 }
             );
            // Runs after the feature data has been written, verified and read back. A failure here
            // still goes through DataLoggingFail.
            stateMachine.AddTransition(RESET_SHORTADDRESS,
                 new Transition(new ResetShortAddressActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = DALI_FACTORY_NEW,
                     OnFailure = DATA_LOGGING_FAIL
                 }
             );
            stateMachine.AddTransition(DALI_FACTORY_NEW,
                 new Transition(new DaliFactoryNewActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = RESET_ACCESS_LEVEL,
                     OnFailure = DATA_LOGGING_FAIL
                 }
             );

            stateMachine.AddTransition(RESET_ACCESS_LEVEL,
                 new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = FINALIZE_COMMUNICATION,
                     OnFailure = DATA_LOGGING_FAIL
                 }
             );
            // Success continues to label export; each of these later steps still fails to
            // DataLoggingFail.
            stateMachine.AddTransition(FINALIZE_COMMUNICATION,
                 new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
                 {
                     OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
                     OnFailure = DATA_LOGGING_FAIL
                 }
             );
            stateMachine.AddTransition(GENERATE_AND_EXPORT_LABEL_DATA,
                new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = ASSIGN_CONFIG_RESULT,
                    OnFailure = DATA_LOGGING_FAIL
                }
            );
            // Only OnSuccess is set, so a successful run always reaches DataLogging next.
            stateMachine.AddTransition(ASSIGN_CONFIG_RESULT,
                new Transition(new AssignConfigurationResultActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = DATA_LOGGING
                }
            );
            // Unlike the failure-logging state, success here continues to the serialize step. A
            // logging failure skips serialization and stops.
            stateMachine.AddTransition(DATA_LOGGING,
                new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CTC_SERIALIZE_VIEWMODELS_ACTIVITY,
                    OnFailure = STOP
                }
            );
            // Separate logging instance for failed runs. Both outcomes go to Stop, so
            // serialization only happens after the success path.
            stateMachine.AddTransition(DATA_LOGGING_FAIL,
                new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP,
                    OnFailure = STOP
                }
            );
            // The last work step before Stop. Stop is the next id whether serialization succeeds
            // or fails.
            stateMachine.AddTransition(CTC_SERIALIZE_VIEWMODELS_ACTIVITY,
                new Transition(new CityTouchClientSerializeViewmodelsActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = STOP,
                    OnFailure = STOP
                }
            );  


            // No targets are set, because Stop is listed in FinalActivitiesIds and ends the run.
            stateMachine.AddTransition(STOP,
                 new Transition(new StopActivity(workflowStorage, waitForUserInput))
                );
            return stateMachine;
        }

        /// <summary>
        /// Makes no changes to the passed-in machine.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
