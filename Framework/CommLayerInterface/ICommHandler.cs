namespace CommLayerInterface
{
    /// <summary>
    /// The interface hardware of a protocol: puts one frame on the bus and returns what came back.
    /// </summary>
    public interface ICommHandler
    {
        /// <summary>
        /// Sends a forward frame. OK with a null answer means no device answered; ERROR means the
        /// answers of several devices collided.
        /// </summary>
        Result Send(byte[] forwardFrame, out byte[] answer);
    }
}
