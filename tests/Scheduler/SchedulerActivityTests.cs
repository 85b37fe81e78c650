/*
 * Runs the LoadSchedule, CheckSchedule and ExecuteSchedule activities through a StateMachine and a
 * WorkflowExecutor, chaining LOAD to CHECK to EXECUTE on success. One Content object carries the
 * file paths, loaded schedules, exit code and step messages from activity to activity, and it
 * serves as the observable result. The executor's log messages are collected in _log. The tests
 * cover a full run of both schedules, an endless loop caught by the check, a failing verify, a
 * missing file, and an executor that cannot start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FileHandler;
using Scheduler;
using Scheduler.Activity;
using StateMachineHandler;
using Xunit;
using static Tests.Scheduler.SimulatedBus;

namespace Tests.Scheduler
{
    /// <summary>
    /// LoadSchedule, CheckSchedule and ExecuteSchedule run through a StateMachine and an Executor.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class SchedulerActivityTests : IDisposable
    {
        private const string LOAD = "LoadSchedule";
        private const string CHECK = "CheckSchedule";
        private const string EXECUTE = "ExecuteSchedule";

        /// <summary>
        /// A single object implements all three content interfaces so that each activity reads what
        /// the previous one wrote. Steps keeps every SetCurrentStep call in order.
        /// </summary>
        private class Content : ILoadScheduleFileActivityContent, ICheckScheduleFileActivityContent, IExecuteScheduleActivityContent
        {
            public ExitCode LastExitCode { get; set; }
            public UserAction UserAction { get; set; }
            public bool EarlierActivityFailed { get; set; }
            public string SchedulerFileLocation { get; set; }
            public string SingleShotSchedulerFileLocation { get; set; }
            public Dictionary<ScheduleFileTypes, Schedule> Schedules { get; set; }
            public ICommunicationManager CommunicationManager { get; set; }
            public IDeviceLayer DevLayer { get; set; }
            public Tuple<string, string> StepAndGuiMessage { get; set; }
            public bool ScheduleOutputEnabled { get; set; }
            public List<string> Steps { get; } = new List<string>();
            public void SetCurrentStep(string step) => Steps.Add(step);
        }

        private readonly SimulatedBus _bus = new SimulatedBus();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly List<string> _log = new List<string>();
        private readonly Content _content;

        public SchedulerActivityTests()
        {
            Directory.CreateDirectory(_folder);
            _content = new Content { CommunicationManager = _bus.Manager, DevLayer = _bus.DevLayer, ScheduleOutputEnabled = true };
        }

        public void Dispose()
        {
            _bus.Dispose();
            Directory.Delete(_folder, true);
        }

        private string Save(string name, params ScheduleItem[] items)
        {
            var path = Path.Combine(_folder, name);
            // The file is written as XML into the test's folder, and its path is returned for
            // Content.
            new ScheduleFileHandler(new NonStaticFileAccessor()).SaveToFile(path, NewSchedule(items), ScheduleFileHandler.FileExtension.Xml);
            return path;
        }

        private void Run(string start)
        {
            var stateMachine = new StateMachine { StartActivityId = start };
            stateMachine.AddTransition(LOAD, new Transition(new LoadScheduleFileActivity(_content, false)) { OnSuccess = CHECK });
            stateMachine.AddTransition(CHECK, new Transition(new CheckSchedulerActivity(_content, false)) { OnSuccess = EXECUTE });
            // EXECUTE has no OnSuccess target, so the workflow ends after it.
            stateMachine.AddTransition(EXECUTE, new Transition(new ExecuteScheduleActivity(_content, false)));
            var executor = new WorkflowExecutor(stateMachine);
            executor.LoggableEvent += (s, e) => _log.Add(e.Message);

            // The workflow runs on a task with a 20-second limit so that a hang fails the test
            // instead of blocking it.
            Assert.True(Task.Run(() => executor.Execute()).Wait(20000));
        }

        [Fact]
        public void BothSchedulesAreLoadedCheckedAndRunOnTheBus()
        {
            _content.SchedulerFileLocation = Save("primary.xml", Cmd(257, "100"), Cmd(42), Cmd(161));
            _content.SingleShotSchedulerFileLocation = Save("single.xml", Cmd(257, "50"), Cmd(45));

            Run(LOAD);

            Assert.Equal(ExitCode.Success, _content.LastExitCode);
            Assert.False(_content.EarlierActivityFailed);
            // The primary file is stored under Configuration and the single-shot file under Load,
            // in that order.
            Assert.Equal(new[] { ScheduleFileTypes.Configuration, ScheduleFileTypes.Load }, _content.Schedules.Keys.ToArray());
            Assert.Equal(100, _bus.Driver.MaxLevel);
            Assert.Equal(50, _bus.Driver.PowerOnLevel);
            // The query answer 100 appears in the log as hex 64.
            Assert.Contains("QUERY MAX LEVEL: OK, data 64", _log);
            Assert.Equal("RunSchedule", _content.Steps[_content.Steps.Count - 1]);
        }

        [Theory]
        [InlineData(true, "CheckPrimarySchedule")]
        [InlineData(false, "CheckSecondarySchedule")]
        public void EndlessLoopFailsTheCheckAndNothingRuns(bool primary, string step)
        {
            // This BeginForItem has no MaxCount set, and the check reports an infinite loop. The
            // failing step names whichever schedule held the loop.
            var path = Save("loop.xml", new BeginForItem(), Cmd(257, "100"), Cmd(42), new EndForItem());
            _content.SchedulerFileLocation = primary ? path : null;
            _content.SingleShotSchedulerFileLocation = primary ? null : path;

            Run(LOAD);

            Assert.Equal(ExitCode.ActivityFailed, _content.LastExitCode);
            Assert.Equal(step, _content.StepAndGuiMessage.Item1);
            Assert.Contains("infinite loop", _content.StepAndGuiMessage.Item2);
            // The max level is still 254, not 100, so SET MAX LEVEL was never sent.
            Assert.Equal(254, _bus.Driver.MaxLevel);
        }

        [Fact]
        public void FailedVerifyEndsTheRunAsAFailureBeforeTheNextItem()
        {
            _content.SchedulerFileLocation = Save("verify.xml",
                Dc(DcItem.DcItemType.Verify, "Luminaire", "Gtin", 6, "1,2,3,4,5,6"), Cmd(257, "100"), Cmd(42));

            Run(LOAD);

            const string message = "Data container verify failed: the data differs.";
            Assert.Equal(ExitCode.ActivityFailed, _content.LastExitCode);
            Assert.True(_content.EarlierActivityFailed);
            // The verify failure sets both the step and the GUI message, and the same message goes
            // to the log.
            Assert.Equal(Tuple.Create("ErrorWhileExecutingSchedule", message), _content.StepAndGuiMessage);
            Assert.Contains(message, _log);
            // The commands after the failed verify never ran.
            Assert.Equal(254, _bus.Driver.MaxLevel);
        }

        [Fact]
        public void MissingFileFailsTheLoadWithAnEmptySet()
        {
            _content.SchedulerFileLocation = Path.Combine(_folder, "missing.xml");

            Run(LOAD);

            Assert.Equal(ExitCode.ActivityFailed, _content.LastExitCode);
            // A failed load leaves Schedules empty rather than null, and the message names the
            // missing file.
            Assert.Empty(_content.Schedules);
            Assert.Equal(LOAD, _content.StepAndGuiMessage.Item1);
            Assert.Contains("missing.xml", _content.StepAndGuiMessage.Item2);
        }

        [Fact]
        public void ExecutorThatCannotStartEndsTheActivityUnsuccessfully()
        {
            // A null schedule stops the executor from starting, as StartWithoutScheduleThrows
            // shows. The activity then fails at step RunSchedule.
            _content.Schedules = new Dictionary<ScheduleFileTypes, Schedule> { { ScheduleFileTypes.Configuration, null } };

            Run(EXECUTE);

            Assert.Equal(ExitCode.ActivityFailed, _content.LastExitCode);
            Assert.True(_content.EarlierActivityFailed);
            Assert.Equal("RunSchedule", _content.StepAndGuiMessage.Item1);
        }
    }
}
