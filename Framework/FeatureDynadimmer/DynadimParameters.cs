namespace FeatureDynadimmer
{
    /// <summary>
    /// Names of the Dynadimmer feature's view model items.
    /// </summary>
    public static class DynadimParameters
    {
        /// <summary>
        /// The time of a schedule step; its value is a time of day.
        /// </summary>
        public const string ScheduleTime = "ScheduleTime";
    }
}
