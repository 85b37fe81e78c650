namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// A device type that dims down to a known light level.
    /// </summary>
    public interface IPropertiesMinDimLevel
    {
        /// <summary>
        /// The lowest light level in percent, or null when it is not known.
        /// </summary>
        double? MinimumDimLevel { get; }
    }
}
