namespace DeviceLayerInterface
{
    /// <summary>
    /// Works with the devices on the bus through the communication manager.
    /// </summary>
    public interface IDeviceLayer
    {
        /// <summary>
        /// The device identified last, or null before one is.
        /// </summary>
        IDevice SelectedDevice { get; }

        IMemBankLoader MemBankLoader { get; }
    }
}
