namespace CommLayerInterface
{
    /// <summary>
    /// Outcome of a transaction on the bus.
    /// </summary>
    public enum Result
    {
        OK,
        ERROR,
        DEVICE_OVERLOADED,
        FAIL_CAUGHT_EXCEPTION,
        FAIL_INVALID_ARG,
        FAIL_UNCAUGHT_EXCEPTION,
        NO_SUCH_DEVICE,
        NOT_APPLICABLE,
        CommunicationTimeOut,

        /// <summary>
        /// The transaction ended normally; the same value as OK.
        /// </summary>
        CommunicationFinished = OK
    }
}
