namespace WorkflowActivities.Storage
{
    /// <summary>
    /// Kind of configuration the feature data is converted for: General, a factory light order
    /// from a project file, or a VCA81 device.
    /// </summary>
    public enum DeviceConfigurationType
    {
        General,
        FactoryLight,
        VCA81
    }
}
