/*
 * Immutable pairing of a transaction id with the schedule item it belongs to.
 */
namespace Scheduler
{
    public class TransactionIdData
    {
        public TransactionIdData(int transactionId, ScheduleItem item)
        {
            TransactionId = transactionId;
            TransactionItem = item;
        }

        public int TransactionId { get; }
        public ScheduleItem TransactionItem { get; }
    }
}
