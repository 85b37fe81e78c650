using System;

namespace ActivitiesInterface
{
    /// <summary>
    /// A message an activity wants logged, with its level and kind.
    /// </summary>
    public class LoggableEventArgs : EventArgs
    {
        public enum Levels
        {
            Error,
            Info,
            Verbose,
            Debug
        }

        public enum Type
        {
            /// <summary>
            /// An ordinary message of the running activity.
            /// </summary>
            Normal = 0,
            Error,
            Startup,
            Manual
        }

        public LoggableEventArgs(string message, Levels level, Type logType)
        {
            Message = message;
            Level = level;
            LogType = logType;
        }

        public string Message { get; }

        public Levels Level { get; }

        public Type LogType { get; }
    }
}
