using System;

namespace Scheduler
{
    /// <summary>
    /// Raised when a schedule changes, telling what kind of change it was.
    /// </summary>
    public class SchedulerChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Kind of change: an item added, items removed, or an item moved up or down.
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
