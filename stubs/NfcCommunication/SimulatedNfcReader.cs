// Stand-in for an NFC reader (hardware) with one LED driver lying on it. The driver is the
// NfcDriver of the simulated devices file (stubs/DaliCommunicationModule/SimulatedDaliBus: path
// from SIMULATED_DEVICES), added with a default identity of its own when the file has none, and
// written back whenever a frame changes its memory. Frames are a command number of
// CommLayer.NfcCommands and its data: INVENTORY answers the driver's unique id, READ MEMORY
// (bank, offset, length) the bytes read, WRITE MEMORY (bank, offset, bytes) the bytes written.

using System.Diagnostics;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DaliCommunicationModule;

namespace NfcCommunication
{
    public class SimulatedNfcReader : SimulatedCommHandler
    {
        public const string NAME = "Simulated NFC reader";
        public const string PORT = "COM4";

        private readonly string _path;
        private readonly bool _debugMode;

        private SimulatedNfcReader(SimulatedDriver driver, string path, bool debugMode)
            : base("Reader", NAME, NAME, PORT, "1.2")
        {
            Driver = driver;
            _path = path;
            _debugMode = debugMode;
        }

        /// <summary>
        /// The driver on the reader; null while none lies on it.
        /// </summary>
        public SimulatedDriver Driver { get; set; }

        /// <summary>
        /// Reads the driver on the reader from the simulated devices file, adding the default one
        /// when the file has none.
        /// </summary>
        public static SimulatedNfcReader Load(bool debugMode)
        {
            var path = SimulatedDaliBus.FilePath;
            var driver = SimulatedDaliBus.Load().NfcDriver;
            if (driver == null)
            {
                driver = CreateDefaultDriver();
                SimulatedDaliBus.Update(path, devices => devices.NfcDriver = driver);
            }

            return new SimulatedNfcReader(driver, path, debugMode);
        }

        /// <summary>
        /// The NFC programmable driver a reader gets when the file has none.
        /// </summary>
        public static SimulatedDriver CreateDefaultDriver()
        {
            var driver = SimulatedDriver.CreateDefault();
            driver.Name = "LED driver 25 W NFC programmable";
            driver.TwelveNc = "100200300500";
            driver.Version = "1.0";
            driver.FirmwareVersion = "1.4";
            driver.HardwareVersion = "2.0";
            driver.UniqueId = new byte[] { 0x00, 0x17, 0x2A, 0x3B, 0x4C, 0x5D, 0x6E, 0x02 };
            driver.ShortAddress = SimulatedDriver.NO_SHORT_ADDRESS;
            return driver;
        }

        public override Result Send(byte[] forwardFrame, out byte[] answer)
        {
            answer = null;
            switch (forwardFrame[0])
            {
                case NfcCommands.INVENTORY:
                    answer = Driver?.UniqueId;
                    break;
                case NfcCommands.READ_MEMORY:
                    answer = Driver?.ReadMemory(forwardFrame[1], forwardFrame[2], forwardFrame[3]);
                    break;
                case NfcCommands.WRITE_MEMORY:
                    var written = Driver?.WriteMemory(forwardFrame[1], forwardFrame[2], forwardFrame.Skip(3).ToArray()) ?? new byte[0];
                    if (written.Length > 0)
                    {
                        answer = written;
                        SimulatedDaliBus.Update(_path, devices => devices.NfcDriver = Driver);
                    }

                    break;
            }

            if (_debugMode)
            {
                Trace.WriteLine("NFC " + Utility.Conversion.ParseByteArrayToHexString(forwardFrame) + " -> "
                    + (answer == null ? "-" : Utility.Conversion.ParseByteArrayToHexString(answer)));
            }

            return Result.OK;
        }
    }
}
