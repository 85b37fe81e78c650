using System.Data;
using System.Linq;
using CommLayerInterface;

namespace Scheduler
{
    public partial class ScheduleExecutor
    {
        /// <summary>
        /// Looks up the sent item in the commands table and fills in its name and group. A data
        /// container item needs no lookup; an item without a table entry gives false.
        /// </summary>
        private bool GetCommandInformation(TransactionIdData data)
        {
            if (data.TransactionItem is DcItem)
            {
                return true;
            }

            var cmdItem = data.TransactionItem as CmdItem;
            var commands = GetCommands;
            if (cmdItem == null || commands == null)
            {
                return false;
            }

            var row = commands.CommandsTable.AsEnumerable()
                .FirstOrDefault(c => c.Field<int>(CMD_ID_FIELD_NAME) == cmdItem.CmdId);
            if (row == null)
            {
                return false;
            }

            cmdItem.CmdName = row.Field<string>(CMD_NAME_FIELD_NAME);
            cmdItem.CmdGroup = row.Field<string>(CMD_TYPE_FIELD_NAME);
            return true;
        }

        /// <summary>
        /// Gives the number of values in a read response, when the response tells it. The device
        /// layer hands every data container field over as one value, least significant byte first,
        /// so a response carries no item count and is turned round as a whole.
        /// </summary>
        private bool TryGetCommandMetaData(TransactionIdData data, CommunicationMessage key, out int itemCount)
        {
            itemCount = 0;
            return false;
        }
    }
}
