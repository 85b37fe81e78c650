namespace WorkflowActivities.Storage
{
    /// <summary>
    /// Defines which workflow user interface variant is used.
    /// </summary>
    public enum WorkflowProfile
    {
        WorkflowGui,
        WorkflowCli
    };
}
