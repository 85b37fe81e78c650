namespace CommLayerInterface
{
    /// <summary>
    /// The interface hardware of a protocol: puts one frame on the bus and returns what came back.
    /// </summary>
    public interface ICommHandler
    {
        /// <summary>
        /// The interfaces of this kind connected to the computer, each with its ports.
        /// </summary>
        CommunicationSetting Settings { get; }

        /// <summary>
        /// The firmware version of the interface, "major.minor".
        /// </summary>
        string FirmwareVersion { get; }

        /// <summary>
        /// Sends a forward frame. OK with a null answer means no device answered; ERROR means the
        /// answers of several devices collided.
        /// </summary>
        Result Send(byte[] forwardFrame, out byte[] answer);

        /// <summary>
        /// Sends a command to the interface itself.
        /// </summary>
        void SendControlCommand(int command, byte[] data);
    }
}
