using System;
using System.IO;
using System.Linq;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using DaliCommunicationModule;
using DevLayer;
using NetworkLayout;
using Scheduler;
using Xunit;

namespace Tests.Scheduler
{
    /// <summary>
    /// A communication manager and device layer over the simulated DALI bus of a temporary
    /// SIMULATED_DEVICES file, with helpers to build and run schedules on it.
    /// </summary>
    internal sealed class SimulatedBus : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public SimulatedBus()
        {
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, _file);
            Manager.InitProtocol(CommType.Dali, DaliCommunicationFactory.CreateDaliCommHandler(), 0);
            Manager.SwitchToProtocol(CommType.Dali);
            DevLayer = new DeviceLayer(Manager);
        }

        public CommunicationManager Manager { get; } = new CommunicationManager();

        public DeviceLayer DevLayer { get; }

        public NetworkNode Root => Manager.GetNetworkLayout(CommType.Dali).Root;

        /// <summary>
        /// The driver as the bus file holds it now.
        /// </summary>
        public SimulatedDriver Driver => SimulatedDaliBus.Load().Drivers.Single();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, null);
            File.Delete(_file);
        }

        public static CmdItem Cmd(int id, string data = "0") => new CmdItem { CmdId = id, Data = data };

        public static DcItem Dc(DcItem.DcItemType type, string dc, string field, int size, string data = "0",
            string toDc = "", string toField = "") =>
            new DcItem { ItemType = type, Dc = dc, Field = field, DataSize = size, Data = data, ToDc = toDc, ToField = toField };

        public static Schedule NewSchedule(params ScheduleItem[] items) => new Schedule { Items = items };

        /// <summary>
        /// Starts the executor on the bus and waits until it reports Stopped after running.
        /// </summary>
        public void Run(ScheduleExecutor executor)
        {
            using (var stopped = new ManualResetEventSlim())
            {
                var started = false;
                EventHandler handler = (s, e) =>
                {
                    if (executor.State == ScheduleExecutorState.Running)
                    {
                        started = true;
                    }
                    else if (started && executor.State == ScheduleExecutorState.Stopped)
                    {
                        stopped.Set();
                    }
                };
                executor.ScheduleStateChanged += handler;
                executor.Start(Root);
                Assert.True(stopped.Wait(10000));
                executor.ScheduleStateChanged -= handler;
            }
        }
    }
}
