/*
 * Builds the step graph for one command-line device configuration run over NFC. Each step id maps
 * to a Transition that wraps one activity and names the id to go to on success and on failure.
 * Every activity gets the same WorkflowStorage and waitForUserInput flag, so one step hands its
 * results to later steps only through that shared storage. A run starts at PrepareSystem and ends
 * at Stop, the only final id. Steps up to the write-protection handling fail straight to Stop,
 * while steps from Traceability through label export fail to a separate DataLoggingFail state, so
 * a log is written before stopping.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using HWProfile;
using Security.Activity;
using StateMachineHandler;
using System.Collections.Generic;
using Traceability.Activity;
using Utility;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;

/// <summary>
/// Declared outside any namespace and internal, so only code in the same assembly can use this
/// factory.
/// </summary>
internal class NfcCliStateMachineFactory : IAbstractStateMachineFactory
{
    /// <summary>
    /// These strings are only dictionary-style keys: each AddTransition key must match, character
    /// for character, the OnSuccess/OnFailure values that point at it. The constant names need not
    /// match their values (CHECK_IF_DEVICE_MATCHES_FILE holds "CheckIfFeaturesMatchFile").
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
    private const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
    private const string READ_FEATURE_DATA = "ReadFeatureData";
    private const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
    private const string LOG_DEVICE_PROPERTIES = "LogDeviceProperties";
    private const string ECOFACTORYLINK = "ECOFactorylink";
    private const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";
    private const string DATA_LOGGING = "DataLogging";
    /// <summary>
    /// Evaluates to "DataLoggingFail", a second state id for the same kind of logging activity, so
    /// the failure path can end differently from the success path.
    /// </summary>
    private const string DATA_LOGGING_FAIL = DATA_LOGGING + "Fail";
    private const string ASSIGN_CONFIG_RESULT = "AssignConfigResult";
    private const string VALIDATE_FEATURE_COMPLETENESS = "ValidateFeatureCompleteness";

    /// <summary>
    /// Creates a fresh StateMachine and new activity instances on every call, so two calls never
    /// share transitions or activity state. ignoreWarnings reaches only the identification step.
    /// </summary>
    public StateMachine GetStateMachine(WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        var stateMachine = new StateMachine();

        //Workflow
        stateMachine.StartActivityId = PREPARE_SYSTEM;
        // Stop is the only id listed as final; every path in the graph below ends there.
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
        // NFC-specific communication setup; the matching NFC teardown comes in
        // FinalizeCommunication.
        stateMachine.AddTransition(INITIALIZE_COMMUNICATION,
             new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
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
        // The bool argument is true only when the application profile equals Cli_No_Gui, and the
        // logging step below gets the same value.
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

        // This is the last step whose failure skips logging and goes directly to Stop.
        stateMachine.AddTransition(HANDLE_OWP,
             new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
             {
                 OnSuccess = SET_ACCESS_LEVEL,
                 OnFailure = STOP
             }
         );
        // Only OnSuccess is set here, so this step names no failure target of its own.
        stateMachine.AddTransition(SET_ACCESS_LEVEL,
            new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
             {
                 OnSuccess = TRACEABILITY,
             }
         );

        // From here on, failures route to DataLoggingFail instead of Stop, so a log is written for
        // runs that fail after access is set.
        stateMachine.AddTransition(TRACEABILITY,
             new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
             {
                 OnSuccess = SET_FEATURE_WRITE_FLAGS,
                 OnFailure = DATA_LOGGING_FAIL
             }
         );

        // Write flags are set before WriteFeatureData, which runs next.
        stateMachine.AddTransition(SET_FEATURE_WRITE_FLAGS,
            new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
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
        // Chain after a successful write: verify, read back, reset access, close NFC
        // communication, then export.
        stateMachine.AddTransition(VERIFY_FEATURE_DATA,
             new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
             {
                 OnSuccess = READ_FEATURE_DATA,
                 OnFailure = DATA_LOGGING_FAIL
             }
         );
        stateMachine.AddTransition(READ_FEATURE_DATA,
             new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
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
        stateMachine.AddTransition(FINALIZE_COMMUNICATION,
             new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
             {
                 OnSuccess = ECOFACTORYLINK,
                 OnFailure = DATA_LOGGING_FAIL
             }
         );
        // Runs only after communication is finalized, so the export step follows the device
        // session.
        stateMachine.AddTransition(ECOFACTORYLINK,
            new Transition(new EcoFactorylinkInputExporterActivity(workflowStorage, waitForUserInput))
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
        // Only OnSuccess is set, so a successful run always continues into DataLogging.
        stateMachine.AddTransition(ASSIGN_CONFIG_RESULT,
            new Transition(new AssignConfigurationResultActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DATA_LOGGING
            }
        );
        // The success-path logging state. Both outcomes end at Stop, so a logging failure does not
        // change where the run ends.
        stateMachine.AddTransition(DATA_LOGGING,
            new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = STOP
            }
        );
        // A separate instance under the "DataLoggingFail" id. Failed steps from Traceability
        // onward land here, and it also ends at Stop either way.
        stateMachine.AddTransition(DATA_LOGGING_FAIL,
            new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = STOP
            }
        );


        // Stop's transition sets no OnSuccess or OnFailure. Being in FinalActivitiesIds is what
        // ends the run.
        stateMachine.AddTransition(STOP,
             new Transition(new StopActivity(workflowStorage, waitForUserInput))
            );
        return stateMachine;
    }

    /// <summary>
    /// Leaves the given machine unchanged; this factory adds no adjustments after GetStateMachine.
    /// </summary>
    public void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
    }
}
