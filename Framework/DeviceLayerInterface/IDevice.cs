namespace DeviceLayerInterface
{
    /// <summary>
    /// A device identified on the bus.
    /// </summary>
    public interface IDevice
    {
        string DisplayName { get; }

        string Version { get; }
    }
}
