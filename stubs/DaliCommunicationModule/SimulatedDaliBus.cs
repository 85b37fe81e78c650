// Stand-in for a DALI bus with drivers on it (hardware). Its drivers are kept in an XML file (path
// from the environment variable SIMULATED_DEVICES, default simulated-devices.xml in the working
// folder), created with one default driver when missing and written again whenever a frame
// changes a driver, so a later run finds what an earlier one wrote. The same file keeps, as
// NfcDriver, the driver lying on the simulated NFC reader (stubs/NfcCommunication); each writer
// replaces only its own part of the file.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CommLayer;
using CommLayerInterface;
using FileHandler;

namespace DaliCommunicationModule
{
    [XmlRoot("SimulatedDevices")]
    public class SimulatedDaliBus
    {
        public const string PATH_VARIABLE = "SIMULATED_DEVICES";
        public const string DEFAULT_FILE_NAME = "simulated-devices.xml";

        private Commands _commands;
        private string _path;

        [XmlElement("Driver")]
        public List<SimulatedDriver> Drivers { get; set; } = new List<SimulatedDriver>();

        /// <summary>
        /// The driver on the NFC reader; it is not on the bus.
        /// </summary>
        [XmlElement("NfcDriver")]
        public SimulatedDriver NfcDriver { get; set; }

        public static string FilePath =>
            Environment.GetEnvironmentVariable(PATH_VARIABLE) is string path && path.Length > 0
                ? path
                : Path.Combine(Environment.CurrentDirectory, DEFAULT_FILE_NAME);

        /// <summary>
        /// Reads the bus from its file, or creates the file with one default driver.
        /// </summary>
        public static SimulatedDaliBus Load()
        {
            var path = FilePath;
            var exists = File.Exists(path);
            var bus = exists
                ? (SimulatedDaliBus)new NonStaticFileAccessor().Load(path, typeof(SimulatedDaliBus))
                : new SimulatedDaliBus { Drivers = { SimulatedDriver.CreateDefault() } };

            bus._path = path;
            bus._commands = DaliCommands.Load();
            if (!exists)
            {
                bus.Save();
            }

            return bus;
        }

        /// <summary>
        /// Gives the frame to every driver and returns their answers.
        /// </summary>
        public List<byte> Deliver(byte[] frame)
        {
            var answers = new List<byte>();
            var changed = false;
            foreach (var driver in Drivers)
            {
                bool driverChanged;
                var answer = driver.Receive(frame, _commands, out driverChanged);
                changed |= driverChanged;
                if (answer.HasValue)
                {
                    answers.Add(answer.Value);
                }
            }

            if (changed)
            {
                Save();
            }

            return answers;
        }

        /// <summary>
        /// Reads the file as it is now (empty when missing), lets change alter it and writes it.
        /// </summary>
        internal static void Update(string path, Action<SimulatedDaliBus> change)
        {
            var accessor = new NonStaticFileAccessor();
            var devices = File.Exists(path)
                ? (SimulatedDaliBus)accessor.Load(path, typeof(SimulatedDaliBus))
                : new SimulatedDaliBus();
            change(devices);
            accessor.SaveObjectToXml(path, devices, typeof(SimulatedDaliBus));
        }

        private void Save()
        {
            // The NFC reader may have changed its driver in the file since this bus was read.
            Update(_path, devices => devices.Drivers = Drivers);
        }
    }
}
