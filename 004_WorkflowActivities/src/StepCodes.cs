namespace WorkflowActivities
{
    /// <summary>
    /// Looks up the hidden step codes sent to the GUI; the key is returned unchanged.
    /// </summary>
    internal static class StepCodes
    {
        internal static int ss(int id)
        {
            return id;
        }
    }
}
