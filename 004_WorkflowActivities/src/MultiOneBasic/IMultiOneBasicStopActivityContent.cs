/*
 * Stop step for the basic variant. Its content carries the communication manager, a
 * BasicUserAction value and a string step setter.
 */
using ActivitiesInterface;
using CommLayer;

namespace WorkflowActivities.MultiOneBasic
{
    public enum MultiOneBasicStopActivityStep
    {
        MultiOneBasicStop
    }

    public interface IMultiOneBasicStopActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }
        BasicUserAction BasicUserAction { get; set; }

        void SetCurrentStep(string step);
    }
}
