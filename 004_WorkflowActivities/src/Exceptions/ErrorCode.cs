namespace WorkflowActivities.Exceptions
{
    /// <summary>
    /// Error codes the activities send to the GUI as the message of an error step.
    /// </summary>
    public enum ErrorCode
    {
        LabelImageCouldNotBeCreated
    }
}
