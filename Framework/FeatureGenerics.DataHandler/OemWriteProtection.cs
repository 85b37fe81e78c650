namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// The OEM write protection configuration that goes with the feature data.
    /// </summary>
    public class OemWriteProtection
    {
        /// <summary>
        /// The OEM password that raises the access level of the device, or null when the feature
        /// data gives none.
        /// </summary>
        public byte[] Password { get; set; }

        /// <summary>
        /// True when the device to write is OEM write protected, so writing needs the raised
        /// access level; set when the protection is handled.
        /// </summary>
        public bool DeviceWriteProtected { get; set; }
    }
}
