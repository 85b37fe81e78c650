using System;
using System.Globalization;
using System.Linq;
using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace CommLayer.InterfaceProxy
{
    /// <summary>
    /// Reads what a device tells about itself from memory bank 0, as DALI lays it out: the 12NC in
    /// the GTIN place (3-8), the firmware version (9-10), the unique identification number
    /// (11-18) and the hardware version (19-20).
    /// </summary>
    public class NodePropertiesProxy
    {
        private const int IDENTIFICATION_BANK = 0;
        private const int FIRST_LOCATION = 3;
        private const int SIZE = 18;
        private const int FIRMWARE_VERSION = 6;
        private const int IDENTIFIER = 8;
        private const int IDENTIFIER_SIZE = 8;
        private const int HARDWARE_VERSION = 16;

        private readonly ICommunicationManager _communicationManager;

        public NodePropertiesProxy(ICommunicationManager communicationManager)
        {
            _communicationManager = communicationManager;
        }

        /// <summary>
        /// Raised when ReadNodeProperties has put what it read into the node's NodeInfo.
        /// </summary>
        public event EventHandler NodePropertiesChanged;

        /// <summary>
        /// Reads the identification of the device at the node into node.NodeInfo, then raises
        /// NodePropertiesChanged. When the device does not answer, the node keeps its info and the
        /// event is not raised.
        /// </summary>
        public void ReadNodeProperties(INode node)
        {
            byte[] data;
            var cmdIds = MemoryBankCommands.Read(node.Type, IDENTIFICATION_BANK, FIRST_LOCATION, SIZE, out data);
            _communicationManager.CmdWrite(new NetworkNode(node.Type, node.Address), cmdIds, data, response =>
            {
                if (response.Result != Result.OK || response.Data.Length != SIZE)
                {
                    return;
                }

                var bytes = response.Data;
                var twelveNc = bytes.Take(6).Aggregate(0L, (value, b) => (value << 8) | b).ToString("D12", CultureInfo.InvariantCulture);
                var info = node.Type == CommType.Nfc
                    ? new NfcNodeInfo { TwelveNumberedCode = ToDigitPairs(twelveNc) }
                    : new NodeInfo();
                info.TwelveNc = twelveNc;
                info.FirmwareVersion = bytes[FIRMWARE_VERSION] + "." + bytes[FIRMWARE_VERSION + 1];
                info.DeviceIdentifier = Conversion.ParseByteArrayToHexString(bytes.Skip(IDENTIFIER).Take(IDENTIFIER_SIZE).ToArray());
                info.HardwareVersion = bytes[HARDWARE_VERSION] + "." + bytes[HARDWARE_VERSION + 1];

                node.NodeInfo = info;
                NodePropertiesChanged?.Invoke(this, EventArgs.Empty);
            }, null);
        }

        /// <summary>
        /// Packs the digits two a byte, e.g. "1002" gives 10 02.
        /// </summary>
        private static byte[] ToDigitPairs(string digits)
        {
            return Enumerable.Range(0, digits.Length / 2)
                .Select(i => (byte)(((digits[2 * i] - '0') << 4) | (digits[2 * i + 1] - '0')))
                .ToArray();
        }
    }
}
