/*
 * Runs ScheduleExecutor against the simulated bus and checks driver state, query answers, data
 * container reads and writes in memory bank 1, pausing and stopping, refusal on the Util type, and
 * a start without a schedule. Cmd, Dc and NewSchedule come from SimulatedBus through the static
 * import. Executor gives each run the bus's manager and device layer, or a substitute manager, and
 * collects the executed items and error messages. The collection attribute keeps these tests from
 * running in parallel with others that share the simulated devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Scheduler;
using Traceability;
using Xunit;
using static Tests.Scheduler.SimulatedBus;

namespace Tests.Scheduler
{
    /// <summary>
    /// ScheduleExecutor running schedules on the simulated DALI bus.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class ScheduleExecutorTests : IDisposable
    {
        /// <summary>
        /// Command ids as the simulated bus numbers them; the executor reports 161 under the name
        /// "QUERY MAX LEVEL".
        /// </summary>
        private const int DTR0 = 257;
        private const int SET_MAX_LEVEL = 42;
        private const int QUERY_MAX_LEVEL = 161;

        private readonly SimulatedBus _bus = new SimulatedBus();
        private readonly List<ScheduleItemExecutedEventArgs> _executed = new List<ScheduleItemExecutedEventArgs>();
        private readonly List<string> _errors = new List<string>();

        public void Dispose() => _bus.Dispose();

        private ScheduleExecutor Executor(Schedule schedule, ICommunicationManager manager = null)
        {
            var executor = new ScheduleExecutor(manager ?? _bus.Manager, _bus.DevLayer, new NullTraceabilityController()) { Schedule = schedule };
            // The lock guards the list because items are reported while the test thread may be
            // reading it.
            executor.ScheduleItemExecuted += (s, e) => { lock (_executed) { _executed.Add(e); } };
            executor.ScheduleErrorMessage += (s, e) => _errors.Add(e.Message);
            return executor;
        }

        [Fact]
        public void CommandsChangeTheDriverAndQueryAnswersInLoop()
        {
            var query = Cmd(QUERY_MAX_LEVEL);
            var setMax = Cmd(SET_MAX_LEVEL);
            // DTR0 loads 100 and SET MAX LEVEL stores it, then the loop queries the stored value
            // three times.
            var schedule = NewSchedule(Cmd(DTR0, "100"), setMax, new BeginForItem { MaxCount = 3 }, query, new EndForItem());

            _bus.Run(Executor(schedule));

            Assert.Empty(_errors);
            Assert.Equal(100, _bus.Driver.MaxLevel);
            // Running the schedule fills in the command name for id 42.
            Assert.Equal("SET MAX LEVEL (DTR0)", setMax.CmdName);
            var answers = _executed.Where(e => e.CmdId == QUERY_MAX_LEVEL).ToList();
            Assert.Equal(3, answers.Count);
            Assert.All(answers, e => Assert.Equal(new byte[] { 100 }, e.Data));
            Assert.All(answers, e => Assert.Equal("QUERY MAX LEVEL", e.CmdName));
            // The loop counter is back to 0 after the loop finishes.
            Assert.Equal(0, ((BeginForItem)schedule.Items[2]).CurrCount);
        }

        [Fact]
        public void DataContainerWriteReadVerifyAndCopy()
        {
            var read = Dc(DcItem.DcItemType.Read, "Luminaire", "Gtin", 6);
            var schedule = NewSchedule(
                Dc(DcItem.DcItemType.Write, "Luminaire", "Gtin", 6, "1,2,3,4,5,6"),
                read,
                Dc(DcItem.DcItemType.Verify, "Luminaire", "Gtin", 6, "1,2,3,4,5,6"),
                Dc(DcItem.DcItemType.Write, "Luminaire", "YearOfManufacture", 1, "25"),
                Dc(DcItem.DcItemType.Copy, "Luminaire", "YearOfManufacture", 1, toDc: "Luminaire", toField: "WeekOfManufacture"));

            _bus.Run(Executor(schedule));

            Assert.Empty(_errors);
            // Read fills Response with the bytes in hyphenated hex.
            Assert.Equal("01-02-03-04-05-06", read.Response);
            var bank = _bus.Driver.MemoryBanks.Single(b => b.Number == 1).Data;
            // In bank 1 the Gtin sits at offsets 3 to 8, and the copy makes offset 20
            // (WeekOfManufacture) match offset 19 (YearOfManufacture).
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, bank.Skip(3).Take(6));
            Assert.Equal(25, bank[19]);
            Assert.Equal(25, bank[20]);
        }

        [Fact]
        public void PauseHoldsBetweenItemsAndStopEndsTheRun()
        {
            // The loop is long enough to still be running when the test stops it.
            var schedule = NewSchedule(new BeginForItem { MaxCount = 10000 }, new CmdItem { CmdId = QUERY_MAX_LEVEL, TimeOut = 5 }, new EndForItem());
            var executor = Executor(schedule);
            var first = new ManualResetEventSlim();
            executor.ScheduleItemExecuted += (s, e) => first.Set();

            executor.Start(_bus.Root);
            // The test waits for one executed item so that Pause lands mid-run.
            Assert.True(first.Wait(10000));
            executor.Pause();
            Assert.Equal(ScheduleExecutorState.Paused, executor.State);
            // The first sleep lets an item already in progress finish; no new items during the
            // next 100 ms shows the pause holds between items.
            Thread.Sleep(50);
            var whilePaused = _executed.Count;
            Thread.Sleep(100);
            Assert.Equal(whilePaused, _executed.Count);

            executor.Resume();
            SpinWait.SpinUntil(() => _executed.Count > whilePaused, 10000);
            executor.Stop();
            Assert.Equal(ScheduleExecutorState.Stopped, executor.State);
            Thread.Sleep(50);
            var afterStop = _executed.Count;
            Thread.Sleep(100);
            Assert.Equal(afterStop, _executed.Count);
            // At least one item ran after Resume, and the count stays far below the loop's end, so
            // Stop ended the run early.
            Assert.InRange(afterStop, whilePaused + 1, 9999);
        }

        /// <summary>
        /// A manager on the Util type: commands are not supported there and are not sent.
        /// </summary>
        private class UtilManager : ICommunicationManager
        {
            /// <summary>
            /// Records the command ids passed to CmdWrite and never invokes the response callback.
            /// Layout is a single Util node used as the root.
            /// </summary>
            public readonly List<int[]> Sent = new List<int[]>();
            public NetworkTree Layout = new NetworkTree(new NetworkNode(CommType.Util, null));
            public event EventHandler CommunicationTypeChanged;
            public CommType CurrentCommType => CommType.Util;
            public ICommunicationLayer GetCurrentCommunicationLayer => null;
            public void InitProtocol(CommType commType, ICommHandler handler, byte? address = null) { }
            public ICommunicationLayer SwitchToProtocol(CommType commType) => null;
            public NetworkTree GetNetworkLayout(CommType commType) => Layout;
            public void CmdWrite(NetworkNode node, int[] cmdIds, byte[] data, Action<CommunicationMessage> onResponse, Action<int> onTransactionIdAssigned) => Sent.Add(cmdIds);
            public void StopServices() { }
        }

        [Fact]
        public void CommandOnUtilStopsTheRunUnsent()
        {
            var manager = new UtilManager();
            var executor = Executor(NewSchedule(Cmd(DTR0, "100"), Cmd(SET_MAX_LEVEL)), manager);
            var stopped = new ManualResetEventSlim();
            // The error message is the signal that the run has ended.
            executor.ScheduleErrorMessage += (s, e) => stopped.Set();

            executor.Start(manager.Layout.Root);

            Assert.True(stopped.Wait(10000));
            // The run ends with exactly this one message, and neither command reaches CmdWrite.
            Assert.Equal(new[] { "Commands are not supported for communication type Util." }, _errors);
            Assert.Empty(manager.Sent);
        }

        [Fact]
        public void StartWithoutScheduleThrows()
        {
            // Start throws ArgumentException when Schedule is null.
            Assert.Throws<ArgumentException>(() => Executor(null).Start(_bus.Root));
        }
    }
}
