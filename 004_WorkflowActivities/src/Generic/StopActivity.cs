/*
 * Ends the workflow. It records the Stop step and stops the communication manager's services when
 * a manager is present. It then sets the process exit code from the last recorded exit code and
 * reports success.
 */
using ActivitiesInterface;
using System;

namespace WorkflowActivities.Generic
{
    public class StopActivity : Activity
    {
        private readonly IStopActivityContent _activityContent;

        public StopActivity(IStopActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.LocalizedText23464;

        /// <summary>
        /// Nothing to reset; the step name is set when the activity runs.
        /// </summary>
        protected override void ResetActivity()
        {
        }

        protected override void RunActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(StopActivityStep), StopActivityStep.Stop));
            _activityContent.CommunicationManager?.StopServices();
            // The cast keeps the numeric value of LastExitCode as the process exit code.
            Environment.ExitCode = (int) _activityContent.LastExitCode;

            InvokeDone(new SuccessPurpose());
        }
    }
}
