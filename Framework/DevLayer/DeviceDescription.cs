using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DevLayer
{
    /// <summary>
    /// A supported device type: its identity, its data containers and its features.
    /// </summary>
    public class DeviceDescription
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// The 12-digit product code.
        /// </summary>
        [XmlAttribute("TwelveNc")]
        public string TwelveNc { get; set; }

        /// <summary>
        /// The version of the device type, "major.minor".
        /// </summary>
        [XmlAttribute("Version")]
        public string Version { get; set; }

        /// <summary>
        /// What the type is known to do, or null.
        /// </summary>
        [XmlElement("Properties")]
        public DeviceProperties Properties { get; set; }

        [XmlElement("DataContainer")]
        public List<DataContainerDescription> DataContainers { get; set; } = new List<DataContainerDescription>();

        [XmlElement("Feature")]
        public List<FeatureDescription> Features { get; set; } = new List<FeatureDescription>();

        /// <summary>
        /// The data container of that name, or null.
        /// </summary>
        public DataContainerDescription FindDataContainer(string name)
        {
            return DataContainers.FirstOrDefault(d => d.Name == name);
        }
    }
}
