using WorkflowActivities.Storage;

internal partial class WorkflowStateMachineFactory
{
    /// <summary>
    /// True when the two custom values are needed, on the label or in the data log, so the
    /// specific label data step is added.
    /// </summary>
    private bool cl(WorkflowStorage workflowStorage)
    {
        return workflowStorage.LabelPrintingSpecificData || workflowStorage.DataLoggingSpecificData;
    }
}
