using WorkflowActivities.Storage;

partial class FullWorkflowStateMachineFactory
{
    /// <summary>
    /// True when the two custom values are needed, on the label or in the data log, so the
    /// specific label data step is added.
    /// </summary>
    internal static bool IsSpecificLabelDataRequired(WorkflowStorage workflowStorage)
    {
        return workflowStorage.LabelPrintingSpecificData || workflowStorage.DataLoggingSpecificData;
    }
}
