/*
 * Declares the DALI factory-new step and content with the communication manager, a getter-only
 * DaliFactoryNew flag and a GUI step/message pair.
 */
using ActivitiesInterface;
using CommLayer;
using System;

namespace WorkflowActivities.Workflow
{
    public enum DaliFactoryNewActivityStep
    {
        DaliFactoryNew
    }

    public interface IDaliFactoryNewActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }
        bool                  DaliFactoryNew       { get; }
        Tuple<string, string> StepAndGuiMessage    { get; set; }

        void SetCurrentStep(string step);
    }
}
