using CommLayerInterface;

namespace NetworkLayout
{
    /// <summary>
    /// The place of a device in the network and what it tells about itself.
    /// </summary>
    public interface INode
    {
        /// <summary>
        /// The protocol the node is reached over.
        /// </summary>
        CommType Type { get; }

        NetworkAddress Address { get; }

        /// <summary>
        /// What was read from the device at the node, or null before it is read.
        /// </summary>
        INodeInfo NodeInfo { get; set; }
    }
}
