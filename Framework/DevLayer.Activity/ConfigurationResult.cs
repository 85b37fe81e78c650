namespace DevLayer.Activity
{
    /// <summary>
    /// Outcome of configuring a device, written into the data-log record. A run that no step marks
    /// otherwise keeps the first member.
    /// </summary>
    public enum ConfigurationResult
    {
        Successful,
        Unsuccessful,
        Unexpected
    }
}
