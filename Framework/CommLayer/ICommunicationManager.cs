using System;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// Holds the protocols of the program and sends transactions over them.
    /// </summary>
    public interface ICommunicationManager
    {
        /// <summary>
        /// Raised when SwitchToProtocol changes the current protocol.
        /// </summary>
        event EventHandler CommunicationTypeChanged;

        /// <summary>
        /// The protocol chosen last with SwitchToProtocol.
        /// </summary>
        CommType CurrentCommType { get; }

        /// <summary>
        /// The layer of the current protocol, or null before a protocol is chosen.
        /// </summary>
        ICommunicationLayer GetCurrentCommunicationLayer { get; }

        /// <summary>
        /// Registers a protocol (Dali or Nfc) over its interface hardware; address is the DALI short
        /// address of the device to talk to (null: every device on the bus). Throws
        /// ArgumentException when the protocol cannot be set up.
        /// </summary>
        void InitProtocol(CommType commType, ICommHandler handler, byte? address = null);

        /// <summary>
        /// Makes a registered protocol the current one and returns its layer.
        /// </summary>
        ICommunicationLayer SwitchToProtocol(CommType commType);

        /// <summary>
        /// The devices a registered protocol reaches.
        /// </summary>
        NetworkTree GetNetworkLayout(CommType commType);

        /// <summary>
        /// Sends the commands to the node in one transaction, the data bytes going to the commands
        /// that carry one. The transaction id is reported before the response.
        /// </summary>
        void CmdWrite(NetworkNode node, int[] cmdIds, byte[] data, Action<CommunicationMessage> onResponse,
            Action<int> onTransactionIdAssigned);

        /// <summary>
        /// Closes every protocol.
        /// </summary>
        void StopServices();
    }
}
