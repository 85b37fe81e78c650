/*
 * Builds the workflow state machine as a graph of named activities, each wrapped in a Transition
 * that maps the activity's outcomes (success, failure, cancel, skip, retry, batch success) to the
 * id of the next activity. GetStateMachine creates the default graph on every call, and every
 * activity in it shares one WorkflowStorage instance and the waitForUserInput flag.
 * ModifyStateMachine then adds, removes and rewires activities from the storage's settings:
 * scheduler files, IdentifyAlways, CheckDevicePresent, WriteAndVerify, configuration mode, data
 * logging and language. Its edits target ids that GetStateMachine registers, so it works on that
 * method's result.
 */
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using System.Collections.Generic;
using System.Globalization;
using StateMachineHandler;
using WorkflowActivities;
using WorkflowActivities.Workflow;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using FeaturesHandler.Activity;
using HWProfile;
using Utility;
using Security.Activity;
using Scheduler.Activity;
using Traceability.Activity;

internal partial class WorkflowStateMachineFactory : IAbstractStateMachineFactory
{
    /// <summary>
    /// The string values, not the constant names, are the ids the state machine uses as keys, so
    /// every value here must stay distinct. Some values differ from their constant names
    /// (CHECK_IF_DEVICE_MATCHES_FILE is "CheckIfFeaturesMatchFile" and GENERATE_LABEL_IMAGE is
    /// "GenerateLabelData"), so search by value when tracing logs.
    /// </summary>
    protected const string PREPARE_SYSTEM = "PrepareSystem";
    protected const string OPEN_FILE = "OpenFile";
    protected const string ENTER_BATCH_SIZE = "EnterBatchSize";
    protected const string INITIALIZE_FIRST_TIME_COMMUNICATION = "InitializeFirstTimeCommunication";
    protected const string INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME = "InitializeCommunicationAfterFirstTime";
    protected const string WAIT_FOR_CONNECTED_DEVICE = "WaitForConnectedDevice";
    protected const string IDENTIFY_DEVICE = "IdentifyDevice";
    protected const string CONVERT_FEATURE_DATA = "ConvertFeatureData";
    protected const string CHECK_IF_DEVICE_MATCHES_FILE = "CheckIfFeaturesMatchFile";
    protected const string HANDLE_OWP = "HandleOemWriteProtection";
    protected const string SET_ACCESS_LEVEL = "SetAccessLevel";
    protected const string TRACEABILITY = "Traceability";
    protected const string WRITE_FEATURE_DATA = "WriteFeatureData";
    protected const string VERIFY_FEATURE_DATA = "VerifyFeatureData";
    protected const string EXECUTE_SCHEDULE = "ExecuteSchedule";
    protected const string RESET_ACCESS_LEVEL = "ResetAccessLevel";
    protected const string FINALIZE_COMMUNICATION = "FinalizeCommunication";
    protected const string ADD_SPECIFIC_LABEL_DATA = "AddSpecificLabelData";
    protected const string DONE_AND_CONNECT_NEXT_DEVICE = "DoneAndConnectNextDevice";
    protected const string STOP = "Stop";
    protected const string RESET_SHORTADDRESS = "ResetShortAddress";
    protected const string DALI_FACTORY_NEW = "DaliFactoryNew";
    protected const string BATCH_COMPLETED_GUARD = "BatchCompletedGuard";
    protected const string FINISH_BATCH = "FinishBatch";
    protected const string GENERATE_AND_EXPORT_LABEL_DATA = "GenerateAndExportLabelData";
    protected const string READ_FEATURE_DATA = "ReadFeatureData";
    protected const string GET_DEVICE_PROPERTIES = "GetDeviceProperties";
    protected const string CHECK_DEVICE_PRESENT = "CheckDevicePresent";
    protected const string DATA_LOGGING = "DataLogging";
    protected const string DATA_LOGGING_WAIT_FOR_DEVICE = "DataLoggingWaitForDevice";
    protected const string DATA_LOGGING_ON_CANCEL = "DataLoggingCancel";
    protected const string PRINTING = "Printing";
    protected const string IDENTICAL_DEVICE_COMPARISON = "IdenticalDeviceComparison";
    protected const string LOAD_SCHEDULE = "LoadSchedule";
    protected const string CHECK_SCHEDULE = "CheckSchedule";
    protected const string GENERATE_LABEL_IMAGE = "GenerateLabelData";
    protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";
    protected const string VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE = "ValidateDirectPrinterAfterOpenFile";
    protected const string ASSIGN_CONFIG_RESULT = "AssignConfigResult";
    protected const string VALIDATE_FEATURE_COMPLETENESS = "ValidateFeatureCompleteness";

    /// <summary>
    /// A subclass can override this to redirect every cancel that uses it: the early steps,
    /// DONE_AND_CONNECT_NEXT_DEVICE, the optional added steps and the end of
    /// DATA_LOGGING_ON_CANCEL. With the default value, cancelling in DoneAndConnectNextDevice leads
    /// back to the same activity.
    /// </summary>
    protected virtual string CancelTarget => DONE_AND_CONNECT_NEXT_DEVICE;

    public StateMachine GetStateMachine(
        WorkflowStorage workflowStorage,
        bool waitForUserInput,
        bool ignoreWarnings)
    {
        // A fresh machine and fresh activity instances are built on each call, so no state carries
        // over between machines except what sits in workflowStorage. ignoreWarnings reaches only
        // IdentifyDeviceActivity. GetDevicePropertiesActivity gets the result of comparing
        // ApplicationProfile.ScriptTool with ApplicationProfile.Plugin instead of
        // waitForUserInput.
        StateMachine stateMachine = new StateMachine();

        // Run order comes from the OnSuccess ids, not from registration order; LOAD_SCHEDULE is
        // registered before the printer check that leads to it. Default success path:
        // PrepareSystem, OpenFile, printer check, LoadSchedule, CheckSchedule, EnterBatchSize,
        // WaitForConnectedDevice, communication init, identify, properties, identical-device
        // comparison, file match, conversion, completeness, OWP, access level, traceability,
        // write, verify, read, short address reset, factory new, access reset, finalize, label
        // export, label image, printer check, printing, result, DataLogging, batch guard. The
        // guard then leads to DoneAndConnectNextDevice, which reconnects without waiting, or to
        // FinishBatch, which returns to OpenFile.
        stateMachine.StartActivityId = PREPARE_SYSTEM;
        // STOP is the only final id, and its own transition sets no targets. Most OnFailure
        // outcomes lead here. Some steps leave OnFailure or other outcomes unset, so those
        // outcomes have no target in this graph. Retry targets are not always the step itself.
        // VerifyFeatureData retries from ConvertFeatureData, so completeness, OWP, access level,
        // traceability and writing all run again. FinalizeCommunication retries from communication
        // init. The comparison, conversion, file-match and OWP steps retry from
        // WaitForConnectedDevice.
        stateMachine.FinalActivitiesIds = new List<string>() { STOP };

        // Prepare System
        stateMachine.AddTransition(
            PREPARE_SYSTEM,
            new Transition(new PrepareSystemActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = OPEN_FILE,
                OnFailure = STOP
            });

        // Open File
        stateMachine.AddTransition(
            OPEN_FILE,
            new Transition(new OpenFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE,
                OnFailure = STOP,
                OnCancel = CancelTarget
            });

        // Load schedule file
        stateMachine.AddTransition(
            LOAD_SCHEDULE,
            new Transition(new LoadScheduleFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CHECK_SCHEDULE,
                OnFailure = STOP,
                OnCancel = CancelTarget
            });

        // Validate Direct Printer After OpenFile
        stateMachine.AddTransition(
            VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE,
            new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = LOAD_SCHEDULE,
                OnFailure = STOP,
                OnCancel = CancelTarget,
                OnSkip = LOAD_SCHEDULE,
                OnRetry = VALIDATE_DIRECT_PRINTER_AFTER_OPEN_FILE
            });

        // Check schedule
        stateMachine.AddTransition(
            CHECK_SCHEDULE,
            new Transition(new CheckSchedulerActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ENTER_BATCH_SIZE,
                OnFailure = STOP,
                OnCancel = CancelTarget
            });

        // Enter Batch Size
        stateMachine.AddTransition(
            ENTER_BATCH_SIZE,
            new Transition(new ConfigureBatchActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WAIT_FOR_CONNECTED_DEVICE,
                OnCancel = CancelTarget,
                OnRetry = ENTER_BATCH_SIZE
            });

        // Wait for connected device
        stateMachine.AddTransition(
            WAIT_FOR_CONNECTED_DEVICE,
            new Transition(new WaitForConnectedDeviceActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME,
                OnCancel = CancelTarget
            });

        // Initialize Communication After First Time
        stateMachine.AddTransition(
            INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME,
            new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = IDENTIFY_DEVICE,
                OnCancel = CancelTarget,
                OnFailure = STOP
            });

        // Identify device
        stateMachine.AddTransition(
            IDENTIFY_DEVICE,
            new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.Plugin))
            {
                OnSuccess = GET_DEVICE_PROPERTIES,
                OnFailure = STOP,
                OnCancel = CancelTarget,
                OnRetry = IDENTIFY_DEVICE
            });

        // Get device properties
        stateMachine.AddTransition(
            GET_DEVICE_PROPERTIES,
            new Transition(new GetDevicePropertiesActivity(workflowStorage, ApplicationProfile.ScriptTool == ApplicationProfile.Plugin))
            {
                OnSuccess = IDENTICAL_DEVICE_COMPARISON,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnFailure = STOP
            });

        // Identical device comparison
        stateMachine.AddTransition(
            IDENTICAL_DEVICE_COMPARISON,
            new Transition(new IdenticalDeviceComparisonActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CHECK_IF_DEVICE_MATCHES_FILE,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_CONNECTED_DEVICE
            });

        // Convert Feature Data
        stateMachine.AddTransition(CONVERT_FEATURE_DATA,
            new Transition(new ConvertFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_FEATURE_COMPLETENESS,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_CONNECTED_DEVICE
            });

        // Check if device matches file
        stateMachine.AddTransition(
            CHECK_IF_DEVICE_MATCHES_FILE,
            new Transition(new CheckIfDeviceMatchesFileActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CONVERT_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnRetry = WAIT_FOR_CONNECTED_DEVICE
            });

        // Validate Feature Completeness
        stateMachine.AddTransition(
          VALIDATE_FEATURE_COMPLETENESS,
          new Transition(new FeatureCompletenessValidationActivity(workflowStorage, waitForUserInput))
          {
              OnSuccess = HANDLE_OWP,
              OnCancel = DATA_LOGGING_ON_CANCEL,
              OnFailure = STOP
          });

        // Handle Oem Write Protection
        stateMachine.AddTransition(
            HANDLE_OWP,
            new Transition(new HandleOwpActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = SET_ACCESS_LEVEL,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnFailure = STOP,
                OnRetry = WAIT_FOR_CONNECTED_DEVICE
            });

        // Set Access Level
        stateMachine.AddTransition(
            SET_ACCESS_LEVEL,
            new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = TRACEABILITY,
                OnCancel = DATA_LOGGING_ON_CANCEL
            });

        // Traceability
        stateMachine.AddTransition(
            TRACEABILITY,
            new Transition(new TraceabilityActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WRITE_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = TRACEABILITY
            });

        // Write Feature Data
        stateMachine.AddTransition(
            WRITE_FEATURE_DATA,
            new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VERIFY_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = WRITE_FEATURE_DATA
            });

        // Verify Feature Data
        stateMachine.AddTransition(
            VERIFY_FEATURE_DATA,
            new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = READ_FEATURE_DATA,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = CONVERT_FEATURE_DATA
            });

        // Read Feature Data
        stateMachine.AddTransition(
            READ_FEATURE_DATA,
            new Transition(new ReadFeatureDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_SHORTADDRESS,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = READ_FEATURE_DATA
            });

        // Reset short address
        stateMachine.AddTransition(
            RESET_SHORTADDRESS,
            new Transition(new ResetShortAddressActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DALI_FACTORY_NEW,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = RESET_SHORTADDRESS
            });

        // Dali Factory New
        stateMachine.AddTransition(
            DALI_FACTORY_NEW,
            new Transition(new DaliFactoryNewActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = RESET_ACCESS_LEVEL,
                OnFailure = STOP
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
            new Transition(new FinalizeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = GENERATE_AND_EXPORT_LABEL_DATA,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME
            });

        // Generate and export label data
        stateMachine.AddTransition(
            GENERATE_AND_EXPORT_LABEL_DATA,
            new Transition(new GenerateAndExportLabelDataActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = GENERATE_LABEL_IMAGE,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = GENERATE_AND_EXPORT_LABEL_DATA
            });

        // Generate label data
        stateMachine.AddTransition(
            GENERATE_LABEL_IMAGE,
            new Transition(new WorkflowGenerateLabelImageActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnRetry = GENERATE_LABEL_IMAGE
            });

        // Validate Direct Printer
        stateMachine.AddTransition(
            VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
            new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = PRINTING,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING
            });

        // Printing
        stateMachine.AddTransition(
            PRINTING,
            new Transition(new PrintingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ASSIGN_CONFIG_RESULT,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = PRINTING
            });

        // Assign Configuration Result
        stateMachine.AddTransition(
            ASSIGN_CONFIG_RESULT,
            new Transition(new AssignConfigurationResultActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DATA_LOGGING
            });
        
        // Data Logging
        stateMachine.AddTransition(
            DATA_LOGGING,
            new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = BATCH_COMPLETED_GUARD,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = DATA_LOGGING
            });

        // Batch Completed Guard
        stateMachine.AddTransition(
            BATCH_COMPLETED_GUARD,
            new Transition(new BatchCompleteGuardActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = DONE_AND_CONNECT_NEXT_DEVICE,
                OnBatchSuccess = FINISH_BATCH
            });

        // Done and connect next device
        stateMachine.AddTransition(
            DONE_AND_CONNECT_NEXT_DEVICE,
            new Transition(new DoneAndConnectNextDeviceActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = INITIALIZE_COMMUNICATION_AFTER_FIRST_TIME,
                OnCancel = CancelTarget
            });

        // Finish Batch
        stateMachine.AddTransition(
            FINISH_BATCH,
            new Transition(new FinishBatchActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = OPEN_FILE
            });

        // Stop
        stateMachine.AddTransition(
            STOP,
            new Transition(new StopActivity(workflowStorage, waitForUserInput)));

        // Data Logging on cancel
        stateMachine.AddTransition(
            DATA_LOGGING_ON_CANCEL,
            new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = CancelTarget,
                OnSkip = CancelTarget,
                OnRetry = DATA_LOGGING_ON_CANCEL
            });

        // Data Logging and wait for next device
        stateMachine.AddTransition(
            DATA_LOGGING_WAIT_FOR_DEVICE,
            new Transition(new DataLoggingActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = WAIT_FOR_CONNECTED_DEVICE,
                OnSkip = WAIT_FOR_CONNECTED_DEVICE,
                OnRetry = DATA_LOGGING_WAIT_FOR_DEVICE
            });

        // STOP is both the final and the shutdown id. DataLoggingActivity is registered three
        // times as separate instances. DATA_LOGGING follows a finished device and continues to the
        // batch guard. DATA_LOGGING_ON_CANCEL is reached by cancelling from GetDeviceProperties
        // onward and continues to CancelTarget. DATA_LOGGING_WAIT_FOR_DEVICE is reached by skips
        // and continues to WaitForConnectedDevice. Both success and skip lead to the same target
        // in the last two, so the device is logged, when logging runs, before the flow moves on.
        stateMachine.ShutdownActivityId = STOP;

        // The machine returned here still holds every default step. Scheduling, first-time
        // initialization, device-present checks and removals are applied only by
        // ModifyStateMachine.
        return stateMachine;
    }

    /// <summary>
    /// Several blocks below set ENTER_BATCH_SIZE's OnSuccess in turn, so the order of the blocks
    /// decides which target is applied last. Example: with IdentifyAlways and CheckDevicePresent
    /// both false and data logging with device properties enabled, the second block points it at
    /// INITIALIZE_FIRST_TIME_COMMUNICATION, and the data logging block then removes that step and
    /// points it at GET_DEVICE_PROPERTIES.
    /// </summary>
    public virtual void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        // Only when scheduler file is selected: Execute Schedule
        if (!string.IsNullOrEmpty(workflowStorage.SchedulerFileLocation) || !string.IsNullOrEmpty(workflowStorage.SingleShotSchedulerFileLocation))
        {
            // The schedule step exists only when a scheduler file or a single-shot scheduler file
            // is set. After it runs, the flow continues with assigning the configuration result.
            stateMachine.AddTransition(
            EXECUTE_SCHEDULE, 
            new Transition(new ExecuteScheduleActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = ASSIGN_CONFIG_RESULT,
                OnFailure = STOP,
                OnCancel = DATA_LOGGING_ON_CANCEL,
                OnSkip = DATA_LOGGING_WAIT_FOR_DEVICE,
                OnRetry = EXECUTE_SCHEDULE
            });

            // Printing success now leads to the schedule step, which returns to
            // ASSIGN_CONFIG_RESULT. The schedule therefore runs between printing and assigning the
            // result instead of being skipped.
            stateMachine.ModifyTransition(PRINTING, TransitionType.OnSuccess, EXECUTE_SCHEDULE);                    
        }

        // Runs only when IdentifyAlways and CheckDevicePresent are both false. The first device
        // after batch entry, and a device reached through a skip, then go straight to
        // initialization and identification without WaitForConnectedDevice.
        // DoneAndConnectNextDevice and the FinalizeCommunication retry still use the
        // after-first-time step.
        if (!workflowStorage.WorkflowConfiguration.IdentifyAlways && !workflowStorage.WorkflowConfiguration.CheckDevicePresent)
        {
            // Uses its own id and its own InitializeCommunicationActivity instance, with the same
            // targets as the after-first-time step. The data logging block below can remove this
            // id by name without touching the other step.
            stateMachine.AddTransition(INITIALIZE_FIRST_TIME_COMMUNICATION, new Transition(new InitializeCommunicationActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = IDENTIFY_DEVICE,
                OnCancel = CancelTarget,
                OnFailure = STOP
            });

            stateMachine.ModifyTransition(ENTER_BATCH_SIZE, TransitionType.OnSuccess, INITIALIZE_FIRST_TIME_COMMUNICATION);
            // Only the skip outcome is redirected. DATA_LOGGING_WAIT_FOR_DEVICE's success still
            // leads to WaitForConnectedDevice.
            stateMachine.ModifyTransition(DATA_LOGGING_WAIT_FOR_DEVICE, TransitionType.OnSkip, INITIALIZE_FIRST_TIME_COMMUNICATION);
        }

        // Runs only for CheckDevicePresent without IdentifyAlways and without WriteAndVerify. If
        // WriteAndVerify is also set, neither this block nor the one above runs, so EnterBatchSize
        // keeps WaitForConnectedDevice unless a later block changes it.
        if (workflowStorage.WorkflowConfiguration.CheckDevicePresent && !workflowStorage.WorkflowConfiguration.IdentifyAlways && !workflowStorage.WorkflowConfiguration.WriteAndVerify)
        {
            // Success jumps straight to the batch guard and bypasses identification, writing,
            // labels and printing. Failure and retry both return to this step, so it repeats until
            // it succeeds or is cancelled.
            stateMachine.AddTransition(
                CHECK_DEVICE_PRESENT,
                new Transition(new CheckIfDevicePresentActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = BATCH_COMPLETED_GUARD,
                    OnCancel = CancelTarget,
                    OnFailure = CHECK_DEVICE_PRESENT,
                    OnRetry = CHECK_DEVICE_PRESENT
                });

            stateMachine.ModifyTransition(
                ENTER_BATCH_SIZE, TransitionType.OnSuccess, CHECK_DEVICE_PRESENT);
        }            

        // The label step is inserted after DaliFactoryNew and replaces its default link to
        // ResetAccessLevel. It sets no failure, skip or retry target.
        if (FullWorkflowStateMachineFactory.IsSpecificLabelDataRequired(workflowStorage))
        {
            // In Configuration mode this continues to resetting the access level. Otherwise it
            // continues to the schedule step.
            stateMachine.AddTransition(
                ADD_SPECIFIC_LABEL_DATA,
                new Transition(new AddSpecificLabelDataActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = workflowStorage.ConfigurationMode == DeviceConfigurationMode.Configuration ? RESET_ACCESS_LEVEL : EXECUTE_SCHEDULE,
                    OnCancel = CancelTarget,
                });

            stateMachine.ModifyTransition(
                DALI_FACTORY_NEW, TransitionType.OnSuccess, ADD_SPECIFIC_LABEL_DATA);
        }
        else if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.Configuration)
        {
            // Outside Configuration mode, with no specific label data, DaliFactoryNew leads to the
            // schedule step. This passes over access reset, finalize, label generation and
            // printing. The schedule step then continues to ASSIGN_CONFIG_RESULT. In Configuration
            // mode DaliFactoryNew keeps ResetAccessLevel.
            stateMachine.ModifyTransition(DALI_FACTORY_NEW, TransitionType.OnSuccess, EXECUTE_SCHEDULE);
        }
        
        if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.Configuration)
        {
            stateMachine.ModifyTransition(CHECK_SCHEDULE, TransitionType.OnSuccess, ENTER_BATCH_SIZE);

            // Outside Configuration mode these three steps are removed from the machine by id,
            // after all additions above have been made.
            stateMachine.RemoveActivity(IDENTIFY_DEVICE);
            stateMachine.RemoveActivity(CONVERT_FEATURE_DATA);
            stateMachine.RemoveActivity(CHECK_IF_DEVICE_MATCHES_FILE);

            if (workflowStorage.WorkflowConfiguration.IdentifyAlways)
            {
                // With IdentifyAlways outside Configuration mode, batch entry leads straight to
                // reading device properties, without WaitForConnectedDevice or communication init.
                // This overrides the targets set earlier.
                stateMachine.ModifyTransition(ENTER_BATCH_SIZE, TransitionType.OnSuccess, GET_DEVICE_PROPERTIES);
            }
        }

        if (workflowStorage.DataLoggingEnabled)
        {
            // Applies only when data logging reads device properties and IdentifyAlways is false.
            // The first device then goes from batch entry to GetDeviceProperties, replacing
            // whichever entry step the blocks above added.
            if (workflowStorage.DataLoggingReadDevicePropertiesEnabled && !workflowStorage.WorkflowConfiguration.IdentifyAlways)
            {
                if (workflowStorage.WorkflowConfiguration.CheckDevicePresent)
                {
                    // Removes the device-present step added above, which exists only if
                    // WriteAndVerify was false, and points batch entry at device properties
                    // instead.
                    stateMachine.RemoveActivity(CHECK_DEVICE_PRESENT);
                    stateMachine.ModifyTransition(ENTER_BATCH_SIZE, TransitionType.OnSuccess, GET_DEVICE_PROPERTIES);
                }
                else
                {
                    // Both flags were false here, so the second block added
                    // INITIALIZE_FIRST_TIME_COMMUNICATION and pointed two links at it. The step is
                    // removed, and both links, batch entry success and the skip after data
                    // logging, are moved to GetDeviceProperties.
                    stateMachine.RemoveActivity(INITIALIZE_FIRST_TIME_COMMUNICATION);
                    stateMachine.ModifyTransition(ENTER_BATCH_SIZE, TransitionType.OnSuccess, GET_DEVICE_PROPERTIES);
                    stateMachine.ModifyTransition(DATA_LOGGING_WAIT_FOR_DEVICE, TransitionType.OnSkip, GET_DEVICE_PROPERTIES);
                }
            }
        }

        // A null or empty SelectedLanguage gives InvariantCulture. Otherwise CreateSpecificCulture
        // turns the name into a specific culture, for example "de" into de-DE.
        stateMachine.CurrentCultureInfo =
            !string.IsNullOrEmpty(workflowStorage.SelectedLanguage) ? CultureInfo.CreateSpecificCulture(workflowStorage.SelectedLanguage) : CultureInfo.InvariantCulture;
    }
}
