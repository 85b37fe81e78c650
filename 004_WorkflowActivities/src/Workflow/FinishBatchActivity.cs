/*
 * Ends a batch: reset points the step at FinishBatch, and running optionally waits for the user.
 * It then reports TerminatedPurpose when terminating and SuccessPurpose otherwise. No user action
 * is read, so unlike the done-and-connect step, a cancel cannot end this one with CancelPurpose.
 */
using System;
using ActivitiesInterface;

namespace WorkflowActivities.Workflow
{
    public class FinishBatchActivity : Activity
    {
        private readonly IFinishBatchActivityContent _activityContent;
        public FinishBatchActivity(IFinishBatchActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput) { _activityContent = activityContent; }

        public override string Name => Strings.LocalizedText21513;
        protected override void ResetActivity() { _activityContent.SetCurrentStep(Enum.GetName(typeof(FinishBatchActivityStep), FinishBatchActivityStep.FinishBatch)); }

        protected override void RunActivity()
        {
            if (WaitForUserInput) { WaitForUserToCompleteInteraction(); }

            if (Terminating)
            {
                InvokeDone(new TerminatedPurpose());
            }
            else { InvokeDone(new SuccessPurpose()); }
        }
    }
}
