namespace ActivitiesExecutor
{
    /// <summary>
    /// Names one outcome of a Transition; each member mirrors the property of the same name.
    /// </summary>
    public enum TransitionType
    {
        OnSuccess,
        OnFailure,
        OnCancel,
        OnSkip,
        OnRetry,
        OnBatchSuccess
    }
}
