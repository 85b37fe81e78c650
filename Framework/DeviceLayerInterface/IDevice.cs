using NetworkLayout;

namespace DeviceLayerInterface
{
    /// <summary>
    /// A device identified on the bus.
    /// </summary>
    public interface IDevice
    {
        string DisplayName { get; }

        string Version { get; }

        /// <summary>
        /// Where the device was identified; its NodeInfo holds what was read from it.
        /// </summary>
        INode Node { get; }

        /// <summary>
        /// What the device type is known to do, or null; test it for the property interfaces of
        /// DeviceLayerInterface.FeatureProperties.
        /// </summary>
        object DeviceProperties { get; }
    }
}
