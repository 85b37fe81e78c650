/*
 * Declares one activity step and a content contract holding a ConfigurationResult, whose current
 * step is set from a string.
 */
using ActivitiesInterface;
using DevLayer.Activity;

namespace WorkflowActivities {
    public enum AssignConfigurationResultActivityStep {
        AssignConfigurationResult,
    }

    public interface IAssignConfigurationResultActivityContent : IActivityContent
    {
        ConfigurationResult ConfigurationResult
        {
            get;
            set;
        }
        void SetCurrentStep(string step);
    }
}
