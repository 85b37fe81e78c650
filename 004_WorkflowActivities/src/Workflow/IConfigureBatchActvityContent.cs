/*
 * Declares activity content exposing batch size and progress, a project-file load flag, and step
 * setting.
 */
using ActivitiesInterface;

namespace WorkflowActivities.Workflow
{
    public interface IConfigureBatchActvityContent : IActivityContent
    {
        /// <summary>
        /// Both counters are unsigned, so neither can hold a negative value.
        /// </summary>
        uint BatchSize { get; set; }
        uint BatchProgress { get; set; }
        bool BatchSizeLoadedFromProjectFile { get; set; }
        void SetCurrentStep(string step);
    }
}
