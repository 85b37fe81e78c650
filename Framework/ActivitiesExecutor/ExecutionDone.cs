namespace ActivitiesExecutor
{
    /// <summary>
    /// Why an executor's run ended, as its executor records it.
    /// </summary>
    public enum ExecutionDone
    {
        /// <summary>
        /// No reason recorded (also: no run before).
        /// </summary>
        None = 0,
        Sequence,
        PreSingleShot,
        SingleShot,
        Devicelayer
    }
}
