namespace ActivitiesInterface
{
    /// <summary>
    /// The shared content every activity works on; each activity sees it through its own
    /// content interface.
    /// </summary>
    public interface IActivityContent
    {
        /// <summary>
        /// The exit code of the run so far; the process ends with it.
        /// </summary>
        ExitCode LastExitCode { get; set; }

        /// <summary>
        /// The action the user chose in the current activity; reset to None when an activity
        /// starts.
        /// </summary>
        UserAction UserAction { get; set; }

        /// <summary>
        /// Set when an activity finished with FailurePurpose.
        /// </summary>
        bool EarlierActivityFailed { get; set; }
    }
}
