using System;
using CommLayerInterface;
using NetworkLayout;

namespace DeviceLayerInterface
{
    /// <summary>
    /// Reads and writes the fields of a device's data containers, which sit in its memory banks.
    /// </summary>
    public interface IMemBankLoader
    {
        /// <summary>
        /// Reads a field; onData gets its bytes least significant first, or the failure. onTxId,
        /// when given, gets the transaction id before onData.
        /// </summary>
        void DataContainerRead(NetworkNode node, string dc, string field, EventHandler<DataChangedEventArgs> onData,
            EventHandler<TransactionIdAssignedEventArgs> onTxId);

        /// <summary>
        /// Writes a field; data holds its bytes most significant first, as many as the field holds.
        /// </summary>
        Result DataContainerWriteArray(NetworkNode node, string dc, string field, byte[] data);
    }
}
