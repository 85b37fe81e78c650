/*
 * Marks the configuration result as Unexpected and finishes successfully. ResetActivity only
 * publishes the step name.
 */
using System;
using ActivitiesInterface;
using DevLayer.Activity;

namespace WorkflowActivities
{
    public class AssignConfigurationResultActivity : Activity
    {
        private readonly IAssignConfigurationResultActivityContent _activityContent;

        public AssignConfigurationResultActivity(
            IAssignConfigurationResultActivityContent activityContent,
            bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.LocalizedText20636;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(AssignConfigurationResultActivityStep), AssignConfigurationResultActivityStep.AssignConfigurationResult));
        }

        protected override void RunActivity()
        {
            // The value is written unconditionally and replaces any earlier result, yet the
            // activity still reports success, so its completion says nothing about this value.
            _activityContent.ConfigurationResult = ConfigurationResult.Unexpected;
            InvokeDone(new SuccessPurpose());
        }
    }
}
