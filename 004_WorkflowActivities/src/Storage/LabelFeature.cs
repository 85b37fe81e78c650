namespace WorkflowActivities.Storage
{
    /// <summary>
    /// None leaves a label feature slot empty.
    /// </summary>
    public enum LabelFeature
    {
        None,

        Feature1,

        Feature2,

        // Feature kinds a label slot can show: the AOC value or the 1-10 V minimum dim level.
        Aoc,

        Dali1To10
    };
}
