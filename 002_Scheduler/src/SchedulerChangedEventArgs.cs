using System;

namespace Scheduler
{
    /// <summary>
    /// Raised when a schedule changes, telling what kind of change it was.
    /// </summary>
    public class SchedulerChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Kind of change, as Schedule raises it: item = an item added or inserted, items = an item
        /// (with its loop partner) removed or all cleared, data = an item moved up or down the
        /// list, exec = not raised by Schedule.
        /// </summary>
        public enum ChangeAction
        {
            item,
            items,
            data,
            exec
        }

        public SchedulerChangedEventArgs(ChangeAction action)
        {
            Action = action;
        }

        public ChangeAction Action { get; }
    }
}
