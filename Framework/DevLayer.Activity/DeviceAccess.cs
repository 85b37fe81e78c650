using CommLayer;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;

namespace DevLayer.Activity
{
    /// <summary>
    /// What the device activities do on the bus or reader: ask whether a device is there, send a
    /// transaction, read what a device tells about itself and read or write its security fields.
    /// The communication manager reports every response on the caller's thread, so each call
    /// returns with it.
    /// </summary>
    internal static class DeviceAccess
    {
        public const string SECURITY = "Security";
        public const string ACCESS_LEVEL = "AccessLevel";
        public const string PASSWORD = "Password";
        public const string OEM_WRITE_PROTECTION = "OemWriteProtection";

        /// <summary>
        /// The interval at which a waiting activity asks again.
        /// </summary>
        public const int POLL_INTERVAL_MS = 100;

        /// <summary>
        /// The node a run talks to over the protocol.
        /// </summary>
        public static NetworkNode GetNode(ICommunicationManager communicationManager, CommType commType)
        {
            return new NetworkNode(communicationManager.GetNetworkLayout(commType).Root);
        }

        /// <summary>
        /// Asks the node whether a device is there: over DALI with QUERY CONTROL GEAR PRESENT,
        /// where colliding answers of several devices also tell so, over NFC with an inventory.
        /// </summary>
        public static bool IsDevicePresent(ICommunicationManager communicationManager, INode node)
        {
            var cmdId = node.Type == CommType.Nfc ? NfcCommands.INVENTORY : DaliCommands.QUERY_CONTROL_GEAR_PRESENT;
            var response = Send(communicationManager, node, new[] { cmdId }, new byte[0]);
            return response.Result == Result.ERROR || (response.Result == Result.OK && response.Data.Length > 0);
        }

        public static CommunicationMessage Send(ICommunicationManager communicationManager, INode node, int[] cmdIds, byte[] data)
        {
            CommunicationMessage response = null;
            communicationManager.CmdWrite(new NetworkNode(node.Type, node.Address), cmdIds, data, msg => response = msg, null);
            return response ?? new CommunicationMessage(0, cmdIds, new byte[0], Result.NO_SUCH_DEVICE);
        }

        /// <summary>
        /// Reads the identification of the device at the node into its NodeInfo; null when the
        /// device does not answer.
        /// </summary>
        public static INodeInfo ReadNodeInfo(ICommunicationManager communicationManager, INode node)
        {
            var read = false;
            var proxy = new NodePropertiesProxy(communicationManager);
            proxy.NodePropertiesChanged += (sender, args) => read = true;
            proxy.ReadNodeProperties(node);
            return read ? node.NodeInfo : null;
        }

        /// <summary>
        /// Reads a field of the device at the node; its bytes come least significant first, or
        /// null when the read failed.
        /// </summary>
        public static byte[] ReadField(IDeviceLayer devLayer, INode node, string dc, string field)
        {
            byte[] data = null;
            devLayer.MemBankLoader.DataContainerRead(AsNetworkNode(node), dc, field,
                (sender, e) => data = e.CommunicationMessage.Result == Result.OK ? e.CommunicationMessage.Data : null, null);
            return data;
        }

        public static Result WriteField(IDeviceLayer devLayer, INode node, string dc, string field, byte[] data)
        {
            return devLayer.MemBankLoader.DataContainerWriteArray(AsNetworkNode(node), dc, field, data);
        }

        /// <summary>
        /// The node itself when it is a network node, so that the device the device layer
        /// identifies there keeps it.
        /// </summary>
        private static NetworkNode AsNetworkNode(INode node)
        {
            return node as NetworkNode ?? new NetworkNode(node.Type, node.Address);
        }

        /// <summary>
        /// Enters the password into the security bank of the device and reads back the access
        /// level it gave: a matching password raises it, any other drops it to 0. Null when the
        /// device did not take the entry or could not be read.
        /// </summary>
        public static byte? EnterPassword(IDeviceLayer devLayer, INode node, byte[] password)
        {
            if (WriteField(devLayer, node, SECURITY, PASSWORD, password) != Result.OK)
            {
                return null;
            }

            var level = ReadField(devLayer, node, SECURITY, ACCESS_LEVEL);
            return level == null || level.Length == 0 ? (byte?)null : level[0];
        }
    }
}
