/*
 * Clears EarlierActivityFailed and then, if set to wait for user input, blocks until the user
 * finishes the interaction. The activity ends as terminated if it is terminating, as cancelled if
 * the user pressed quit, and as successful otherwise.
 */
namespace WorkflowActivities.Workflow
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using ActivitiesInterface;
    using WorkflowActivities.Storage;

    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    public class WaitForConnectedDeviceActivity : Activity
    {
        private readonly IWaitForConnectedDeviceActivityContent _activityContent;

        public WaitForConnectedDeviceActivity(IWaitForConnectedDeviceActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => WorkflowActivities.Strings.LocalizedText23152;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(WaitForConnectedDeviceActivityStep), WaitForConnectedDeviceActivityStep.WaitForConnectedDevice));
        }

        protected override void RunActivity()
        {
            // Cleared at the start of every run, before the wait, so the flag is reset even when
            // the run ends cancelled or terminated.
            _activityContent.EarlierActivityFailed = false;

            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();
            }

            if (Terminating == false)
            {
                if (_activityContent.UserAction == UserAction.QuitButtonPressed)
                {
                    base.InvokeDone(new CancelPurpose());
                    return;
                }

                // Any user action other than quit counts as success, including the case where no
                // wait took place.
                base.InvokeDone(new SuccessPurpose());
                return;
            }

            base.InvokeDone(new TerminatedPurpose());
        }
    }
}
