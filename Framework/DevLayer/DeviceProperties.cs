using System.Xml.Serialization;
using DeviceLayerInterface.FeatureProperties;

namespace DevLayer
{
    /// <summary>
    /// What a device type is known to do.
    /// </summary>
    public class DeviceProperties : IPropertiesMinDimLevel
    {
        /// <summary>
        /// The lowest light level in percent.
        /// </summary>
        [XmlAttribute("MinimumDimLevel")]
        public double MinimumDimLevel { get; set; }

        double? IPropertiesMinDimLevel.MinimumDimLevel => MinimumDimLevel;
    }
}
