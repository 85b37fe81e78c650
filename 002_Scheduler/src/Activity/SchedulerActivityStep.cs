/*
 * Enum naming two scheduler steps: running a schedule and failing during it.
 */
namespace Scheduler.Activity
{
    public enum SchedulerActivityStep
    {
        RunSchedule,
        ErrorWhileExecutingSchedule,
    }
}
