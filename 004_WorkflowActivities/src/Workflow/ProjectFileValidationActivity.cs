/*
 * Checks a loaded project file and, for the FactoryLight configuration type, copies its order
 * settings into the shared activity content. RunActivity either clears the skip flag left by the
 * previous successful copy, or checks that label data or label printing is enabled and that the
 * quantity is positive, then copies the settings. A failed check logs the English text, records
 * the exit code and the error step with its message, and ShowUserErrorMessageAndHandleUserInput
 * finishes the activity as cancelled, failed or terminated. Any other configuration type, and any
 * run that passes, finishes as success.
 */
namespace WorkflowActivities.Workflow
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using FeaturesHandler.Activity;
    using FeaturesHandler.FileHandler;
    using global::Languages;
    using global::Languages.Resources;
    using WorkflowActivities.Storage;

    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    public class ProjectFileValidationActivity : ActivitiesInterface.Activity
    {
        private readonly IProjectFileValidationActivityContent _activityContent;

        public ProjectFileValidationActivity(IProjectFileValidationActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => WorkflowActivities.Strings.LocalizedText22602;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(ProjectFileValidationActivityStep), ProjectFileValidationActivityStep.ValidateProjectFile));
        }

        protected override void RunActivity()
        {
            // The flag alternates runs: a run that copies sets it, the next run only clears it and
            // succeeds, and the run after that checks and copies again.
            if (_activityContent.SkipReloadingFile)
            {
                _activityContent.SkipReloadingFile = false;
            }
            else
            {
                switch (_activityContent.ConfigurationType)
                {
                    case DeviceConfigurationType.FactoryLight:
                        // The run fails only when both are off; either one being on lets the
                        // checks go on.
                        if (!_activityContent.LabelDataEnabled && !_activityContent.LabelPrintingEnablePrinter)
                        {
                            // The log gets the English text, while the user sees the localized
                            // text prefixed with an error number.
                            base.InvokeLoggableEvent(Languages.GetEnglishResourceTextFromResource(WorkflowStrings.ProjectFileValidation_Activity_LabelPrintingNotEnabled), ActivitiesInterface.LoggableEventArgs.Levels.Error);
                            ShowUserErrorMessageAndHandleUserInput(Languages.PrefixWithErrorNumber(WorkflowStrings.ProjectFileValidation_Activity_LabelPrintingNotEnabled), ActivitiesInterface.ExitCode.ProjectFileValidation_LabelPrintingNotEnabled);
                            // Returns without reaching the success call at the end, because the
                            // helper has already finished the activity.
                            return;
                        }

                        ProjectFile projectFile = _activityContent.ProjectFile;

                        // Zero or a negative quantity is refused; for example, 0 fails and 1
                        // passes.
                        if (projectFile.OrderSettings.Quantity <= 0)
                        {
                            base.InvokeLoggableEvent(Languages.GetEnglishResourceTextFromResource(WorkflowStrings.ProjectFileValidation_Activity_InvalidBatchSize), ActivitiesInterface.LoggableEventArgs.Levels.Error);
                            ShowUserErrorMessageAndHandleUserInput(Languages.PrefixWithErrorNumber(WorkflowStrings.ProjectFileValidation_Activity_InvalidBatchSize), ActivitiesInterface.ExitCode.ProjectFileValidation_InvalidBatchSize);

                            return;
                        }

                        // Enum.Parse throws if the protocol text names no CommType member; it runs
                        // before any setting is copied, so such a file leaves the content as it was.
                        var communicationType = (CommLayerInterface.CommType)Enum.Parse(typeof(CommLayerInterface.CommType), projectFile.OrderSettings.Protocol);
                        _activityContent.ConfigurationMode = DeviceConfigurationMode.BatchSize;
                        _activityContent.LabelPrintingSpecificData = true;
                        _activityContent.BatchSizeLoadedFromProjectFile = true;
                        _activityContent.BatchSize = projectFile.OrderSettings.Quantity;
                        _activityContent.FeatureConfigFileData = projectFile.SaveData;
                        _activityContent.SpecificLabelDataValue1 = projectFile.OrderSettings.CustomField1;
                        _activityContent.SpecificLabelDataValue2 = projectFile.OrderSettings.CustomField2;
                        _activityContent.CommunicationType = communicationType;
                        // The flag is set only after every setting has been copied, so a run that
                        // throws partway never marks the file as loaded.
                        _activityContent.SkipReloadingFile = true;
                        break;
                }
            }

            // Also reached for any configuration type other than FactoryLight, which has nothing
            // checked or copied.
            base.InvokeDone(new ActivitiesInterface.SuccessPurpose());
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void ShowUserErrorMessageAndHandleUserInput(string logMessage, ActivitiesInterface.ExitCode exitCode)
        {
            IProjectFileValidationActivityContent activityContent = _activityContent;
            activityContent.LastExitCode = exitCode;
            // The error always reports ProjectFileValidationError, whichever check failed.
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(ProjectFileValidationActivityStep), ProjectFileValidationActivityStep.ProjectFileValidationError), logMessage);

            // Without the wait, UserAction holds whatever value it had before this run.
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();
            }

            // Termination takes precedence over the user's choice and ends the activity as
            // terminated.
            if (Terminating == false)
            {
                // Only the quit button gives a cancel; any other action ends as a failure.
                if (_activityContent.UserAction == ActivitiesInterface.UserAction.QuitButtonPressed)
                {
                    base.InvokeDone(new ActivitiesInterface.CancelPurpose());
                    return;
                }

                base.InvokeDone(new ActivitiesInterface.FailurePurpose());
                return;
            }

            base.InvokeDone(new ActivitiesInterface.TerminatedPurpose());
        }
    }
}
