namespace CommLayerInterface
{
    /// <summary>
    /// The response to a transaction: the commands sent, the data answered and the outcome.
    /// </summary>
    public class CommunicationMessage
    {
        public CommunicationMessage(int transactionId, int[] cmd, byte[] data, Result result)
        {
            TransactionId = transactionId;
            Cmd = cmd;
            Data = data;
            Result = result;
        }

        public int TransactionId { get; }

        /// <summary>
        /// The command ids of the transaction, in the order sent.
        /// </summary>
        public int[] Cmd { get; }

        /// <summary>
        /// The bytes the device answered.
        /// </summary>
        public byte[] Data { get; }

        public Result Result { get; }
    }
}
