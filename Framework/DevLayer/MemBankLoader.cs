/*
 * Serves data container reads and writes for a node by identifying the device first. Locate calls
 * Identify, which reads the 12NC and version fields named in the database's Identification
 * container and looks up the device type. Locate then finds the field's bank, offset and size in
 * that type. Every read and write therefore costs two identification reads first, and each
 * successful identification replaces the device layer's SelectedDevice. All transactions go
 * through Send, which blocks the calling thread until the communication manager answers.
 */
using System;
using System.Linq;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;

namespace DevLayer
{
    /// <summary>
    /// Reads and writes data container fields with the memory bank transactions of the node's
    /// protocol (DALI or NFC). The device's type, and so where its fields sit, is read from its
    /// identification first.
    /// </summary>
    internal class MemBankLoader : IMemBankLoader
    {
        private readonly ICommunicationManager _communicationManager;
        private readonly DeviceDatabase _database;
        private readonly DeviceLayer _deviceLayer;

        public MemBankLoader(ICommunicationManager communicationManager, DeviceDatabase database, DeviceLayer deviceLayer)
        {
            _communicationManager = communicationManager;
            _database = database;
            // The device layer is kept only so that Identify can set SelectedDevice on it.
            _deviceLayer = deviceLayer;
        }

        public void DataContainerRead(NetworkNode node, string dc, string field, EventHandler<DataChangedEventArgs> onData,
            EventHandler<TransactionIdAssignedEventArgs> onTxId)
        {
            int bank;
            FieldDescription location;
            // A failed lookup is reported through onData rather than thrown, as a message with
            // transaction id 0, no commands, no data and the lookup's result. In that case onTxId
            // is never called.
            var result = Locate(node, dc, field, out bank, out location);
            if (result != Result.OK)
            {
                onData?.Invoke(this, new DataChangedEventArgs(new CommunicationMessage(0, new int[0], new byte[0], result)));
                return;
            }

            // The raw transaction id from the communication manager is wrapped in event args, so
            // the caller gets it before the response arrives.
            var response = Read(node, bank, location.Offset, location.Size,
                id => onTxId?.Invoke(this, new TransactionIdAssignedEventArgs(id)));

            // The memory holds the field most significant byte first; it is handed on the other way.
            var data = response.Result == Result.OK ? response.Data.Reverse().ToArray() : new byte[0];
            // A two-byte field read as 0x12, 0x34 is passed on as 0x34, 0x12. On failure the data
            // is empty, but the transaction id, commands and result of the response are kept.
            onData?.Invoke(this, new DataChangedEventArgs(
                new CommunicationMessage(response.TransactionId, response.Cmd, data, response.Result)));
        }

        public Result DataContainerWriteArray(NetworkNode node, string dc, string field, byte[] data)
        {
            int bank;
            FieldDescription location;
            var result = Locate(node, dc, field, out bank, out location);
            if (result != Result.OK)
            {
                return result;
            }

            // A null array, or one whose length differs from the field's size (for example 3 bytes
            // for a 2-byte field), is refused before anything is sent.
            if (data == null || data.Length != location.Size)
            {
                return Result.FAIL_INVALID_ARG;
            }

            byte[] frameData;
            byte[] written;
            // Builds the frame for the node's protocol and gives, in written, the bytes that the
            // response must echo back.
            var cmdIds = MemoryBankCommands.Write(node.Type, bank, location.Offset, data, out frameData, out written);

            var response = Send(node, cmdIds, frameData, null);
            if (response.Result != Result.OK)
            {
                return response.Result;
            }

            // The write counts only when the response data equals written byte for byte; a
            // transport success with other data gives ERROR.
            return response.Data.SequenceEqual(written) ? Result.OK : Result.ERROR;
        }

        /// <summary>
        /// Finds the bank and place of a field of the device at the node.
        /// </summary>
        private Result Locate(NetworkNode node, string dc, string field, out int bank, out FieldDescription location)
        {
            bank = 0;
            location = null;

            // Identification runs again on every call, so the layout used always comes from the
            // device answering at the node now.
            var device = Identify(node);
            if (device == null)
            {
                return Result.NO_SUCH_DEVICE;
            }

            var container = device.FindDataContainer(dc);
            location = container?.FindField(field);
            // An unknown container and an unknown field both give FAIL_INVALID_ARG, with bank left
            // at 0 and location null.
            if (location == null)
            {
                return Result.FAIL_INVALID_ARG;
            }

            bank = container.MemoryBank;
            return Result.OK;
        }

        /// <summary>
        /// Reads the 12NC and version of the device at the node and looks its type up.
        /// </summary>
        private DeviceDescription Identify(NetworkNode node)
        {
            var identification = _database.Identification;
            var twelveNcField = identification.FindField(DeviceDatabase.TWELVE_NC_FIELD);
            var versionField = identification.FindField(DeviceDatabase.VERSION_FIELD);

            var twelveNc = Read(node, identification.MemoryBank, twelveNcField.Offset, twelveNcField.Size, null);
            var version = Read(node, identification.MemoryBank, versionField.Offset, versionField.Size, null);
            if (twelveNc.Result != Result.OK || version.Result != Result.OK)
            {
                return null;
            }

            // The 12NC bytes are folded into a number, most significant first, and printed as 12
            // digits with leading zeros: bytes 0x01, 0x02 give 258, written "000000000258".
            var number = twelveNc.Data.Aggregate(0L, (value, b) => (value << 8) | b);
            // The version bytes are joined with dots, so bytes 1 and 2 give "1.2", the major.minor
            // form the database compares against.
            var device = _database.FindDevice(number.ToString("D12"), string.Join(".", version.Data));
            if (device != null)
            {
                // SelectedDevice changes only when a type is found; an unknown device leaves the
                // previous one in place.
                _deviceLayer.SelectedDevice = new Device(device, node);
            }

            return device;
        }

        private CommunicationMessage Read(NetworkNode node, int bank, int offset, int size, Action<int> onTxId)
        {
            byte[] data;
            // The request is built for the node's protocol, and data is the frame payload that
            // Send passes on.
            var cmdIds = MemoryBankCommands.Read(node.Type, bank, offset, size, out data);
            return Send(node, cmdIds, data, onTxId);
        }

        /// <summary>
        /// Sends one transaction and waits for its response.
        /// </summary>
        private CommunicationMessage Send(NetworkNode node, int[] cmdIds, byte[] data, Action<int> onTxId)
        {
            CommunicationMessage response = null;
            // The callback can run on another thread. The event makes Send wait, with no timeout,
            // until CmdWrite calls back, and response is read only after that.
            using (var done = new ManualResetEvent(false))
            {
                _communicationManager.CmdWrite(node, cmdIds, data, msg =>
                {
                    response = msg;
                    done.Set();
                }, onTxId);
                done.WaitOne();
            }

            return response;
        }
    }
}
