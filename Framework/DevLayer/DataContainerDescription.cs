using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DevLayer
{
    /// <summary>
    /// A named memory bank of a device and the fields it holds.
    /// </summary>
    public class DataContainerDescription
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("MemoryBank")]
        public int MemoryBank { get; set; }

        [XmlElement("Field")]
        public List<FieldDescription> Fields { get; set; } = new List<FieldDescription>();

        /// <summary>
        /// The field of that name, or null.
        /// </summary>
        public FieldDescription FindField(string name)
        {
            return Fields.FirstOrDefault(f => f.Name == name);
        }
    }
}
