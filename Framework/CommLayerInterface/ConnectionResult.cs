namespace CommLayerInterface
{
    /// <summary>
    /// Outcome of connecting to an interface.
    /// </summary>
    public enum ConnectionResult
    {
        OK,

        /// <summary>
        /// The interface runs a firmware older than the protocol needs.
        /// </summary>
        IncorrectFirmware
    }
}
