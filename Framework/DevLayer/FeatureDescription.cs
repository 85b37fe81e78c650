using System.Collections.Generic;
using System.Xml.Serialization;

namespace DevLayer
{
    /// <summary>
    /// A feature a device type supports, named as in feature files, and its parameters.
    /// </summary>
    public class FeatureDescription
    {
        [XmlAttribute("Id")]
        public string Id { get; set; }

        [XmlAttribute("Version")]
        public string Version { get; set; }

        /// <summary>
        /// Tells apart features of the same id and version, or null.
        /// </summary>
        [XmlAttribute("IdExtension")]
        public string IdExtension { get; set; }

        [XmlElement("Parameter")]
        public List<ParameterDescription> Parameters { get; set; } = new List<ParameterDescription>();
    }
}
