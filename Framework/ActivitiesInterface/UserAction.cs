namespace ActivitiesInterface
{
    /// <summary>
    /// What the user chose while an activity waited for the interaction to complete.
    /// </summary>
    public enum UserAction
    {
        /// <summary>
        /// No choice made (also when no wait happened).
        /// </summary>
        None = 0,
        Yes,
        No,
        Cancel,
        Retry,
        Skip,
        QuitButtonPressed
    }
}
