/*
 * Defines the stop activity's one step and a content contract that exposes the communication
 * manager and a string step setter.
 */
using ActivitiesInterface;
using CommLayer;

namespace WorkflowActivities.Generic
{
    public enum StopActivityStep
    {
        Stop
    }

    public interface IStopActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        void SetCurrentStep(string step);
    }
}
