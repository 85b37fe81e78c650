/*
 * Tests the workflow executor directly, on a state machine that Build fills with test activities.
 * Activity A leads to one target per outcome, every target leads to Stop, and Stop is both the
 * shutdown activity and the only final one. TestActivity records its id and UI culture into a
 * shared list and leaves it to each test how A finishes: through a done purpose,
 * FinishAsUnsuccessful or a user wait. TestExecutor always reports Sequence, and tests that must
 * act during a run start the executor on a thread and synchronise through ManualResetEventSlim.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ActivitiesExecutor;
using ActivitiesInterface;
using Xunit;

namespace Tests.Engine
{
    public class ExecutorTests
    {
        private class Content : IActivityContent
        {
            public ExitCode LastExitCode { get; set; }
            public UserAction UserAction { get; set; }
            public bool EarlierActivityFailed { get; set; }
        }

        /// <summary>
        /// Records its id and the culture it ran with, then does what the test gives it.
        /// </summary>
        private class TestActivity : Activity
        {
            private readonly string _id;
            private readonly List<string> _visited;
            private readonly Action<TestActivity> _run;

            public TestActivity(Content content, bool waitForUserInput, string id, List<string> visited, Action<TestActivity> run)
                : base(content, waitForUserInput)
            {
                _id = id;
                _visited = visited;
                _run = run;
            }

            public override string Name => _id;

            public string Culture { get; private set; }

            public bool TerminationHandled { get; private set; }

            public ManualResetEventSlim Waiting { get; } = new ManualResetEventSlim();

            /// <summary>
            /// These members expose the base class's protected ones so the tests can use them from
            /// within the run action.
            /// </summary>
            public bool IsTerminating => Terminating;

            public void Done(IMessagePurpose purpose) => InvokeDone(purpose);

            public void Unsuccessful() => FinishAsUnsuccessful();

            public void WaitForUser()
            {
                // Set before blocking, so the test knows the activity is about to wait.
                Waiting.Set();
                WaitForUserToCompleteInteraction();
            }

            protected override void ResetActivity()
            {
            }

            protected override void RunActivity()
            {
                // Locked because one run of A can still be executing while the next activity
                // starts, as the late-done test shows.
                lock (_visited)
                {
                    _visited.Add(_id);
                }

                // Read inside the run, so it shows the culture the executor set on this thread.
                Culture = Thread.CurrentThread.CurrentUICulture.Name;
                if (_run != null)
                {
                    _run(this);
                }
                else
                {
                    InvokeDone(new SuccessPurpose());
                }
            }

            protected override void HandleTermination()
            {
                TerminationHandled = true;
            }
        }

        private class TestExecutor : Executor
        {
            public TestExecutor(StateMachine stateMachine) : base(stateMachine)
            {
            }

            protected override void SetExecutionDoneReason()
            {
                ExecutionDone = ExecutionDone.Sequence;
            }
        }

        private readonly Content _content = new Content();
        private readonly List<string> _visited = new List<string>();
        private readonly StateMachine _machine = new StateMachine { StartActivityId = "A", ShutdownActivityId = "Stop" };

        /// <summary>
        /// Adds A (running the given action) with one target per outcome, the targets and Stop,
        /// the only final activity.
        /// </summary>
        private TestActivity Build(bool waitForUserInput, Action<TestActivity> run)
        {
            var a = new TestActivity(_content, waitForUserInput, "A", _visited, run);
            _machine.AddTransition("A", new Transition(a)
            {
                OnSuccess = "S", OnFailure = "F", OnCancel = "C", OnSkip = "K", OnRetry = "R", OnBatchSuccess = "B"
            });
            foreach (var id in new[] { "S", "F", "C", "K", "R", "B" })
            {
                _machine.AddTransition(id, new Transition(new TestActivity(_content, false, id, _visited, null)) { OnSuccess = "Stop" });
            }

            // The run ends at Stop in every test here, so this transition back to A is not
            // followed.
            _machine.AddTransition("Stop", new Transition(new TestActivity(_content, false, "Stop", _visited, null)) { OnSuccess = "A" });
            _machine.FinalActivitiesIds = new List<string> { "Stop" };
            return a;
        }

        private TestExecutor Run()
        {
            var executor = new TestExecutor(_machine);
            executor.Execute();
            return executor;
        }

        [Theory]
        [InlineData("Success", "S")]
        [InlineData("Failure", "F")]
        [InlineData("Cancel", "C")]
        [InlineData("Skip", "K")]
        [InlineData("Retry", "R")]
        [InlineData("BatchSuccess", "B")]
        public void EachPurposeFollowsItsTransitionUntilTheFinalActivity(string purpose, string target)
        {
            // Finds the purpose class by name; for example, Retry gives
            // ActivitiesInterface.RetryPurpose, which A then passes to Done.
            var type = typeof(IMessagePurpose).Assembly.GetType("ActivitiesInterface." + purpose + "Purpose");
            var a = Build(false, act => act.Done((IMessagePurpose)Activator.CreateInstance(type)));
            // The executor applies this culture to the thread the activity runs on, as a.Culture
            // shows.
            _machine.CurrentCultureInfo = CultureInfo.GetCultureInfo("de-DE");

            var executor = Run();

            Assert.Equal(new[] { "A", target, "Stop" }, _visited);
            Assert.Equal("de-DE", a.Culture);
            Assert.Equal(ExecutionDone.Sequence, executor.ExecutionDone);
            // Only a failure marks the content as having an earlier failed activity.
            Assert.Equal(purpose == "Failure", _content.EarlierActivityFailed);
        }

        [Fact]
        public void UnknownOrUnsetTargetEndsTheRunAndUnknownIdsAreIgnored()
        {
            Build(false, act => act.Done(new SuccessPurpose()));
            // Changing or removing the unknown id "nothing" has no effect; removing S leaves A's
            // success pointing at an activity that no longer exists, so the run ends after A.
            _machine.ModifyTransition("nothing", TransitionType.OnSuccess, "S");
            _machine.RemoveActivity("nothing");
            _machine.RemoveActivity("S");

            var executor = Run();
            Assert.Equal(new[] { "A" }, _visited);
            Assert.Equal(ExecutionDone.Sequence, executor.ExecutionDone);

            _visited.Clear();
            // A null target ends the run the same way.
            _machine.ModifyTransition("A", TransitionType.OnSuccess, null);
            Run();
            Assert.Equal(new[] { "A" }, _visited);
        }

        [Fact]
        public void OnlyTheFirstDoneOfARunMovesTheMachineOn()
        {
            int runs = 0;
            var secondRunStarted = new ManualResetEventSlim();
            var lateDoneGiven = new ManualResetEventSlim();
            Build(false, act =>
            {
                if (++runs == 1)
                {
                    // A second done of the first run, given while the next run is already going.
                    act.Done(new RetryPurpose());
                    // This second done of the same run comes right after the first and is ignored,
                    // so Retry decides and A runs again.
                    act.Done(new CancelPurpose());
                    // The first run's RunActivity is still blocked here while the second run
                    // starts, which shows the executor moves on at the first done, not when
                    // RunActivity returns.
                    secondRunStarted.Wait(10000);
                    // Given after the second run has started, this late failure of the first run
                    // must not move the machine either.
                    act.Done(new FailurePurpose());
                    lateDoneGiven.Set();
                }
                else
                {
                    secondRunStarted.Set();
                    lateDoneGiven.Wait(10000);
                    act.Done(new SuccessPurpose());
                }
            });
            _machine.ModifyTransition("A", TransitionType.OnRetry, "A");

            Run();

            // A runs twice because of the retry, then the second run's success leads to S and
            // Stop.
            Assert.Equal(new[] { "A", "A", "S", "Stop" }, _visited);
        }

        [Theory]
        [InlineData(true, UserAction.Skip, "K")]
        [InlineData(true, UserAction.Retry, "R")]
        [InlineData(true, UserAction.Cancel, "C")]
        [InlineData(true, UserAction.Yes, "F")]
        [InlineData(false, UserAction.Retry, "F")]
        public void FinishAsUnsuccessfulWaitsForTheUserActionCompletedFromOutside(bool wait, UserAction action, string target)
        {
            // Preset so the test can see the executor set it back to None while A waits.
            _content.UserAction = UserAction.Retry;
            var a = Build(wait, act =>
            {
                act.Waiting.Set();
                act.Unsuccessful();
            });

            var executor = new TestExecutor(_machine);
            var run = new Thread(executor.Execute);
            run.Start();
            Assert.True(a.Waiting.Wait(10000));
            if (wait)
            {
                // Gives the executor time to act; the run must still be alive, blocked in
                // FinishAsUnsuccessful.
                Thread.Sleep(100);
                Assert.True(run.IsAlive);
                Assert.Equal(UserAction.None, _content.UserAction);
            }

            // The action set before CompleteUserInteraction picks the target: Skip goes to K,
            // Retry to R, Cancel to C and Yes to F. Without a wait, A goes to F at once, and Retry
            // plays no part.
            _content.UserAction = action;
            executor.CompleteUserInteraction();
            Assert.True(run.Join(10000), "the run did not end");

            Assert.Equal(new[] { "A", target, "Stop" }, _visited);
        }

        [Fact]
        public void TerminationReleasesTheWaitAndRunsTheShutdownActivity()
        {
            bool terminatingSeen = false;
            var a = Build(true, act =>
            {
                act.WaitForUser();
                terminatingSeen = act.IsTerminating;
                act.Done(new SuccessPurpose());
            });
            // Stop is not final here; the run reaches it only as the shutdown activity after
            // Terminate.
            _machine.FinalActivitiesIds = new List<string>();
            var executor = new TestExecutor(_machine);
            var run = new Thread(executor.Execute);
            run.Start();

            Assert.True(a.Waiting.Wait(10000));
            // Terminate releases A's user wait; A then sees Terminating, HandleTermination is
            // called, and its success done no longer leads to S.
            executor.Terminate();
            Assert.True(run.Join(10000), "the run did not end");

            Assert.True(terminatingSeen);
            Assert.True(a.TerminationHandled);
            Assert.Equal(new[] { "A", "Stop" }, _visited);
            Assert.Equal(ExecutionDone.Sequence, executor.ExecutionDone);
        }

        [Fact]
        public void AnExceptionIsLoggedAsErrorAndEndsTheActivityWithFailure()
        {
            // A thrown exception ends A as a failure, so the run goes to F, and its message is the
            // only log entry, at Error level.
            Build(false, act => throw new InvalidOperationException("broken"));
            var executor = new TestExecutor(_machine);
            var logged = new List<LoggableEventArgs>();
            executor.LoggableEvent += (s, e) => logged.Add(e);

            executor.Execute();

            Assert.Equal(new[] { "A", "F", "Stop" }, _visited);
            var error = Assert.Single(logged);
            Assert.Equal("broken", error.Message);
            Assert.Equal(LoggableEventArgs.Levels.Error, error.Level);
        }
    }
}
