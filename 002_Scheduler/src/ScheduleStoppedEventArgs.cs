/*
 * Event data holding the message given when a schedule stops.
 */
using System;

namespace Scheduler
{
    public class ScheduleStoppedEventArgs : EventArgs
    {
        public ScheduleStoppedEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
