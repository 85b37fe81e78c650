using CommLayerInterface;

namespace NetworkLayout
{
    /// <summary>
    /// A device, or a set of devices, that a transaction is sent to.
    /// </summary>
    public class NetworkNode : INode
    {
        public NetworkNode(CommType type, NetworkAddress address)
        {
            Type = type;
            Address = address;
        }

        /// <summary>
        /// Copies the node's place, so the copy's address and info can change without touching the
        /// original.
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

        public INodeInfo NodeInfo { get; set; }
    }
}
