using CommLayerInterface;

namespace NetworkLayout
{
    /// <summary>
    /// A device, or a set of devices, that a transaction is sent to.
    /// </summary>
    public class NetworkNode
    {
        public NetworkNode(CommType type, NetworkAddress address)
        {
            Type = type;
            Address = address;
        }

        /// <summary>
        /// Copies the node, so the copy's address can change without touching the original.
        /// </summary>
        public NetworkNode(NetworkNode node)
            : this(node.Type, node.Address)
        {
        }

        /// <summary>
        /// The protocol the node is reached over.
        /// </summary>
        public CommType Type { get; }

        public NetworkAddress Address { get; set; }
    }
}
