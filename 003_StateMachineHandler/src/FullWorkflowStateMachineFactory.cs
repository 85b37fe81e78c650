/*
 * Builds the string-keyed state machine for the full device configuration workflow, then adapts it
 * to the settings of the current run. GetStateMachine registers each step as an activity wrapped
 * in a Transition. The Transition's outcome properties name the next step, and all the activities
 * share one WorkflowStorage instance. PREPARE_SYSTEM is the start, and STOP is both the final and
 * the shutdown step. ModifyStateMachine must be called afterwards on that same machine, because it
 * rewires or removes entries that GetStateMachine created: it reroutes the skip of DATA_LOGGING,
 * drops the label-image and printer-check steps outside direct printing, and sets the culture.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using FeaturesHandler.Activity;
using Generic = WorkflowActivities.Generic;
using StorageActivity = WorkflowActivities.Storage;
using WorkflowActivity = WorkflowActivities.Workflow;
using Security.Activity;
using StateMachineHandler;
using Traceability.Activity;
using HWProfile;
using Utility;
using WorkflowActivities;

partial class FullWorkflowStateMachineFactory : IAbstractStateMachineFactory
{
    /// <summary>
    /// Step identifiers. Each string keys one entry in the machine, so the values must stay
    /// distinct. They are protected so that derived factories can target the same steps.
    /// </summary>
    protected const string PREPARE_SYSTEM = "PrepareSystem";
    protected const string OPEN_FILE = "OpenFile";
    protected const string ENTER_BATCH_SIZE = "EnterBatchSize";
    protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
    protected const string WAIT_FOR_DEVICE_PRESENT = "WaitForDevicePresent";
    protected const string IDENTIFY_DEVICE = "IdentifyDevice";
    protected const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
    protected const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
    protected const string HANDLE_OWP = "HandleOemWriteProtection";
    protected const string SET_ACCESS_LEVEL = "SetAccessLevel";
    protected const string TRACEABILITY = "Traceability";
    protected const string WRITE_FEATURE_DATA = "WriteFeatureData";
    protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
    protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
    protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
    protected const string ADD_SPECIFIC_LABEL_DATA = "AddSpecificLabelData";
    protected const string DONE_AND_WAIT_FOR_DEVICE_LEAVE = "DoneAndWaitForDeviceLeave";
    protected const string STOP = "Stop";
    protected const string BATCH_COMPLETED_GUARD = "BatchCompletedGuard";
    protected const string FINISH_BATCH = "FinishBatch";
    protected const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
    protected const string READ_FEATURE_DATA = "ReadFeatureData";
    protected const string ECOFACTORYLINK = "ECOFactorylink";
    protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
    protected const string UNIQUE_ID_CHECK = "UniqueIdCheck";
    protected const string SET_FEATURE_WRITE_FLAGS = "SetFeatureWriteFlags";
    protected const string DATA_LOGGING = "DataLogging";
    protected const string DATA_LOGGING_FAIL_ON_CANCEL = "DataLoggingFailOnCancel";
    protected const string DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE = "DataLoggingFailWaitForDeviceLeave";
    protected const string PRINTING = "Printing";
    protected const string GENERATE_LABEL_IMAGE = "GenerateLabelData";
    protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";
    protected const string VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE = "ValidateDirectPrinterAfterOpenFile";
    protected const string ASSIGN_CONFIG_RESULT = "AssignConfigResult";
    protected const string VALIDATE_FEATURE_COMPLETENESS = "ValidateFeatureCompleteness";

    /// <summary>
    /// Target of every plain cancel outcome, including the onward step of
    /// DATA_LOGGING_FAIL_ON_CANCEL and the cancel of DONE_AND_WAIT_FOR_DEVICE_LEAVE. By default a
    /// cancel ends in the ordinary logging step, and an override redirects all of these at once.
    /// </summary>
    protected virtual string CancelActivityId => DATA_LOGGING;

    /// <summary>
    /// Wires setup, file selection and batch size entry, then a per-device cycle: wait for the
    /// device, identify it, check it against the file, write, verify and read back, export and
    /// print labels, and log the result. waitForUserInput is passed to every activity, while
    /// ignoreWarnings reaches only device identification. Steps up to IDENTIFY_DEVICE cancel
    /// straight to CancelActivityId; later steps that define a cancel first pass through
    /// DATA_LOGGING_FAIL_ON_CANCEL.
    /// </summary>
    public StateMachine GetStateMachine(StorageActivity.WorkflowStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
    {
        // Targets may name steps that are registered later in this method, such as STOP, because
        // each target is stored only as an ID string.
        var stateMachine = new StateMachine();

        // Prepare System
        stateMachine.AddTransition(
            PREPARE_SYSTEM,
            new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = OPEN_FILE,
                OnFailure = STOP
            });

        // Open Feature File
        stateMachine.AddTransition(
            OPEN_FILE,
            new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE,
                OnFailure = STOP,
                OnCancel = CancelActivityId
            });
        // Printer check right after the file is opened. A skip proceeds exactly like success, and
        // a retry reruns only this check. A second, separate instance of the same activity runs
        // later under VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING.
        stateMachine.AddTransition(
            VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE,
            new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ENTER_BATCH_SIZE,
                OnFailure = STOP,
                OnCancel = CancelActivityId,
                OnSkip = ENTER_BATCH_SIZE,
                OnRetry = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE
            });

        // Enter batch size (where applicable)
        stateMachine.AddTransition(
            ENTER_BATCH_SIZE,
            new Transition(new WorkflowActivity.ConfigureBatchActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WAIT_FOR_DEVICE_PRESENT,
                OnCancel = CancelActivityId,
                OnRetry = ENTER_BATCH_SIZE
            });

        // Wait for device present            
        stateMachine.AddTransition(
             WAIT_FOR_DEVICE_PRESENT,
                       new Transition(new WaitForDeviceActivity(workflowStorage, waitForUserInput))
                       {
                           OnSuccess = INITIALIZE_COMMUNICATION,
                           OnCancel = CancelActivityId
                       });

        // Initialize Communication
        stateMachine.AddTransition(
            INITIALIZE_COMMUNICATION,
            new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = IDENTIFY_DEVICE,
                OnCancel = CancelActivityId,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_DEVICE_PRESENT
            });

        // Identify Device
        stateMachine.AddTransition(
            IDENTIFY_DEVICE,
            new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.Workflow))
            {
                OnSuccess = GET_DEVICE_PROPERTIES,
                OnFailure = STOP,
                OnCancel = CancelActivityId,
                OnRetry = WAIT_FOR_DEVICE_PRESENT
            });

        // Get Device Properties
        stateMachine.AddTransition(
            GET_DEVICE_PROPERTIES,
            new Transition(new Generic.GetDevicePropertiesActivity(
                workflowStorage,
                CodeTable.kt(6) != 0))
            {
                // From this step on, cancel goes via DATA_LOGGING_FAIL_ON_CANCEL rather than
                // straight to CancelActivityId. Several retries, such as those of the unique ID,
                // file match, write and verify steps, return to WAIT_FOR_DEVICE_PRESENT, which
                // reruns detection, communication setup and identification before the failed step
                // is reached again.
                OnSuccess = UNIQUE_ID_CHECK,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnFailure = STOP
            });

        // Unique ID check
        stateMachine.AddTransition(
            UNIQUE_ID_CHECK,
            new Transition(new WorkflowActivity.UniqueIdCheckActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = WAIT_FOR_DEVICE_PRESENT,
                OnFailure = STOP
            });

        // Check if Devices match Feature File
        stateMachine.AddTransition(
            CHECK_IF_DEVICE_MATCHES_FILE,
            new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CONVERT_FEATURE_DATA,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = WAIT_FOR_DEVICE_PRESENT,
                OnFailure = STOP
            });

       // Convert Feature Data
        stateMachine.AddTransition(
            CONVERT_FEATURE_DATA,
            new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_FEATURE_COMPLETENESS,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_DEVICE_PRESENT
            });

        // Validate Feature Completeness
        stateMachine.AddTransition(
            VALIDATE_FEATURE_COMPLETENESS,
            new Transition(new FeatureCompletenessValidationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = HANDLE_OWP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnFailure = STOP
            });
        
        // Handle OEM Write Protection
        stateMachine.AddTransition(
             HANDLE_OWP,
                       new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
                       {
                           OnSuccess = SET_ACCESS_LEVEL,
                           OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                           OnRetry = WAIT_FOR_DEVICE_PRESENT,
                           OnFailure = STOP
                       });

        // Set Access Level
        stateMachine.AddTransition(
            SET_ACCESS_LEVEL,
            new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = TRACEABILITY,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL
            });

        // Traceability
        stateMachine.AddTransition(
            TRACEABILITY,
            new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = SET_FEATURE_WRITE_FLAGS,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = TRACEABILITY
            });
      
        //Set feature write flag
        stateMachine.AddTransition(
            SET_FEATURE_WRITE_FLAGS,
            new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WRITE_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = SET_FEATURE_WRITE_FLAGS
            });

        // Write Feature Data
        stateMachine.AddTransition(
            WRITE_FEATURE_DATA,
            new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VERIFY_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = WAIT_FOR_DEVICE_PRESENT
            });

        // Verify Feature Data
        stateMachine.AddTransition(
            VERIFY_FEATURE_DATA,
            new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = READ_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = WAIT_FOR_DEVICE_PRESENT
            });

        // Read Feature Data
        stateMachine.AddTransition(
            READ_FEATURE_DATA,
            new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_ACCESS_LEVEL,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = READ_FEATURE_DATA
            });

        // Reset Access Level
        stateMachine.AddTransition(
            RESET_ACCESS_LEVEL,
            new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = FINALIZE_COMMUNICATION
            });

        // Finalize Communication
        stateMachine.AddTransition(
            FINALIZE_COMMUNICATION,
            new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ECOFACTORYLINK,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = INITIALIZE_COMMUNICATION
            });

        // EcoFactorylink
        stateMachine.AddTransition(
            ECOFACTORYLINK,
            new Transition(new WorkflowActivity.EcoFactorylinkInputExporterActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
                OnRetry = ECOFACTORYLINK,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING
            });

        // Generate and export label data
        stateMachine.AddTransition(
            GENERATE_AND_EXPORT_LABEL_DATA,
            new Transition(new WorkflowActivity.GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = GENERATE_LABEL_IMAGE,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = GENERATE_AND_EXPORT_LABEL_DATA
            });

        // Generate label image
        stateMachine.AddTransition(
            GENERATE_LABEL_IMAGE,
            new Transition(new WorkflowGenerateLabelImageActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnRetry = GENERATE_LABEL_IMAGE
            });

        // Second printer check, run just before printing. A skip here jumps to DATA_LOGGING and so
        // bypasses both printing and ASSIGN_CONFIG_RESULT. ModifyStateMachine removes this step
        // outside direct printing.
        stateMachine.AddTransition(
            VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
            new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = PRINTING,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING
            });

        // Printing
        stateMachine.AddTransition(
            PRINTING,
            new Transition(new PrintingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ASSIGN_CONFIG_RESULT,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_FAIL_ON_CANCEL,
                OnSkip = DATA_LOGGING,
                OnRetry = PRINTING
            });

        // DataLogging
        stateMachine.AddTransition(
            DATA_LOGGING,
            new Transition(new WorkflowActivity.DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DONE_AND_WAIT_FOR_DEVICE_LEAVE,
                OnSkip = DONE_AND_WAIT_FOR_DEVICE_LEAVE,
                OnRetry = DATA_LOGGING
            });
        // Logging entry reached from the cancel outcomes after identification and from its own
        // retry. Success or skip hands on to CancelActivityId, so with the default value the plain
        // DATA_LOGGING step runs as well.
        stateMachine.AddTransition(
            DATA_LOGGING_FAIL_ON_CANCEL,
            new Transition(new WorkflowActivity.DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CancelActivityId,
                OnSkip = CancelActivityId,
                OnRetry = DATA_LOGGING_FAIL_ON_CANCEL
            });
        // Reached only on PRINTING success and given only a success target. It leads to
        // DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE, the one logging entry whose success continues to the
        // batch guard.
        stateMachine.AddTransition(
            ASSIGN_CONFIG_RESULT,
            new Transition(new AssignConfigurationResultActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE
            });
        // Logging after a successful configuration; success goes on to the batch guard, while a
        // skip waits for the device to leave without checking the batch (the plain DATA_LOGGING
        // entry's skip may be sent back to the label steps by ModifyStateMachine).
        stateMachine.AddTransition(
            DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE,
            new Transition(new WorkflowActivity.DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = BATCH_COMPLETED_GUARD,
                OnSkip = DONE_AND_WAIT_FOR_DEVICE_LEAVE,
                OnRetry = DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE
            });

        // Done or Batch Completed
        stateMachine.AddTransition(
            DONE_AND_WAIT_FOR_DEVICE_LEAVE,
            new Transition(new DoneAndWaitForDeviceLeaveActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WAIT_FOR_DEVICE_PRESENT,
                OnCancel = CancelActivityId
            });

        // Batch completed guard
        stateMachine.AddTransition(
            BATCH_COMPLETED_GUARD,
            new Transition(new WorkflowActivity.BatchCompleteGuardActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DONE_AND_WAIT_FOR_DEVICE_LEAVE,
                OnBatchSuccess = FINISH_BATCH
            });
        // The guard's OnBatchSuccess lands here. Finishing a batch returns to OPEN_FILE, so the
        // next batch starts with a new file and batch size, and PREPARE_SYSTEM is not rerun. A
        // plain guard success instead goes to DONE_AND_WAIT_FOR_DEVICE_LEAVE, whose success loops
        // to WAIT_FOR_DEVICE_PRESENT for the next device in the same batch.
        stateMachine.AddTransition(
            FINISH_BATCH,
            new Transition(new WorkflowActivity.FinishBatchActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = OPEN_FILE
            });          

        // Stop
        stateMachine.AddTransition(
            STOP,
            new Transition(new Generic.StopActivity(workflowStorage, waitForUserInput)));

        // START & FINAL
        stateMachine.StartActivityId = PREPARE_SYSTEM;
        // STOP is the only final step as well as the shutdown target, and its transition sets no
        // outcome properties.
        stateMachine.FinalActivitiesIds = new System.Collections.Generic.List<string> { STOP };
        stateMachine.ShutdownActivityId = STOP;

        // The machine is returned without any settings-dependent routing; that routing is applied
        // only by ModifyStateMachine.
        return stateMachine;
    }

    /// <summary>
    /// Rewires the machine for the current storage settings. With specific label data in direct
    /// printing, the skip of DATA_LOGGING goes to ADD_SPECIFIC_LABEL_DATA and then to the printer
    /// check. Without label data outside direct printing, that skip goes to
    /// GENERATE_AND_EXPORT_LABEL_DATA, and export success goes to PRINTING. Without label data in
    /// direct printing, the skip keeps its DONE_AND_WAIT_FOR_DEVICE_LEAVE target.
    /// </summary>
    public virtual void ModifyStateMachine(StateMachine stateMachine, StorageActivity.WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        // Evaluated once per call. ADD_SPECIFIC_LABEL_DATA is registered only when this is true;
        // otherwise the step does not exist in the machine.
        var addSpecificLabelData = IsSpecificLabelDataRequired(workflowStorage);
        if (addSpecificLabelData)
        {
            stateMachine.AddTransition(
                ADD_SPECIFIC_LABEL_DATA,
                new Transition(new AddSpecificLabelDataActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = (workflowStorage.ConfigurationMode == StorageActivity.DeviceConfigurationMode.DirectPrinting)
                        ? VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING
                        : GENERATE_AND_EXPORT_LABEL_DATA,
                    OnCancel = CancelActivityId
                });

            // Steps that skip to DATA_LOGGING, such as traceability or writing, now still reach
            // the label steps. DATA_LOGGING_WAIT_FOR_DEVICE_LEAVE keeps its own skip target
            // unchanged.
            stateMachine.ModifyTransition(
                DATA_LOGGING,
                TransitionType.OnSkip,
                ADD_SPECIFIC_LABEL_DATA);
        }
        else if (workflowStorage.ConfigurationMode != StorageActivity.DeviceConfigurationMode.DirectPrinting)
        {
            // Without specific label data, only non-direct modes reroute this skip; in direct
            // printing the skip keeps its original target.
            stateMachine.ModifyTransition(
                DATA_LOGGING,
                TransitionType.OnSkip,
                GENERATE_AND_EXPORT_LABEL_DATA);
        }

        // Outside direct printing the label image and printer check steps are removed, so a
        // successful export is sent straight to PRINTING to avoid pointing at a removed step.
        if (workflowStorage.ConfigurationMode != StorageActivity.DeviceConfigurationMode.DirectPrinting)
        {
            stateMachine.ModifyTransition(
                GENERATE_AND_EXPORT_LABEL_DATA,
                TransitionType.OnSuccess,
                PRINTING);
            // Once export success is redirected, and with the mode-dependent target set at
            // ADD_SPECIFIC_LABEL_DATA, no remaining step refers to either removed ID.
            stateMachine.RemoveActivity(VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING);
            stateMachine.RemoveActivity(GENERATE_LABEL_IMAGE);
        }

        // Prepare localization stuff.
        stateMachine.CurrentCultureInfo = !string.IsNullOrEmpty(workflowStorage.SelectedLanguage)
            ? System.Globalization.CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage)
            : System.Globalization.CultureInfo.InvariantCulture;
    }
}
