/*
 * Immutable event data describing one executed command. It holds the command's type, name and id,
 * the raw bytes, and the outcome.
 */
using CommLayerInterface;
using System;

namespace Scheduler
{
    public class ScheduleItemExecutedEventArgs : EventArgs
    {
        public ScheduleItemExecutedEventArgs(string cmdType, string cmdName, int cmdId, byte[] data, Result result)
        {
            CmdType = cmdType;
            CmdName = cmdName;
            CmdId = cmdId;
            Data = data;
            Result = result;
        }

        public string CmdType { get; }
        public string CmdName { get; }
        public int CmdId { get; }
        public byte[] Data { get; }
        public Result Result { get; }
    }
}
