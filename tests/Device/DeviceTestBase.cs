/*
 * Sets up a WorkflowStorage over a communication manager with simulated DALI and NFC devices and
 * runs single activities through the real workflow executor. The constructor points the
 * environment variable at a fresh temporary file before it creates the DALI interface and the NFC
 * reader, so both use that file; Dispose clears the variable and deletes the file. Run wraps the
 * activity in a state machine, starts the executor on a task and, when asked, acts on the executor
 * once the activity has reached a given step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DaliCommunicationModule;
using DevLayer;
using DevLayer.Activity;
using FeaturesHandler;
using HWProfile;
using NfcCommunication;
using StateMachineHandler;
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using Xunit;

namespace Tests.Device
{
    /// <summary>
    /// A WorkflowStorage on a communication manager with the simulated DALI bus and NFC reader of a
    /// temporary SIMULATED_DEVICES file; Run puts one activity in a state machine whose outcomes
    /// lead to activities named after them and tells which one the executor reached.
    /// </summary>
    public abstract class DeviceTestBase : IDisposable
    {
        /// <summary>
        /// Each name is a transition target of the tested activity and also a final activity id, so
        /// the run stops right after the target is reached.
        /// </summary>
        private static readonly string[] Outcomes = { "Success", "Failure", "Cancel", "Skip", "Retry" };

        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        protected DeviceTestBase()
        {
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, _file);
            Dali = (SimulatedDaliInterface)DaliCommunicationFactory.CreateDaliCommHandler();
            Nfc = SimulatedNfcReader.Load(false);
            var manager = new CommunicationManager();
            manager.InitProtocol(CommType.Dali, Dali);
            manager.InitProtocol(CommType.Nfc, Nfc);
            // DALI is the current protocol at the start, matching CommunicationType in the
            // storage.
            manager.SwitchToProtocol(CommType.Dali);
            Storage = new WorkflowStorage
            {
                CommunicationManager = manager,
                DevLayer = new DeviceLayer(manager),
                FeaturesHandlerInitializers = new FeaturesHandlerInitializers(),
                WorkflowConfiguration = new WorkflowConfiguration(),
                CommunicationType = CommType.Dali
            };
        }

        protected SimulatedDaliInterface Dali { get; }

        protected SimulatedNfcReader Nfc { get; }

        /// <summary>
        /// The first driver on the bus; the List indexer throws if a test has cleared the list.
        /// </summary>
        protected SimulatedDriver Driver => Dali.Bus.Drivers[0];

        protected WorkflowStorage Storage { get; }

        /// <summary>
        /// Run appends the executor's LoggableEvent messages here, across all runs within one test.
        /// </summary>
        protected List<string> Log { get; } = new List<string>();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, null);
            File.Delete(_file);
        }

        protected string Identify(bool ignoreWarnings = false)
        {
            return Run(new IdentifyDeviceActivity(Storage, false, ignoreWarnings, ApplicationProfile.Cli_No_Gui));
        }

        /// <summary>
        /// Runs the activity; whileRunning gets the executor once the activity has set step.
        /// </summary>
        protected string Run(ActivitiesInterface.Activity activity, Step? step = null, Action<Executor> whileRunning = null)
        {
            // The same list goes to every outcome activity; the run must end with exactly one name
            // in it, or Single throws below.
            var reached = new List<string>();
            var stateMachine = new StateMachine { StartActivityId = "Start", FinalActivitiesIds = Outcomes.ToList() };
            stateMachine.AddTransition("Start", new Transition(activity)
            {
                OnSuccess = "Success",
                OnFailure = "Failure",
                OnCancel = "Cancel",
                OnSkip = "Skip",
                OnRetry = "Retry"
            });
            foreach (var outcome in Outcomes)
            {
                stateMachine.AddTransition(outcome, new Transition(new Tests.Activities.ActivityTestBase.Outcome(Storage, outcome, reached)));
            }

            var executor = new WorkflowExecutor(stateMachine);
            executor.LoggableEvent += (sender, e) => Log.Add(e.Message);
            // The executor runs on its own task so this thread can watch the step and act while
            // the activity waits.
            var run = Task.Run(() => executor.Execute());
            if (whileRunning != null)
            {
                // Waits up to 5 seconds for the activity to set step; a step that already equals
                // it from an earlier run would end the wait at once.
                Assert.True(SpinWait.SpinUntil(() => Storage.CurrentStep == step, 5000));
                whileRunning(executor);
            }

            // Allows up to 10 seconds for the run to end, so a run left waiting on the user fails
            // the test here.
            Assert.True(run.Wait(10000));
            return reached.Single();
        }
    }
}
