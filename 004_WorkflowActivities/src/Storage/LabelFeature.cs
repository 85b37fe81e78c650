namespace WorkflowActivities.Storage
{
    /// <summary>
    /// None leaves a label feature slot empty.
    /// </summary>
    public enum LabelFeature
    {
        None,

        Feature1,

        Feature2
    };
}
