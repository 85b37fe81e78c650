/*
 * Keeps an ordered linked list of schedule items: commands, memory-bank items, and begin/end loop
 * markers that are always added as a pair. It offers ways to add, insert, remove, reorder and
 * clear those items, and removing one loop marker also removes its matching partner. Every item
 * placed in the list through these methods is subscribed to ScheduleItemPropertyChanged, and each
 * removal path unsubscribes it first. Add and InsertAfter raise ScheduleChanged with the item
 * action, Remove and ClearAll with items, and moves with data. The XML form is the Items array
 * plus the ScheduleVersion attribute, which Upgrade checks after loading. CommandsDictionary must
 * be set before commands are added or renamed.
 */
using CommLayer;
using CommLayerInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Scheduler
{
    /// <summary>
    /// A schedule is the sequence of commands we are handling
    /// At this level we don't see individual commands, no byte aspect as well.
    /// </summary>
    public class Schedule
    {
        #region Events

        /// <summary>
        /// Occurs when a schedule has changed.
        /// </summary>
        public event EventHandler<SchedulerChangedEventArgs> ScheduleChanged;

        /// <summary>
        /// Occurs when any item is changed.
        /// </summary>
        public event EventHandler ScheduleItemChanged;

        #endregion Events

        #region SchedulerVersion

        /// <summary>
        /// Used both as the version a new schedule starts with and as the target that Upgrade
        /// raises old versions to.
        /// </summary>
        private const int SCHEDULE_VERSION = 4;

        #endregion SchedulerVersion

        /// <summary>
        /// Backing list, kept as a LinkedList so items can be spliced in before or after an
        /// existing node; positional access goes through ElementAt followed by Find.
        /// </summary>
        private LinkedList<ScheduleItem> _items = new LinkedList<ScheduleItem>();

        #region Properties

        /// <summary>
        /// Gets/Sets the commands dictionary.
        /// </summary>
        [XmlIgnore]
        public Dictionary<int, string> CommandsDictionary { get; set; }

        /// <summary>
        /// Checks all the current <see cref="CmdItem.IsValid"/>
        /// </summary>
        [XmlIgnore]
        public bool IsValid
        {
            get
            {
                // An empty schedule counts as valid because the fold starts from true.
                Boolean retVal = true;
                // Uses the non-short-circuit & operator, so IsValid() is called on every item even
                // after one has already returned false.
                return _items.Aggregate(retVal, (current, item) => current & item.IsValid());
            }
        }

        /// <summary>
        /// Gets/sets the list of scheduled items btw commands , memory banks and program control
        /// </summary>
        [XmlIgnore]
        public LinkedList<ScheduleItem> ScheduleItems
        {
            get { return _items; }

            // Reached only from the Items setter, which hands over a new list; handlers stay
            // attached only to items in the current list.
            private set
            {
                // Detaches the handlers from the old items and empties that list before the swap;
                // if the old list was non-empty, this raises the items change.
                ClearAll();
                _items = value;

                // Items that come in as a whole list, as during XML deserialization, are wired
                // here rather than through AddScheduleItem.
                foreach (var item in _items)
                {
                    item.PropertyChanged += ScheduleItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Gets/sets whether to show memory bank details
        /// </summary>
        [XmlIgnore]
        public bool ShowMemoryBankDetails { get; set; }

        /// <summary>
        /// Gets/sets the schedule version number.
        /// </summary>
        [XmlAttribute(AttributeName = "ScheduleVersion")]
        public int FileVersion { get; set; }

        /// <summary>
        /// Gets/sets all the schedule items.
        /// </summary>
        public ScheduleItem[] Items
        {
            // Returns a snapshot array, so editing the returned array does not change the
            // schedule.
            get { return ScheduleItems.ToArray(); }
            // Copies the array into a new list and goes through the ScheduleItems setter, so the
            // loaded items get their change handlers.
            set { ScheduleItems = new LinkedList<ScheduleItem>(value); }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Schedule()
        {
            // A deserialized schedule keeps this value only when the file has no ScheduleVersion
            // attribute; otherwise XmlSerializer overwrites it after construction.
            FileVersion = SCHEDULE_VERSION;
        }

        public Schedule(bool showMemoryBankDetails, Dictionary<int, string> commandsDictionary) : this()
        {
            ShowMemoryBankDetails = showMemoryBankDetails;
            CommandsDictionary = commandsDictionary;
        }

        #endregion Constructors

        /// <summary>
        /// The ShowMemoryBankDetails property does not push its value to existing items, so call
        /// this after changing it or after loading; only DcItem entries are touched.
        /// </summary>
        public void ParseMemoryBankDetails()
        {
            foreach (var scheduleItem in _items) UpdateMemoryBankDetails(scheduleItem);
        }

        /// <summary>
        /// Re-applies names from CommandsDictionary, for example after loading or after the
        /// dictionary changes.
        /// </summary>
        public void UpdateCommandNames()
        {
            foreach (var scheduleItem in ScheduleItems) UpdateCommandName(scheduleItem);
        }

        /// <summary>
        /// Cleans up all the command responses
        /// </summary>
        public void CleanCommandResponses()
        {
            foreach (var item in ScheduleItems) item.Response = string.Empty;
        }

        /// <summary>
        /// Upgrades the data from legacy version to the latest version
        /// </summary>
        /// <remarks>
        /// Always upgrade additively to the latest version from the prior version.
        /// </remarks>
        public void Upgrade()
        {
            // Only the version number is adjusted: versions 0–2 jump straight to the current
            // version, while 3 and 4 are left unchanged.
            switch (FileVersion)
            {
                case 0:
                case 1:
                case 2:
                    FileVersion = SCHEDULE_VERSION;
                    return;

                case 3:
                    return;
                case 4:
                    return;

                // Negative versions and anything above 4 throw, so a file from a newer format is
                // rejected rather than loaded.
                default:
                    throw new System.InvalidOperationException(SchedulerResources.SchedulerTemplateFormatIncompatible);
            }
        }

        #region Schedule Methods

        public enum ScheduleItemType
        {
            Command, MemoryBank, ForLoop
        }

        /// <summary>
        /// Appends to the end, because index is always Count - 1, which sends AddScheduleItem and
        /// AddForLoop down their AddLast path; on an empty list that index is -1, which still
        /// equals Count - 1.
        /// </summary>
        public void Add(ScheduleItemType type)
        {
            var index = ScheduleItems.Count - 1;

            switch (type)
            {
                case ScheduleItemType.Command:
                    AddCommand(index);
                    break;

                case ScheduleItemType.MemoryBank:
                    AddMemoryBank(index);
                    break;

                case ScheduleItemType.ForLoop:
                    AddForLoop(index);
                    break;

                default:
                    // An undefined enum value adds nothing and raises no event.
                    return;
            }
            
            OnScheduleItemChanged();
        }

        /// <summary>
        /// Insert a {type} schedule item after {index}
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        public void InsertAfter(ScheduleItemType type, int index)
        {
            // Requires 0 ≤ index < Count, so inserting into an empty schedule does nothing; use
            // Add for that case.
            if (!ValidateIndex(index)) return;

            switch (type)
            {
                case ScheduleItemType.Command:
                    AddCommand(index);
                    break;

                case ScheduleItemType.MemoryBank:
                    AddMemoryBank(index);
                    break;

                case ScheduleItemType.ForLoop:
                    AddForLoop(index);
                    break;

                default:
                    return;
            }
            
            OnScheduleItemChanged();
        }

        /// <summary>
        /// Removes element at index
        /// </summary>
        /// <param name="index"></param>
        public void Remove(int index)
        {
            // Out-of-range indexes are ignored silently.
            if (!ValidateIndex(index)) return;
            var item = ScheduleItems.ElementAt(index);

            //remove event handler to prevent memory leak.
            item.PropertyChanged -= ScheduleItemPropertyChanged;

            // Removing either loop marker also removes its partner, but the items between them
            // stay in the schedule.
            var beginForItem = item as BeginForItem;
            if (beginForItem != null)
            {
                var endForItem = RemoveForBlock(beginForItem);
                endForItem.PropertyChanged -= ScheduleItemPropertyChanged;
                ScheduleItems.Remove(endForItem);
            }

            var endForItem2 = item as EndForItem;
            if (endForItem2 != null)
            {
                var beginForItem2 = RemoveForBlock(endForItem2);
                beginForItem2.PropertyChanged -= ScheduleItemPropertyChanged;
                ScheduleItems.Remove(beginForItem2);
            }

            // The selected item is removed last; the partner lookup above needs it to still be in
            // the list as the starting node.
            ScheduleItems.Remove(item);

            OnScheduleItemsChanged();
        }

        /// <summary>
        /// Removes all elements in scheduler
        /// </summary>
        public void ClearAll()
        {
            // An empty schedule raises no event.
            int i = ScheduleItems.Count;
            if (i > 0)
            {
                foreach (var item in ScheduleItems)
                {
                    item.PropertyChanged -= ScheduleItemPropertyChanged;
                }
                ScheduleItems.Clear();
                OnScheduleItemsChanged();
            }
        }

        /// <summary>
        /// Moves scheduler item upwards by one position
        /// </summary>
        /// <param name="index"></param>
        public void MoveUpTheList(int index)
        {
            if (!ValidateIndex(index)) return;
            // The first item cannot move up.
            if (index == 0) return;

            var selectedItem = ScheduleItems.ElementAt(index);

            var selectedLinkedListNode = ScheduleItems.Find(selectedItem);
            var previousLinkedListNode = selectedLinkedListNode.Previous;

            if (previousLinkedListNode == null)
            {
                throw new ArgumentNullException(SchedulerResources.CannotMoveItemForNullObject);
            }

            // Refuses to swap a BeginForItem with an EndForItem directly after it, since that
            // would put the loop's end before its begin.
            if (IsValidMove(previousLinkedListNode.Value, selectedItem) == false)
            {
                return;
            }

            // Moves the item by unlinking it and relinking it in front of its former predecessor,
            // which swaps the two items; for example, moving index 2 in [A,B,C] gives [A,C,B].
            ScheduleItems.Remove(selectedItem);
            ScheduleItems.AddBefore(previousLinkedListNode, selectedItem);

            OnDataChanged();
        }

        /// <summary>
        /// Moves scheduler item downwards by one position
        /// </summary>
        /// <param name="index"></param>
        public void MoveDownTheList(int index)
        {
            if (!ValidateIndex(index)) return;
            // The last item cannot move down.
            if (index == ScheduleItems.Count - 1) return;

            var selectedItem = ScheduleItems.ElementAt(index);

            var selectedLinkedListNode = ScheduleItems.Find(selectedItem);
            var nextLinkedListNode = selectedLinkedListNode.Next;

            if (nextLinkedListNode == null)
            {
                throw new ArgumentNullException(SchedulerResources.CannotMoveItemForNullObject);
            }

            var nextItem = nextLinkedListNode.Value;

            // Same rule as in MoveUpTheList: a BeginForItem cannot move past an EndForItem that
            // directly follows it.
            if (IsValidMove(selectedItem, nextItem) == false)
            {
                return;
            }

            ScheduleItems.Remove(selectedItem);
            ScheduleItems.AddAfter(nextLinkedListNode, selectedItem);

            OnDataChanged();
        }

        #endregion Schedule Methods

        #region Helper Methods

        /// <summary>
        /// Looks up the name for the new CmdItem's default CmdId; Dictionary's indexer throws
        /// KeyNotFoundException if that id is missing.
        /// </summary>
        private void AddCommand(int index)
        {
            var cmdItem = new CmdItem();
            cmdItem.CmdName = CommandsDictionary[cmdItem.CmdId];
            AddScheduleItem(index, cmdItem);
        }

        private void AddMemoryBank(int index)
        {
            var dcItem = new DcItem { ShowMemoryBankDetails = ShowMemoryBankDetails };
            AddScheduleItem(index, dcItem);
        }

        /// <summary>
        /// Inserts after position index. For [A,B,C] and index 0, the result is [A,item,B,C]. When
        /// index is the last position, the item is appended to the end.
        /// </summary>
        private void AddScheduleItem(int index, ScheduleItem item)
        {
            if (index == ScheduleItems.Count - 1)
            {
                ScheduleItems.AddLast(item);
            }
            else
            {
                var item1 = ScheduleItems.ElementAt(index);
                var item2 = ScheduleItems.Find(item1);
                ScheduleItems.AddAfter(item2, item);
            }

            item.PropertyChanged += ScheduleItemPropertyChanged;
        }

        /// <summary>
        /// Inserts an empty loop: the BeginForItem and EndForItem go side by side after index, in
        /// that order, so the loop's body is added later by inserting between them.
        /// </summary>
        private void AddForLoop(int index)
        {
            BeginForItem beginForItem;
            EndForItem endForItem;

            //for the schedule object
            beginForItem = new BeginForItem();
            endForItem = new EndForItem();

            //Adding it to schedule obj
            if (index == ScheduleItems.Count - 1)
            {
                ScheduleItems.AddLast(beginForItem);
                ScheduleItems.AddLast(endForItem);
            }
            else
            {
                var selectedItem = ScheduleItems.ElementAt(index);
                var linkedListAtIndex = ScheduleItems.Find(selectedItem);
                var beginForLinkedListNode = ScheduleItems.AddAfter(linkedListAtIndex, beginForItem);
                ScheduleItems.AddAfter(beginForLinkedListNode, endForItem);
            }

            //Subscribe to each items property change events.
            beginForItem.PropertyChanged += ScheduleItemPropertyChanged;
            endForItem.PropertyChanged += ScheduleItemPropertyChanged;
        }

        /// <summary>
        /// Any property change on an item clears that item's Response, then forwards the event with
        /// the item itself as sender rather than the schedule.
        /// </summary>
        private void ScheduleItemPropertyChanged(object sender, EventArgs e)
        {
            ((ScheduleItem)sender).Response = string.Empty;
            OnScheduleItemChanged(sender);
        }

        #endregion Helper Methods        

        #region Event Handler

        /// <summary>
        /// Raised after Add or InsertAfter, with the item action.
        /// </summary>
        private void OnScheduleItemChanged()
        {
            ScheduleChanged?.Invoke(this, new SchedulerChangedEventArgs(SchedulerChangedEventArgs.ChangeAction.item));
        }

        private void OnScheduleItemChanged(object changedItem)
        {
            ScheduleItemChanged?.Invoke(changedItem, new EventArgs());
        }

        /// <summary>
        /// Raised after Remove or ClearAll, with the items action.
        /// </summary>
        private void OnScheduleItemsChanged()
        {
            ScheduleChanged?.Invoke(this, new SchedulerChangedEventArgs(SchedulerChangedEventArgs.ChangeAction.items));
        }

        /// <summary>
        /// Raised after a successful move, with the data action.
        /// </summary>
        private void OnDataChanged()
        {
            ScheduleChanged?.Invoke(this, new SchedulerChangedEventArgs(SchedulerChangedEventArgs.ChangeAction.data));
        }

        #endregion Event Handler

        #region Validation

        /// <summary>
        /// Returns true if the index exists in scheduled items
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool ValidateIndex(int index)
        {
            // Valid indexes satisfy 0 ≤ index < Count.
            if (index >= ScheduleItems.Count) return false;
            return index >= 0;
        }

        /// <summary>
        /// Gets the corresponding begin loop item for a given end loop item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private ScheduleItem RemoveForBlock(EndForItem item)
        {
            // Despite the name, this only finds the matching BeginForItem; Remove does the
            // removal. The search walks backward and uses depth to skip over nested loops.
            var selectedListItem = ScheduleItems.Find(item).Previous;
            if (selectedListItem == null)
            {
                throw new ArgumentNullException(SchedulerResources.ItemNotFound);
            }
            var depth = 0;
            // Trace for [B1,B2,E2,E1] starting from E1: E2 makes depth 1, B2 brings it back to 0,
            // and B1 is then accepted.
            while (selectedListItem.Value is BeginForItem == false || depth != 0)
            {
                if (selectedListItem.Value is BeginForItem) --depth;
                if (selectedListItem.Value is EndForItem) ++depth;
                selectedListItem = selectedListItem.Previous;
                if (selectedListItem == null)
                {
                    // Reaching the head of the list without a match throws.
                    throw new ArgumentNullException(SchedulerResources.ItemNotFound);
                }
            }
            return selectedListItem.Value;
        }

        /// <summary>
        /// Gets the corresponding end loop item for a given for loop item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private ScheduleItem RemoveForBlock(BeginForItem item)
        {
            // Mirror of the backward search: it walks forward from the BeginForItem, and each
            // nested BeginForItem raises depth until its EndForItem lowers it again.
            var selectedListItem = ScheduleItems.Find(item).Next;
            if (selectedListItem == null)
            {
                throw new ArgumentNullException(SchedulerResources.EndForItemNotFound);
            }
            var depth = 0;
            while (selectedListItem.Value is EndForItem == false || depth != 0)
            {
                if (selectedListItem.Value is BeginForItem) ++depth;
                if (selectedListItem.Value is EndForItem) --depth;
                selectedListItem = selectedListItem.Next;
                if (selectedListItem == null)
                {
                    // Running off the end of the list throws ArgumentOutOfRangeException, unlike
                    // the backward search, which throws ArgumentNullException.
                    throw new ArgumentOutOfRangeException(SchedulerResources.EndForItemNotFound);
                }
            }
            return selectedListItem.Value;
        }

        /// <summary>
        /// Validates an item move, before doing any operation
        /// </summary>
        /// <param name="firstItem"></param>
        /// <param name="secondItem"></param>
        /// <returns></returns>
        private bool IsValidMove(ScheduleItem firstItem, ScheduleItem secondItem)
        {
            // Only a BeginForItem directly followed by an EndForItem is blocked; every other pair
            // may swap.
            if (firstItem is BeginForItem)
            {
                if (secondItem is EndForItem == false)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        private void UpdateMemoryBankDetails(ScheduleItem scheduleItem)
        {
            // New DcItems get the flag when they are created; this re-applies the current value to
            // existing ones.
            if (scheduleItem is DcItem dcItem) dcItem.ShowMemoryBankDetails = ShowMemoryBankDetails;
        }

        private void UpdateCommandName(ScheduleItem scheduleItem)
        {
            // Ids missing from the dictionary keep their current name here, whereas AddCommand
            // throws for a missing id.
            if (scheduleItem is CmdItem cmdItem)
                if (CommandsDictionary.ContainsKey(cmdItem.CmdId))
                    cmdItem.CmdName = CommandsDictionary[cmdItem.CmdId];
        }
        #endregion Validation
    }
}
