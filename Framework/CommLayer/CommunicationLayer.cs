using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// A protocol as the communication manager drives it.
    /// </summary>
    internal abstract class CommunicationLayer : ICommunicationLayer
    {
        public abstract Commands GetCommands();

        public abstract IEnumerable<string> DeviceAddresses();

        /// <summary>
        /// The devices the protocol reaches.
        /// </summary>
        internal abstract NetworkTree Layout { get; }

        /// <summary>
        /// Sends the commands to the node; returns the result and the bytes answered.
        /// </summary>
        internal abstract Result Transmit(NetworkNode node, int[] cmdIds, byte[] data, out byte[] answers);
    }
}
