// Stand-in for a writable memory bank of a DALI driver (hardware): its bytes, kept in the
// simulated devices file. Byte 0 is the last accessible location, byte 2 the lock byte.

using System.Xml.Serialization;

namespace DaliCommunicationModule
{
    public class SimulatedMemoryBank
    {
        [XmlAttribute("Number")]
        public int Number { get; set; }

        [XmlAttribute("Data", DataType = "hexBinary")]
        public byte[] Data { get; set; }
    }
}
