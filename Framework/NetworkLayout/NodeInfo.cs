namespace NetworkLayout
{
    /// <summary>
    /// The identification a device keeps in memory bank 0.
    /// </summary>
    public class NodeInfo : INodeInfo
    {
        /// <summary>
        /// The unique identification number of the device, as hex text.
        /// </summary>
        public string DeviceIdentifier { get; set; }

        /// <summary>
        /// The 12-digit product code.
        /// </summary>
        public string TwelveNc { get; set; }

        /// <summary>
        /// "major.minor".
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// "major.minor".
        /// </summary>
        public string HardwareVersion { get; set; }

        public string GetDisplayableDeviceIdentifier()
        {
            return DeviceIdentifier;
        }

        public string GetDisplayableTwelveNumberedCode()
        {
            return TwelveNc;
        }

        public string GetDisplayableFirmwareVersion()
        {
            return FirmwareVersion;
        }

        public string GetDisplayableHardwareVersion()
        {
            return HardwareVersion;
        }
    }
}
