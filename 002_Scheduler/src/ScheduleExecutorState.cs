namespace Scheduler
{
    /// <summary>
    /// State of a ScheduleExecutor as reported by its State property.
    /// </summary>
    public enum ScheduleExecutorState
    {
        Running,
        Paused,
        Stopped,
    }
}
