/*
 * Single batch-size entry step. The content flags whether the batch size was loaded from the
 * project file.
 */
using ActivitiesInterface;

namespace WorkflowActivities.Workflow
{
    public enum ConfigureBatchActivityStep
    {
        EnterBatchSize
    }

    public interface IConfigureBatchActivityContent : IActivityContent
    {
        bool BatchSizeLoadedFromProjectFile { get; set; }

        void SetCurrentStep(string step);
    }
}
