using DeviceLayerInterface;
using NetworkLayout;

namespace DevLayer
{
    /// <summary>
    /// A device of a supported type, identified at a node. The info read from the device is kept
    /// on the node, so every device identified there shares it.
    /// </summary>
    internal class Device : IDevice
    {
        private readonly DeviceDescription _description;

        public Device(DeviceDescription description, NetworkNode node)
        {
            _description = description;
            Node = node;
        }

        public string DisplayName => _description.Name;

        public string Version => _description.Version;

        public INode Node { get; }

        public object DeviceProperties => _description.Properties;

        /// <summary>
        /// The type of the device as the device database describes it.
        /// </summary>
        internal DeviceDescription Description => _description;
    }
}
