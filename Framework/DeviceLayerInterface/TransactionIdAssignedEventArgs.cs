using System;

namespace DeviceLayerInterface
{
    /// <summary>
    /// Tells the transaction id of a read before its response arrives.
    /// </summary>
    public class TransactionIdAssignedEventArgs : EventArgs
    {
        public TransactionIdAssignedEventArgs(int transactionId)
        {
            TransactionId = transactionId;
        }

        public int TransactionId { get; }
    }
}
