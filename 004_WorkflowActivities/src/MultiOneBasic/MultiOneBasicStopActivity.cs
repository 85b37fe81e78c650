using ActivitiesInterface;
using CommLayer;

namespace WorkflowActivities.MultiOneBasic
{
    /// <summary>
    /// Activity that stops the services on one basic.
    /// </summary>
    public class MultiOneBasicStopActivity : Activity
    {
        readonly IMultiOneBasicStopActivityContent _activityContent;

        /// <summary>
        /// Instantiates the MultiOneBasicStopActivity
        /// </summary>
        /// <param name="activityContent">Provides the activity content.</param>
        /// <param name="waitForUserInput">
        /// If <c>true</c>, the activity waits for the user to click a button.
        /// </param>
        public MultiOneBasicStopActivity(IMultiOneBasicStopActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        /// <summary>Gets the name of this activity.</summary>
        public override string Name => Strings.LocalizedText22165;

        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            // The step is set before the services stop, so the stop state is visible while they
            // shut down.
            _activityContent.SetCurrentStep(MultiOneBasicStopActivityStep.MultiOneBasicStop.ToString());
            _activityContent.BasicUserAction = BasicUserAction.Process;

            // Stop the CommunicationManager
            if (_activityContent.CommunicationManager != null)
                _activityContent.CommunicationManager.StopServices();

            // Success is reported unconditionally, whether or not services were stopped, and this
            // activity never checks for termination.
            InvokeDone(new SuccessPurpose());
        }
    }
}
