using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace DevLayer
{
    /// <summary>
    /// The device database (file DevLayer/DeviceDatabase.xml beside the program): the supported
    /// device types and, in Identification, where every device keeps the 12NC and version that
    /// tell its type.
    /// </summary>
    [XmlRoot("DeviceDatabase")]
    public class DeviceDatabase
    {
        public const string TWELVE_NC_FIELD = "TwelveNc";
        public const string VERSION_FIELD = "Version";

        public static string FilePath =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevLayer", "DeviceDatabase.xml");

        [XmlElement("Identification")]
        public DataContainerDescription Identification { get; set; }

        [XmlElement("Device")]
        public List<DeviceDescription> Devices { get; set; } = new List<DeviceDescription>();

        public static DeviceDatabase Load()
        {
            return Load(FilePath);
        }

        public static DeviceDatabase Load(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (DeviceDatabase)new XmlSerializer(typeof(DeviceDatabase)).Deserialize(stream);
            }
        }

        /// <summary>
        /// The device type with that 12NC and version, or null when it is not supported.
        /// </summary>
        public DeviceDescription FindDevice(string twelveNc, string version)
        {
            return Devices.FirstOrDefault(d => d.TwelveNc == twelveNc && d.Version == version);
        }
    }
}
