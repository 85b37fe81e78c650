namespace Scheduler
{
    /// <summary>
    /// Constants shared by the scheduler classes.
    /// </summary>
    public static class SchedulerConstants
    {
        /// <summary>
        /// Name of the thread a schedule runs on.
        /// </summary>
        public const string SCHEDULEEXECUTORTHREAD = "ScheduleExecutorThread";
    }
}
