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

        /// <summary>
        /// Checks that the interface runs a firmware the protocol works with.
        /// </summary>
        ConnectionResult Connect();

        /// <summary>
        /// The firmware version of the interface, "major.minor".
        /// </summary>
        string GetVersion();

        /// <summary>
        /// The interfaces and ports to choose from, or the choice set last.
        /// </summary>
        CommunicationSetting GetCommunicationSettings();

        /// <summary>
        /// Keeps the settings with the interface and port chosen in them.
        /// </summary>
        void SetCommunicationSettings(CommunicationSetting settings);

        /// <summary>
        /// Sends a command to the interface itself, not to the devices behind it.
        /// </summary>
        void SendControlCommand(int command, byte[] data);
    }
}
