/*
 * Refuses a device whose identifier is already in the content's UniqueDeviceIds collection, and
 * adds the identifier of each device that is not refused. When NodeInfo is null, the activity
 * succeeds without checking or recording anything. When CheckUniqueId is false, duplicates are
 * never refused, but the identifier is still added. A refusal stores GenericError and the failure
 * step with its message, then lets the base class finish the activity as unsuccessful.
 */
namespace WorkflowActivities.Workflow
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using ActivitiesInterface;
    using global::Languages;
    using global::Languages.Resources;
    using NetworkLayout;
    using WorkflowActivities.Storage;

    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    public class UniqueIdCheckActivity : Activity
    {
        private readonly IUniqueIdCheckActivityContent _activityContent;

        public UniqueIdCheckActivity(IUniqueIdCheckActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => WorkflowActivities.Strings.LocalizedText23538;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(UniqueIdCheckActivityStep), UniqueIdCheckActivityStep.UniqueIdCheck));
        }

        protected override void RunActivity()
        {
            if (_activityContent.NodeInfo != null)
            {
                // The cast throws if NodeInfo holds an object that is not a NodeInfo.
                var deviceIdentifier = ((NodeInfo)_activityContent.NodeInfo).DeviceIdentifier;

                // For example, with ids {A} and checking on, device A is refused, while device B
                // passes and the set becomes {A, B}.
                if (_activityContent.CheckUniqueId && _activityContent.UniqueDeviceIds.Contains(deviceIdentifier))
                {
                    ShowUserErrorMessageAndHandleUserInput(UniqueIdCheckActivityStep.UniqueIdCheckFailure,
                                                           ExitCode.GenericError,
                                                           Languages.PrefixWithErrorNumber(ComponentStrings.WorkflowCore_Activity_UniqueIdCheckActivity_DeviceAlreadyConfigured));
                    // Returning here skips the Add, so a refused identifier is not recorded again.
                    return;
                }

                // A device that passes is recorded, so the check refuses it the next time and the
                // label prints its id.
                _activityContent.UniqueDeviceIds.Add(deviceIdentifier);
            }

            TerminateAsSuccessful();
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void TerminateAsSuccessful()
        {
            base.InvokeDone(new SuccessPurpose());
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void ShowUserErrorMessageAndHandleUserInput(UniqueIdCheckActivityStep step, ExitCode code, string logMessage)
        {
            _activityContent.LastExitCode = code;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(UniqueIdCheckActivityStep), step), logMessage);

            // Unlike the project file check, this activity does not wait for user input before
            // finishing.
            base.FinishAsUnsuccessful();
        }
    }
}
