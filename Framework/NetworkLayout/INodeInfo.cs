namespace NetworkLayout
{
    /// <summary>
    /// What a node tells about the device at it.
    /// </summary>
    public interface INodeInfo
    {
        string GetDisplayableDeviceIdentifier();

        string GetDisplayableTwelveNumberedCode();

        string GetDisplayableFirmwareVersion();

        string GetDisplayableHardwareVersion();
    }
}
