namespace WorkflowActivities.Storage
{
    /// <summary>
    /// This enumeration holds the available data logging modes for creating file output.
    /// </summary>
    public enum DataLoggingFileGenerationFrequency
    {
        /// <summary>
        /// PerDevice writes one file per device. The other values group entries into one file per
        /// batch, day, week or month.
        /// </summary>
        PerDevice,
        PerBatch,
        PerDay,
        PerWeek,
        PerMonth
    }
}
