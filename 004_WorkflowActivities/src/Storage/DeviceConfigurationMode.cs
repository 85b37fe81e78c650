namespace WorkflowActivities.Storage
{
    /// <summary>
    /// Unlimited runs until stopped, BatchSize stops after the set count, and SingleShot configures
    /// one device.
    /// </summary>
    public enum DeviceConfigurationMode
    {
        Unlimited,
        BatchSize,
        SingleShot,

        // Modes the state machine factories trim or rewire their graphs for.
        Advanced,
        Configuration,
        Disabled,
        DirectPrinting
    }
}
