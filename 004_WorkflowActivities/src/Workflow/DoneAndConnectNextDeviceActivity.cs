/*
 * Closes the step where the user is done with one device and may connect the next. After an
 * optional wait for the user's interaction, it reports how the step ended through InvokeDone:
 * TerminatedPurpose if the activity is terminating, CancelPurpose for a cancel, and SuccessPurpose
 * for anything else.
 */
using System;
using ActivitiesInterface;

namespace WorkflowActivities.Workflow
{
    public class DoneAndConnectNextDeviceActivity : Activity
    {
        private readonly IDoneAndConnectNextDeviceActivityContent _activityContent;

        public DoneAndConnectNextDeviceActivity(IDoneAndConnectNextDeviceActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput) { _activityContent = activityContent; }

        public override string Name => Strings.LocalizedText21825;

        /// <summary>
        /// Resetting stores the step as the enum member's name string, so the content always
        /// restarts at DoneAndConnectNextDevice.
        /// </summary>
        protected override void ResetActivity() { _activityContent.SetCurrentStep(Enum.GetName(typeof(DoneAndConnectNextDeviceActivityStep), DoneAndConnectNextDeviceActivityStep.DoneAndConnectNextDevice)); }

        protected override void RunActivity()
        {
            if (WaitForUserInput) { WaitForUserToCompleteInteraction(); }

            // Terminating is checked after the wait, so a termination that arrives while waiting
            // wins over whatever UserAction holds.
            if (Terminating)
            {
                InvokeDone(new TerminatedPurpose());
            }
            else
            {
                IMessagePurpose purpose;
                // Cancel ends with CancelPurpose; any other user action, such as choosing the next
                // device, ends with success.
                if(_activityContent.UserAction == UserAction.Cancel) { purpose = new CancelPurpose(); }
                else { purpose = new SuccessPurpose(); }
                InvokeDone(purpose);
            }
        }
    }
}
