using System.Collections.Generic;

namespace CommLayerInterface
{
    /// <summary>
    /// A protocol registered with the communication manager.
    /// </summary>
    public interface ICommunicationLayer
    {
        /// <summary>
        /// The commands of the protocol.
        /// </summary>
        Commands GetCommands();

        /// <summary>
        /// The addresses of the devices that answer on the bus.
        /// </summary>
        IEnumerable<string> DeviceAddresses();
    }
}
