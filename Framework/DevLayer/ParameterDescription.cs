using System.Xml.Serialization;

namespace DevLayer
{
    /// <summary>
    /// A parameter of a feature: the data container field that keeps its value, an unsigned
    /// number, and the unit it is shown in (null: none).
    /// </summary>
    public class ParameterDescription
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("DataContainer")]
        public string DataContainer { get; set; }

        [XmlAttribute("Field")]
        public string Field { get; set; }

        [XmlAttribute("Unit")]
        public string Unit { get; set; }
    }
}
