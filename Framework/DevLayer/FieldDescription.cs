using System.Xml.Serialization;

namespace DevLayer
{
    /// <summary>
    /// A named field of a data container: where it sits in the memory bank and how many bytes it
    /// holds.
    /// </summary>
    public class FieldDescription
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Offset")]
        public int Offset { get; set; }

        [XmlAttribute("Size")]
        public int Size { get; set; }
    }
}
