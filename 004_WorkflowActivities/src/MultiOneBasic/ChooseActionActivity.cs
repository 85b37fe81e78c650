using ActivitiesInterface;
using DeviceLayer;

namespace WorkflowActivities.MultiOneBasic
{
    /// <summary>
    /// Activity that lets the user choose an action
    /// and completes according to that choice.
    /// </summary>
    public class ChooseActionActivity : Activity
    {
        readonly IChooseActionActivityContent _activityContent;

        /// <summary>
        /// Instantiates the button activity.
        /// </summary>
        /// <param name="activityContent">Provides the activity content.</param>
        /// <param name="waitForUserInput">
        /// If <c>true</c>, the activity waits for the user to click a button.
        /// </param>
        public ChooseActionActivity(IChooseActionActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        /// <summary>Gets the name of this activity.</summary>
        public override string Name => Strings.LocalizedText21286;

        protected override void ResetActivity()
        {
            // Shows the choose-action step so a rerun starts without a stale step.
            _activityContent.SetCurrentStep(ChooseActionActivityStep.ChooseUserAction.ToString());
        }

        protected override void RunActivity()
        {
            if (WaitForUserInput)
                WaitForUserToCompleteInteraction();

            // A stop request during the wait wins over any choice the user made, so a stopping
            // workflow never sees retry, cancel or success from this step.
            if (Terminating)
            {
                InvokeDone(new TerminatedPurpose());
                return;
            }

            // Only Retry and Cancel are singled out; any other user action, including one never
            // set because no wait happened, finishes as success.
            IMessagePurpose result;
            UserAction userAction = _activityContent.UserAction;
            if (userAction == UserAction.Retry)
                result = new RetryPurpose();
            else if (userAction == UserAction.Cancel)
                result = new CancelPurpose();
            else
                result = new SuccessPurpose();

            InvokeDone(result);
        }
    }
}
