/*
 * Handles the step where the two specific label data values are entered, and skips the wait for
 * the user when both are already filled in. ResetActivity works out the skip flag and publishes
 * the step name. RunActivity then either waits for the user or finishes as success straight away.
 * The flag is only set in ResetActivity, so RunActivity acts on the values as they were at the
 * last reset.
 */
using System;
using ActivitiesInterface;

namespace WorkflowActivities
{
    public class AddSpecificLabelDataActivity : Activity
    {
        private readonly IAddSpecificLabelDataActivityContent _activityContent;
        private bool _userInputSkipped;

        public AddSpecificLabelDataActivity(
            IAddSpecificLabelDataActivityContent activityContent,
            bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.LocalizedText20551;

        protected override void ResetActivity()
        {
            // Skipping needs both values non-empty; if either is null or empty the user is still
            // asked. The flag is worked out afresh on every reset.
            _userInputSkipped = false;
            if (!string.IsNullOrEmpty(_activityContent.SpecificLabelDataValue1) &&
                !string.IsNullOrEmpty(_activityContent.SpecificLabelDataValue2))
            {
                _userInputSkipped = true;
            }

            // The step is published as the enum member's name string, not its number.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(AddSpecificLabelDataActivityStep), AddSpecificLabelDataActivityStep.AddSpecificLabelData));
        }

        protected override void RunActivity()
        {
            // When both values were present at reset, no wait happens even if WaitForUserInput is
            // true.
            if (!_userInputSkipped)
            {
                if (WaitForUserInput)
                {
                    WaitForUserToCompleteInteraction();

                    // Any user action other than Cancel falls through to the success below.
                    if (_activityContent.UserAction == UserAction.Cancel)
                    {
                        InvokeDone(new CancelPurpose());
                        return;
                    }
                }
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
