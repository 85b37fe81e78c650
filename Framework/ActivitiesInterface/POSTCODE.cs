namespace ActivitiesInterface
{
    /// <summary>
    /// Codes of the production flow that are passed on as an exit code; they lie outside the
    /// ExitCode members, so they print as their number.
    /// </summary>
    public enum POSTCODE
    {
        POST_GENERIC_ERROR_PRODUCTION_FLOW = 100
    }
}
