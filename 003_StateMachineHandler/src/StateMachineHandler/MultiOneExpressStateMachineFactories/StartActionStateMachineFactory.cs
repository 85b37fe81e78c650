/*
 * Builds the MultiOne Express production loop: after preparing the system it waits for a device,
 * writes feature data to it over NFC, prints a label and then waits for the next device. The write
 * path runs identify, initialize features, create the AOC and minimum 1-10 V dim level features,
 * handle OEM write protection, set the access level, traceability, set write flags, write, verify,
 * reset the access level and finalize communication. Label generation then hands off to printer
 * selection, validation and printing. Any cancel or failure routes to the single final Stop state,
 * and every activity shares the same workflowStorage.
 */
using System;
using System.Collections.Generic;
using ActivitiesExecutor;
using ActivitiesInterface;
using DevLayer.Activity;
using WorkflowActivities;
using FeaturesHandler.Activity;
using WorkflowActivities.Storage;
using Utility;
using WorkflowDataHandler;
using Security.Activity;
using WorkflowActivities.MultiOneExpress;
using WorkflowActivities.MultiOneBasic;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class StartActionStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        protected const string PREPARE_SYSTEM = "PrepareSystem";
        protected const string WAIT_FOR_DEVICE_TO_START = "WaitForDeviceToStart";
        protected const string INITIALIZE_COMMUNICATION = "InitializeCommunication";
        protected const string IDENTIFY_DEVICE = "IdentifyDevice";
        protected const string INITIALIZE_FEATURES_TO_WRITE = "InitializeFeaturesToWrite";
        protected const string CREATE_AOC_FEATURE = "CreateAocFeature";
        protected const string CREATE_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT_FEATURE = "CreateMinDimLevel1ToTenVFeature";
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

        /// <summary>
        /// These printing states are declared apart from the write states. At run time they follow
        /// FinalizeCommunication in the order GenerateLabelImage, SelectDefaultPrinter,
        /// ValidateDirectPrinterBeforePrinting, Printing.
        /// </summary>
        protected const string GENERATE_LABEL_IMAGE = "GenerateLabelImage";
        protected const string VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING = "ValidateDirectPrinterBeforePrinting";
        protected const string PRINTING = "Printing";
        protected const string SELECT_DEFAULT_PRINTER = "SelectDefaultPrinter";

        public StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            StateMachine stateMachine = new StateMachine();

            stateMachine.StartActivityId = PREPARE_SYSTEM;

            // Stop is the only final state, so the machine keeps cycling through devices until
            // some step reports a cancel or failure.
            stateMachine.FinalActivitiesIds = new List<string> { STOP };

            stateMachine.ShutdownActivityId = STOP;

            {
                // This reset runs once, when the machine is built. The loop back from
                // DoneAndWaitForDeviceToStart never returns to this point, so the value is not
                // reset again between devices.
                workflowStorage.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(Step), Step.None), string.Empty);

                stateMachine.AddTransition(PREPARE_SYSTEM, new Transition(new PrepareBasicSystemActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = WAIT_FOR_DEVICE_TO_START,
                    OnFailure = STOP,
                    OnRetry = PREPARE_SYSTEM
                });

                // Entered both after preparation and at the end of each device cycle. Each new
                // device starts the write path from here, and preparation is not repeated for it.
                stateMachine.AddTransition(WAIT_FOR_DEVICE_TO_START, new Transition(new WaitForDeviceToStartActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = INITIALIZE_COMMUNICATION,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                stateMachine.AddTransition(INITIALIZE_COMMUNICATION, new Transition(new InitializeNfcCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = IDENTIFY_DEVICE,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                // Identification uses the MultiOneExpress profile. This is the only activity here
                // that receives ignoreWarnings.
                stateMachine.AddTransition(IDENTIFY_DEVICE, new Transition(new IdentifyDeviceActivity(workflowStorage, waitForUserInput, ignoreWarnings, ApplicationProfile.MultiOneExpress))
                {
                    OnSuccess = INITIALIZE_FEATURES_TO_WRITE,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                stateMachine.AddTransition(INITIALIZE_FEATURES_TO_WRITE, new Transition(new InitializeFeaturesToWriteActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CREATE_AOC_FEATURE,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                stateMachine.AddTransition(CREATE_AOC_FEATURE, new Transition(new CreateAocFeatureActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = CREATE_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT_FEATURE,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                stateMachine.AddTransition(CREATE_MIN_DIM_LEVEL_ONE_TO_TEN_VOLT_FEATURE, new Transition(new CreateMinDimLevel1To10VFeatureActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = HANDLE_OWP,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                stateMachine.AddTransition(HANDLE_OWP, new Transition(new HandleOwpSimplifiedWorkflowActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SET_ACCESS_LEVEL,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                // The access level is set before traceability and the write steps, and
                // ResetAccessLevel is reached only after verification succeeds. A failure or
                // cancel in between goes straight to Stop, bypassing both ResetAccessLevel and
                // FinalizeCommunication.
                stateMachine.AddTransition(SET_ACCESS_LEVEL, new Transition(new SetAccessLevelActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = TRACEABILITY,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                stateMachine.AddTransition(TRACEABILITY, new Transition(new Traceability.Activity.TraceabilityActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SET_FEATURE_WRITE_FLAGS,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                stateMachine.AddTransition(SET_FEATURE_WRITE_FLAGS, new Transition(new SetFeatureWriteFlagsActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = WRITE_FEATURE_DATA,
                    OnFailure = STOP,
                    OnCancel = STOP
                });

                stateMachine.AddTransition(WRITE_FEATURE_DATA, new Transition(new WriteFeatureDataActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = VERIFY_FEATURE_DATA,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                stateMachine.AddTransition(VERIFY_FEATURE_DATA, new Transition(new VerifyFeatureDataActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = RESET_ACCESS_LEVEL,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                stateMachine.AddTransition(RESET_ACCESS_LEVEL, new Transition(new ResetAccessLevelActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = FINALIZE_COMMUNICATION,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                // Success leaves the device steps and moves to label output. The write path has
                // finished for this device by the time the label is generated.
                stateMachine.AddTransition(FINALIZE_COMMUNICATION, new Transition(new FinalizeNfcCommunicationActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = GENERATE_LABEL_IMAGE,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                // Goes to printer selection rather than straight to validation. Validation is
                // reached only from SelectDefaultPrinter.
                stateMachine.AddTransition(GENERATE_LABEL_IMAGE, new Transition(new ExpressGenerateLabelImageActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = SELECT_DEFAULT_PRINTER,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                // A retry sends the flow back to SelectDefaultPrinter, so a printer can be chosen
                // and validated again. For example: Select, then Validate returns retry, then
                // Select again, then Validate succeeds, then Printing.
                stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = PRINTING,
                    OnCancel = STOP,
                    OnRetry = SELECT_DEFAULT_PRINTER,
                    OnFailure = STOP
                });

                stateMachine.AddTransition(PRINTING, new Transition(new PrintingActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = DONE_AND_WAIT_FOR_DEVICE_TO_START,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                // Success loops to WaitForDeviceToStart and closes the per-device cycle, so
                // printing runs once per device that gets through the write path.
                stateMachine.AddTransition(DONE_AND_WAIT_FOR_DEVICE_TO_START, new Transition(new DoneAndWaitForDeviceToStartActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = WAIT_FOR_DEVICE_TO_START,
                    OnCancel = STOP,
                    OnFailure = STOP
                });

                // Stop takes no routes of its own. It is both the final state and the shutdown
                // state.
                stateMachine.AddTransition(STOP, new Transition(new MultiOneBasicStopActivity(workflowStorage, waitForUserInput)));
                // This state is registered last, yet it runs right after label generation. Routes
                // name states by id, so the order of the AddTransition calls does not set the run
                // order.
                stateMachine.AddTransition(SELECT_DEFAULT_PRINTER, new Transition(new SelectDefaultPrinterActivity(workflowStorage, waitForUserInput))
                {
                    OnSuccess = VALIDATE_DIRECT_PRINTER_BEFORE_PRINTING,
                    OnCancel = STOP,
                    OnFailure = STOP
                });
            }

            return stateMachine;
        }


        /// <summary>
        /// Makes no changes to the machine. The Express flow is fully defined in GetStateMachine.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
