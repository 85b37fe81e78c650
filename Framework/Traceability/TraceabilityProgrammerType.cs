namespace Traceability
{
    /// <summary>
    /// The kind of programmer a traceability session is recorded for.
    /// </summary>
    public enum TraceabilityProgrammerType
    {
        TestJig
    }
}
