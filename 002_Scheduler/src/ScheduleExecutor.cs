/*
 * Runs a user-built schedule of device commands and data-container operations against one network
 * node on a background thread, and reports progress and responses through events. Start decides
 * whether to launch execution directly or to wait for a traceability session, and ExecuteAll then
 * walks the linked list of items, handling nested loop markers through GetNextItem. Asynchronous
 * replies come back through transaction callbacks: each assigned transaction id is recorded with
 * the item that was current at that moment, and each reply is matched by id, turned into a
 * response string and raised as ScheduleItemExecuted. Verify and Copy items block the executor
 * thread on a shared WaitPulse until their read callback pulses it. The run is reported finished
 * only once the loop has ended and no tracked transaction is still open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using Traceability;
using Utility;
using static CommLayerInterface.CommunicationMessage;
using static CommLayerInterface.Result;
using static NetworkLayout.NetworkNode;

namespace Scheduler
{
    public partial class ScheduleExecutor
    {
        #region Private Data Members
        private const string CMD_NAME_FIELD_NAME = "CMD_NAME";
        private const string CMD_TYPE_FIELD_NAME = "CMD_TYPE";
        private const string CMD_ID_FIELD_NAME = "CMD_ID";
        private const string COMMAND_TYPE = "Command";
        private const string DC_READ_TYPE = "Read Data Container";

        /// <summary>
        /// Shared between the executor thread, which waits on it during Verify and Copy items, and
        /// the read callbacks, which pulse it once the data has arrived.
        /// </summary>
        private readonly WaitPulse _waitPulse = new WaitPulse();

        private readonly ICommunicationManager _commManager;
        private readonly IDeviceLayer _devLayer;
        private readonly ITraceabilityController _traceability;
        private NetworkNode _selectedNode;
        private LinkedListNode<ScheduleItem> _selectedItem;
        private bool _running;
        private bool _paused;

        /// <summary>
        /// Open transactions, each paired with the schedule item that was selected when its id was
        /// assigned. The list doubles as the lock object for every access from the executor thread
        /// and the reply callbacks.
        /// </summary>
        private readonly ICollection<TransactionIdData> _transactionsList = new Collection<TransactionIdData>();
        /// <summary>
        /// Handoff buffers: the Copy read callback fills _dataToCopy for the write that follows,
        /// and a Verify item stores its expected bytes in _dataToVerify before the read is issued.
        /// </summary>
        private byte[] _dataToCopy = new byte[] { };
        private byte[] _dataToVerify = new byte[] { };
        #endregion

        #region Constructors
        public ScheduleExecutor(ICommunicationManager communicationManager, IDeviceLayer devLayer, ITraceabilityController traceability)
        {
            _commManager = communicationManager;
            _devLayer = devLayer;
            _traceability = traceability;
            // Any change of communication type stops a running schedule, because its commands were
            // built for the previous layer.
            _commManager.CommunicationTypeChanged += OnCommunicationTypeChanged;
        }
        #endregion

        #region Public Events, Properties and Methods
        /// <summary>
        /// Occurs when CurrentSelectedItem changed.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Occurs when ScheduleStop gets called.
        /// </summary>
        public event EventHandler<ScheduleStoppedEventArgs> ScheduleErrorMessage;

        /// <summary>
        /// Occurs when ScheduleState changed.
        /// </summary>
        public event EventHandler ScheduleStateChanged;

        /// <summary>
        /// Occurs when any Readdatacontainer command or Write/readCommand is Executed and Updated with Response.
        /// </summary>
        public event EventHandler<ScheduleItemExecutedEventArgs> ScheduleItemExecuted;


        /// <summary>
        /// Gets or sets the GetSchedule.
        /// </summary>
        public Schedule Schedule { get; set; }

        /// <summary>
        /// Gets the state of the ScheduleExecutor.
        /// </summary>
        public ScheduleExecutorState State
        {
            get
            {
                // Paused wins over Stopped: a pause requested while not running still reports
                // Paused.
                if (_running && !_paused)
                {
                    return ScheduleExecutorState.Running;
                }

                return _paused ? ScheduleExecutorState.Paused : ScheduleExecutorState.Stopped;
            }
        }

        /// <summary>
        /// Gets the command selected.
        /// </summary>
        public ScheduleItem CurrentSelectedItem
        {
            get
            {
                // The field is read into a local once so that a concurrent change by the executor
                // thread cannot turn it null between the check and the dereference.
                var selectedItem = _selectedItem;

                return selectedItem == null ? null : selectedItem.Value;
            }
        }

        /// <summary>
        /// Gets the commands.
        /// </summary>
        public Commands GetCommands
        {
            get
            {
                var commManager = _commManager;
                if (commManager == null)
                {
                    return null;
                }

                var commLayer = commManager.GetCurrentCommunicationLayer;
                if (commLayer == null)
                {
                    return null;
                }

                return commLayer.GetCommands();
            }
        }

        /// <summary>
        /// Gets the type list.
        /// </summary>
        public List<string> GetTypeList
        {
            get
            {
                var cmds = GetCommands;

                if (cmds == null)
                {
                    return new List<string>();
                }

                // Groups the rows by CMD_TYPE and keeps only the keys, which gives each distinct
                // type once, in the order its first row appears in the table.
                var list = (from c in cmds.CommandsTable.AsEnumerable()
                            group c by c.Field<string>(CMD_TYPE_FIELD_NAME)
                    into g
                            select g.Key).ToList();

                return list;
            }
        }

        /// <summary>
        /// Gets the device addresses.
        /// </summary>
        public IEnumerable<string> DeviceAddresses()
        {
            var commManager = _commManager;

            var commLayer = commManager?.GetCurrentCommunicationLayer;

            // Both a missing manager and a missing layer fall through to an empty list, so callers
            // never receive null.
            var lstDevices = commLayer?.DeviceAddresses();
            if (lstDevices == null)
            {
                lstDevices = new List<string>();
            }

            return lstDevices;
        }

        /// <summary>
        /// Starts the specified selected node.
        /// </summary>
        /// <param name="selectedNode">The selected node.</param>
        public void Start(NetworkNode selectedNode)
        {
            // Check if there is schedule configured to execute.
            if (Schedule == null)
            {
                // A missing schedule is a caller error and throws, whereas an invalid schedule
                // only raises ScheduleErrorMessage below.
                throw new ArgumentException(SchedulerResources.NOSCHEDULECONFIGURED);
            }

            // Check if there is Schedule Item selected to execute and schedule items are configured.
            _selectedNode = selectedNode;

            // Schedules that write to the device (Write or Copy) first open a
            // traceability session; execution starts on its own thread only once SessionStarted
            // fires.
            if (Schedule.IsValid)
            {
                // Only Write and Copy items modify device data, so these two item types alone
                // decide whether a traceability session is needed before running.
                var containsDcItem =
                    Schedule.ScheduleItems.OfType<DcItem>()
                        .Any(
                            item =>
                                item.ItemType == DcItem.DcItemType.Write ||
                                item.ItemType == DcItem.DcItemType.Copy);

                if (!containsDcItem)
                {
                    var thread = new Thread(ExecuteAll) { Name = SchedulerConstants.SCHEDULEEXECUTORTHREAD };
                    thread.Start();
                    return;
                }

                // Execution for a writing schedule starts later, from OnSessionStarted. Start
                // returns at once, and _running is not set until ExecuteAll begins.
                _traceability.SessionStarted += OnSessionStarted;
                _traceability.StartSession(_devLayer.SelectedDevice, TraceabilityProgrammerType.TestJig, false);

                return;
            }

            OnScheduleStop(SchedulerResources.NOSCHEDULECONFIGURED);
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            // Clearing _running is how the executor thread is asked to end; it checks the flag
            // between items and while waiting for a start time. Clearing _paused as well releases
            // a loop that is spinning in the pause wait.
            _running = false;
            _paused = false;
            OnScheduleStateChanged();
        }

        /// <summary>
        /// Pauses this instance.
        /// </summary>
        public void Pause()
        {
            // Takes effect only after the item being executed finishes, because ExecuteAll checks
            // the flag between items.
            _paused = true;
            OnScheduleStateChanged();
        }

        /// <summary>
        /// Resumes this instance.
        /// </summary>
        public void Resume()
        {
            _paused = false;
            OnScheduleStateChanged();
        }

        /// <summary>
        /// Gets the command names by command id.
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, string> CommandsDictionary()
        {
            var cmds = GetCommands;
            if (cmds == null)
            {
                return null;
            }

            var dict = new Dictionary<int, string>();

            foreach (DataRow row in cmds.CommandsTable.Rows)
            {
                // Dictionary.Add throws if two rows share a CMD_ID. Unlike the other lookups, this
                // method returns null rather than an empty result when no commands are available.
                dict.Add((int)row["CMD_ID"], (string)row["CMD_NAME"]);
            }

            return dict;
        }

        /// <summary>
        /// Gets the command ids of the given type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public IEnumerable<int> GetCommandIds(string type)
        {
            var commands = GetCommands;

            if (commands == null)
            {
                return new List<int>();
            }

            // Returns an empty list for an unknown type, so a caller's Contains check simply
            // fails.
            return (from c in commands.CommandsTable.AsEnumerable()
                    where c.Field<string>(CMD_TYPE_FIELD_NAME) == type
                    select c.Field<int>(CMD_ID_FIELD_NAME)).ToList();
        }
        #endregion

        #region Private Properties

        private LinkedListNode<ScheduleItem> SelectedItem
        {
            get
            {
                return _selectedItem;
            }

            set
            {
                // Changes made while not running are dropped. This is why ExecuteAll sets _running
                // before assigning the first item, and why, after Stop, the last assignment in the
                // loop leaves the selection unchanged.
                if (!_running)
                {
                    return;
                }

                _selectedItem = value;
                OnSelectedItemChanged();
            }
        }

        private bool DoneExecuting
        {
            get
            {
                lock (_transactionsList)
                {
                    // Both conditions are needed: the loop may have ended while replies are still
                    // outstanding, or the last reply may arrive while the loop is still running.
                    return !_transactionsList.Any() && !_running;
                }
            }
        }

        #endregion

        #region Private Event Handlers
        private void ProcessTransactionMessage(CommunicationMessage msg)
        {
            TransactionIdData data;
            // The lookup and the removal each take the lock separately, so OnScheduleItemExecuted
            // and its event handlers run without holding the lock.
            lock (_transactionsList)
            {
                data = GetByTransactionId(msg.TransactionId);
            }

            if (data != null)
            {
                OnScheduleItemExecuted(data, msg);
            }

            lock (_transactionsList)
            {
                // Removing the entry after its first reply means a later message with the same id
                // finds no data and raises no ScheduleItemExecuted event.
                RemoveTransaction(msg.TransactionId);
            }

            // When the executor loop has already ended, the final state-change notification is
            // raised here, by whichever reply removes the last open transaction.
            if (DoneExecuting)
            {
                OnScheduleStateChanged();
            }
        }

        private void TransactionDataChanged(CommunicationMessage key)
        {
            if (key == null)
            {
                return;
            }

            ProcessTransactionMessage(key);
        }

        private void TransactionDataChanged(object sender, DataChangedEventArgs args)
        {
            if (args?.CommunicationMessage == null)
            {
                return;
            }

            ProcessTransactionMessage(args.CommunicationMessage);
        }

        private void DeviceLayerOnTransactionIdAssigned(object sender, TransactionIdAssignedEventArgs args)
        {
            lock (_transactionsList)
            {
                AddIfRequired(args.TransactionId);
            }
        }

        private void OnTransactionIdAssigned(int transactionId)
        {
            lock (_transactionsList)
            {
                AddIfRequired(transactionId);
            }
        }

        private void AddIfRequired(int transactionId)
        {
            if (IsExistingTransaction(transactionId))
            {
                return;
            }

            AddTransaction(transactionId);
        }

        private bool IsExistingTransaction(int transactionId)
        {
            return _transactionsList.Any(t => t.TransactionId == transactionId);
        }

        private void AddTransaction(int transactionId)
        {
            // CurrentSelectedItem is read when the id is assigned, which ties the reply to the
            // item that issued the request even if the loop has moved on by the time the reply
            // arrives.
            _transactionsList.Add(new TransactionIdData(transactionId, CurrentSelectedItem));
        }

        private void RemoveTransaction(int transactionId)
        {
            var item = GetByTransactionId(transactionId);
            if (item != null)
            {
                _transactionsList.Remove(item);
            }
        }

        private TransactionIdData GetByTransactionId(int transactionId)
        {
            return _transactionsList.FirstOrDefault(t => t.TransactionId == transactionId);
        }

        private void OnCommunicationTypeChanged(object sender, EventArgs eventArgs)
        {
            Stop();
        }

        private void OnSessionStarted(object sender, EventArgs eventArgs)
        {
            // Unsubscribes first so that a later session started elsewhere does not launch a
            // second execution thread.
            _traceability.SessionStarted -= OnSessionStarted;
            var thread = new Thread(ExecuteList);
            thread.Start();
        }
        #endregion

        #region Private Methods

        private void OnSelectedItemChanged()
        {
            if (SelectedItemChanged == null)
            {
                return;
            }

            //If there are handlers, raise the event.
            SelectedItemChanged(this, new EventArgs());
        }

        private void OnScheduleStop(string message)
        {
            if (ScheduleErrorMessage == null)
            {
                return;
            }

            //If there are handlers, raise the event.
            ScheduleErrorMessage(this, new ScheduleStoppedEventArgs(message));
        }

        private void OnScheduleStateChanged()
        {
            if (ScheduleStateChanged == null)
            {
                return;
            }

            ScheduleStateChanged(this, new EventArgs());
        }

        private void OnScheduleItemExecuted(TransactionIdData data, CommunicationMessage key)
        {
            string commandType = null;
            string commandName = null;

            // Further checks come from GetCommandInformation; when it rejects the data, no
            // response is stored and no event is raised.
            if (!GetCommandInformation(data))
            {
                return;
            }

            var message = data;

            OutTypesAndNames(message, out commandType, out commandName);
            var cmdId = 0;

            if (commandType == COMMAND_TYPE)
            {
                // The command id is the first byte of the sent command. A response is recorded
                // only when that id is one of the known ids of type Command.
                cmdId = key.Cmd[0];

                if (GetCommandIds(COMMAND_TYPE).Contains(cmdId))
                {
                    if (key.Result == CommunicationFinished)
                    {
                        if (BitConverter.IsLittleEndian)
                        {
                            // Reverses key.Data in place on little-endian hosts, so the stored
                            // response and the event arguments both carry the reversed bytes.
                            // BitConverter.ToString then formats them as hyphen-separated hex, for
                            // example {0x01, 0xAB} becomes "01-AB".
                            Array.Reverse(key.Data);
                        }

                        data.TransactionItem.Response = key.Data?.Length > 0 ? BitConverter.ToString(key.Data) : string.Empty;
                    }
                    else if (key.Result == CommunicationTimeOut)
                    {
                        data.TransactionItem.Response = CommunicationTimeOut.ToString();
                    }
                    else
                    {
                        data.TransactionItem.Response = string.Empty;
                    }
                }
            }
            else if (commandType == DC_READ_TYPE)
            {
                if (key.Result == CommunicationFinished)
                {
                    if (BitConverter.IsLittleEndian)
                    {
                        // When the item count is known, each item is reversed on its own rather
                        // than the whole buffer. Example: 8 bytes with itemCount 2 give itemLength
                        // 4, so bytes 0 to 3 and then bytes 4 to 7 are each reversed, and the loop
                        // ends at index 8.
                        if (TryGetCommandMetaData(data, key, out int itemCount))
                        {
                            var itemLength = key.Data.Length / itemCount;
                            for (var index = 0; index < key.Data.Length - 1; index += itemLength) Array.Reverse(key.Data, index, itemLength);
                        }
                        else
                        {
                            Array.Reverse(key.Data);
                        }
                    }

                    data.TransactionItem.Response = key.Data?.Length > 0 ? BitConverter.ToString(key.Data) : string.Empty;
                }
                else if (key.Result == CommunicationTimeOut)
                {
                    data.TransactionItem.Response = CommunicationTimeOut.ToString();
                }
                else
                {
                    data.TransactionItem.Response = string.Empty;
                }
            }

            //If there are handlers, raise the event.
            ScheduleItemExecuted?.Invoke(this, new ScheduleItemExecutedEventArgs(commandType, commandName, cmdId, key.Data, key.Result));
        }

        private void OutTypesAndNames(TransactionIdData data, out string commandType, out string commandName)
        {
            // Compares exact runtime types, so a subclass of CmdItem or DcItem matches neither
            // branch and yields null type and name.
            var isCmdItem = data.TransactionItem.GetType() == typeof(CmdItem);

            CmdItem cmdItem;
            DcItem dcItem;

            if (isCmdItem)
            {
                cmdItem = (CmdItem)data.TransactionItem;
                commandName = cmdItem.CmdName;
                commandType = COMMAND_TYPE;
                return;
            }

            if (data.TransactionItem.GetType() == typeof(DcItem))
            {
                dcItem = (DcItem)data.TransactionItem;
                commandName = dcItem.Dc;
                commandType = DC_READ_TYPE;
                return;
            }

            commandType = null;
            commandName = null;
        }

        // Executes the commands in order defined in the list.
        private void ExecuteAll()
        {
            ExecuteAll(Schedule);
        }

        // Executes the commands in order defined in the list.
        private void ExecuteList()
        {
            ExecuteAll(Schedule);
        }

        private void ExecuteAll(Schedule schedule)
        {
            if (_selectedNode == null)
            {
                return;
            }

            // Set before the first SelectedItem assignment, because the setter ignores assignments
            // while not running.
            _running = true;

            OnScheduleStateChanged();

            SelectedItem = schedule.ScheduleItems.First;

            while (SelectedItem != null)
            {
                ExecuteItem(SelectedItem.Value);
                SelectedItem = GetNextItem();

                // Busy-waits with a one-millisecond sleep; the next item is already selected but
                // does not run until Resume or Stop clears _paused.
                while (_paused)
                {
                    Thread.Sleep(1);
                }

                if (!_running)
                {
                    break;
                }
            }

            // Loop counters are stored on the schedule items themselves, so they are cleared here
            // to let the next run start every loop from zero.
            ResetLoopCounters(schedule);

            _running = false;

            if (DoneExecuting)
            {
                OnScheduleStateChanged();
            }
        }

        private LinkedListNode<ScheduleItem> GetNextItem()
        {
            // Ordinary items and BeginForItem simply advance. Only an EndForItem searches
            // backwards for its matching BeginForItem.
            if (!(SelectedItem.Value is EndForItem))
            {
                return SelectedItem.Next;
            }

            // deep counts the nested loops passed on the way back: each EndForItem met raises it
            // and each BeginForItem met lowers it, so the first BeginForItem found at depth zero
            // is the one that matches.
            var deep = 0;
            var curr = SelectedItem.Previous;

            while (curr != null)
            {
                var beginForItem = curr.Value as BeginForItem;
                if (beginForItem != null)
                {
                    if (deep == 0)
                    {
                        var forItem = beginForItem;
                        // Example with MaxCount 3: the first two passes through the end marker
                        // raise the count to 1 and 2 and jump back to the begin marker. The third
                        // pass reaches 3, resets the count and continues after the end marker, so
                        // the body runs three times.
                        forItem.CurrCount++;
                        if (forItem.CurrCount == forItem.MaxCount)
                        {
                            forItem.CurrCount = 0;
                            return SelectedItem.Next;
                        }

                        // Returns the begin marker itself. ExecuteItem then applies only that
                        // marker's own delay, because it is neither a command nor a data-container
                        // item.
                        return curr;
                    }

                    deep--;
                }

                if (curr.Value is EndForItem)
                {
                    deep++;
                }

                curr = curr.Previous;
            }

            // Reached when an end marker has no matching begin marker before it; the exception
            // ends the executor thread.
            throw new IndexOutOfRangeException(SchedulerResources.FORNOTFOUND);
        }

        private void ExecuteItem(ScheduleItem item)
        {
            if (item.UseStartTime)
            {
                // Only the hour, minute and second are compared, so the start time works as a time
                // of day and ignores the date. Example: a start time of 14:30:00 with the clock at
                // 14:29:59 gives a difference of -1 second, and the loop keeps spinning.
                var ts = new TimeSpan(item.StartTime.Hour, item.StartTime.Minute, item.StartTime.Second);

                while (true)
                {
                    var time = DateTime.Now;

                    var dTime = new TimeSpan(time.Hour, time.Minute, time.Second);
                    var diff = dTime.Subtract(ts);

                    if (diff.Ticks >= 0)
                    {
                        break;
                    }

                    if (!_running)
                    {
                        // A stop during the wait skips the item entirely. In the timeout branch
                        // below, by contrast, the item still runs after sleeping.
                        return;
                    }
                }
            }
            else
            {
                Thread.Sleep(item.TimeOut);
            }

            var cmdItem = item as CmdItem;

            if (cmdItem != null)
            {
                ExecuteCmdItem(cmdItem);
                return;
            }

            var dcItem = item as DcItem;

            if (dcItem != null)
            {
                ExecuteDcItem(dcItem);
            }
        }

        private void ExecuteCmdItem(CmdItem item)
        {
            //Cmd with IInTrans are not supported through Util
            if (_commManager.CurrentCommType == CommType.Util && _running)
            {
                Stop();
                OnScheduleStop(string.Format(SchedulerResources.NOSUPPORTCOMMTYPE, _commManager.CurrentCommType));
                return;
            }

            var selectedNode = _selectedNode;
            if (item.AddressType != 0)
            {
                // A copy of the node carries the item's own address, which leaves _selectedNode
                // unchanged for the items that follow.
                selectedNode = new NetworkNode(_selectedNode);
                selectedNode.Address = NetworkAddressFactory.Create(_selectedNode.Type, item.AddressType, item.Address);
            }

            // Both reply callbacks are passed, so the transaction is tracked and its response
            // reaches ScheduleItemExecuted.
            _commManager.CmdWrite(selectedNode, new[] { item.CmdId }, item.DataArray, TransactionDataChanged, OnTransactionIdAssigned);
        }

        private void ExecuteDcItem(DcItem item)
        {
            // Check if Item is valid
            if (item.IsValid() == false)
            {
                return;
            }

            // Check if address to be changed at runtime
            var addressType = item.AddressType;
            NetworkNode selectedNode;

            if (addressType == 0)
            {
                selectedNode = _selectedNode;
            }
            else
            {
                selectedNode = new NetworkNode(_selectedNode);
                selectedNode.Address = NetworkAddressFactory.Create(_selectedNode.Type, item.AddressType, item.Address);
            }

            switch (item.ItemType)
            {
                case DcItem.DcItemType.Read:
                    _devLayer.MemBankLoader.DataContainerRead(selectedNode, item.Dc, item.Field, TransactionDataChanged, DeviceLayerOnTransactionIdAssigned);
                    break;
                case DcItem.DcItemType.Write:
                    // Writes pass no callbacks, so they create no tracked transaction and never
                    // raise ScheduleItemExecuted.
                    _devLayer.MemBankLoader.DataContainerWriteArray(selectedNode, item.Dc, item.Field, item.DataArray);
                    break;
                case DcItem.DcItemType.Verify:
                    _dataToVerify = item.DataArray;
                    _devLayer.MemBankLoader.DataContainerRead(selectedNode, item.Dc, item.Field, DeviceLayerOnDataChangedForVerify, null);
                    // Blocks the executor thread until DeviceLayerOnDataChangedForVerify pulses,
                    // which makes the comparison finish before the next item is chosen.
                    _waitPulse.Wait();
                    break;
                case DcItem.DcItemType.Copy:
                    _devLayer.MemBankLoader.DataContainerRead(selectedNode, item.Dc, item.Field, DeviceLayerOnDataChangedForCopy, null);
                    _waitPulse.Wait();
                    // The read callback clears _running when the read fails, and in that case no
                    // write is made.
                    if (!_running)
                    {
                        break;
                    }
                    _devLayer.MemBankLoader.DataContainerWriteArray(selectedNode, item.ToDc, item.ToField,
                        _dataToCopy);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(SchedulerResources.NOSUPPORTDCITEM);
            }
        }

        private void ResetLoopCounters(Schedule schedule)
        {
            var list = schedule.ScheduleItems.Where(x => x is BeginForItem).ToList();
            // Casts every item that matched BeginForItem and zeroes its counter.
            list.ForEach(x => ((BeginForItem)x).CurrCount = 0);
        }

        private void DeviceLayerOnDataChangedForCopy(object sender, DataChangedEventArgs args)
        {
            var msg = args.CommunicationMessage;
            // A failed read stops the schedule, yet the data is still stored and the wait is still
            // released, so the executor thread never stays blocked.
            if (msg.Result != CommunicationFinished)
            {
                OnScheduleStop(SchedulerResources.DCITEMFAIL);
                _running = false;
            }

            if (BitConverter.IsLittleEndian && msg.Data != null)
            {
                Array.Reverse(msg.Data);
            }
            // Null data is replaced with an empty array, so the Copy write that follows always
            // receives a non-null buffer.
            _dataToCopy = msg.Data ?? new byte[] {};
            _waitPulse.Pulse();
        }

        private void DeviceLayerOnDataChangedForVerify(object sender, DataChangedEventArgs args)
        {
            var msg = args.CommunicationMessage;

            // The bytes are reversed before the comparison, so the expected data has to be given
            // in the same reversed order.
            if (BitConverter.IsLittleEndian && msg.Data != null)
            {
                Array.Reverse(msg.Data);
            }
            // Missing data, any byte mismatch or an unfinished result stops the schedule after the
            // current item.
            if (msg.Data == null || !msg.Data.SequenceEqual(_dataToVerify) || msg.Result != CommunicationFinished)
            {
                OnScheduleStop(SchedulerResources.DCITEMCOMPAREFAIL);
                _running = false;
            }

            // The pulse happens on both success and failure, which always releases the executor
            // thread waiting in ExecuteDcItem.
            _waitPulse.Pulse();
        }

        #endregion
    }
}
