/*
 * Enum listing the two kinds of schedule file: configuration and load.
 */
namespace Scheduler.Activity
{
    public enum ScheduleFileTypes
    {
        Configuration,
        Load,
    }
}
