/*
 * Declares the single ChooseUserAction step and a content contract that adds only a string step
 * setter.
 */
using ActivitiesInterface;

namespace WorkflowActivities.MultiOneBasic
{
    public enum ChooseActionActivityStep
    {
        ChooseUserAction
    }

    public interface IChooseActionActivityContent : IActivityContent
    {
        void SetCurrentStep(string step);
    }
}
