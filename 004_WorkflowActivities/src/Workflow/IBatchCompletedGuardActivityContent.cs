/*
 * Batch guard content: progress and size are uint counts, so neither can be negative.
 */
using ActivitiesInterface;

namespace WorkflowActivities.Workflow
{
    public interface IBatchCompletedGuardActivityContent : IActivityContent
    {
        uint BatchProgress { get; set; }

        uint BatchSize { get; set; }
    }
}
