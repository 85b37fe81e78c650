/*
 * Declares the single FinishBatch step and a content contract that adds only a string step setter.
 */
using System;
using ActivitiesInterface;

namespace WorkflowActivities.Workflow
{
    public enum FinishBatchActivityStep
    {
        FinishBatch
    }
    public interface IFinishBatchActivityContent : IActivityContent
    {
        void SetCurrentStep(String step);
    }
}
