/*
 * Runs the loaded schedules one after another, each through its own ScheduleExecutor, and ends the
 * activity with success or failure. ResetActivity builds one executor per schedule, keyed by
 * schedule type; RunActivity and the event handlers rely on that dictionary. RunActivity starts
 * the executors in enumeration order and blocks on a WaitPulse after each start. The state handler
 * releases it once every executor is stopped, and the error handler releases it after flagging a
 * failure. The volatile failure flag is the state that the handlers and the run loop share. When
 * output is enabled, results of Query commands are written to the log.
 */
using Traceability;
using ActivitiesInterface;
using CommLayerInterface;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using Utility;

namespace Scheduler.Activity
{
    public class ExecuteScheduleActivity : ActivitiesInterface.Activity
    {
        private const string COMMAND_TYPE_NAME = "Query";
        private readonly IExecuteScheduleActivityContent _activityContent;
        /// <summary>
        /// The executor most recently started; only its Query command ids are used to filter item
        /// output.
        /// </summary>
        private ScheduleExecutor _runningExecutor;
        /// <summary>
        /// The run loop waits on it after each start; the state handler and the error handler pulse
        /// it.
        /// </summary>
        private readonly WaitPulse _waitPulse = new WaitPulse();
        /// <summary>
        /// Filled in ResetActivity with one executor per schedule type, and replaced on every
        /// reset.
        /// </summary>
        private Dictionary<ScheduleFileTypes, ScheduleExecutor> _schedulersExecutor;
        /// <summary>
        /// Set by the error handler and read by the run loop after it wakes, so it is volatile to
        /// keep that write visible.
        /// </summary>
        private volatile bool _scheduleFailed;

        public ExecuteScheduleActivity(IExecuteScheduleActivityContent activityContent, bool waitForUserInput) :
            base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Scheduler.SchedulerResources.ExecuteScheduleActivityField;

        /// <summary>
        /// A null dictionary also counts as all stopped.
        /// </summary>
        private bool AllStopped => _schedulersExecutor == null ||
                                   _schedulersExecutor.All(x => x.Value.State == ScheduleExecutorState.Stopped);

        /// <summary>
        /// Stops every executor, not only the running one.
        /// </summary>
        protected override void HandleTermination()
        {
            foreach (var item in _schedulersExecutor.Values)
            {
                item.Stop();
            }
        }

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(SchedulerActivityStep),
                SchedulerActivityStep.RunSchedule));

            // The flag is cleared here, so each run starts without the failure of the previous
            // one.
            _scheduleFailed = false;
            _schedulersExecutor = new Dictionary<ScheduleFileTypes, ScheduleExecutor>();
            foreach (var item in _activityContent.Schedules)
            {
                // Each executor gets the shared communication manager and device layer, but a
                // NullTraceabilityController.
                var executor = new ScheduleExecutor(
                _activityContent.CommunicationManager, _activityContent.DevLayer, new NullTraceabilityController())
                {
                    Schedule = item.Value
                };
                _schedulersExecutor.Add(item.Key, executor);
            }
        }

        protected override void RunActivity()
        {
            if (_activityContent.Schedules != null)
            {
                foreach (var typeSchedule in _schedulersExecutor)
                {
                    // This is stored before starting, so item events of this executor are filtered
                    // against its own commands.
                    _runningExecutor = typeSchedule.Value;
                    // A failed start has already ended the activity unsuccessfully, so there is
                    // nothing to wait for and no success to signal.
                    if (!StartScheduler(typeSchedule.Value))
                    {
                        return;
                    }

                    // Blocks until a state change finds every executor stopped, or an error of
                    // the schedule (also one that Start raised) ends the activity unsuccessfully.
                    _waitPulse.Wait();
                    if (_scheduleFailed)
                    {
                        HandleDone(false);
                        return;
                    }
                }
            }
            // With executors, the last one's stop has already signalled done from the state
            // handler; only a run without schedules signals it here.
            if (_schedulersExecutor.Count == 0)
            {
                HandleDone(true);
            }
        }

        private bool StartScheduler(ScheduleExecutor schedule)
        {
            // The handlers are attached just before Start, so events raised during Start reach
            // them; HandleDone detaches them again.
            schedule.ScheduleStateChanged += Scheduler_ScheduleStateChanged;
            schedule.ScheduleItemExecuted += Scheduler_ScheduleItemExecuted;
            schedule.ScheduleErrorMessage += Scheduler_ScheduleErrorMessage;
            try
            {
                // The executor starts from the root of the network layout that belongs to the
                // current communication type.
                var deviceUnderTestNetworkLayoutRoot = _activityContent.CommunicationManager.GetNetworkLayout(
                    _activityContent.CommunicationManager.CurrentCommType).Root;
                schedule.Start(deviceUnderTestNetworkLayoutRoot);
                _activityContent.SetCurrentStep(
                Enum.GetName(
                    typeof(SchedulerActivityStep), SchedulerActivityStep.RunSchedule));
                return true;
            }
            catch (Exception e)
            {
                InvokeLoggableEvent(
                    string.Format(Scheduler.SchedulerResources.ExceptionWhenRunningScheduler,
                        e.Message), LoggableEventArgs.Levels.Info);
                _activityContent.LastExitCode = ExitCode.ActivityFailed;
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(
                        typeof(SchedulerActivityStep), SchedulerActivityStep.RunSchedule),
                    Languages.Languages.PrefixWithErrorNumber(
                        Languages.Resources.ComponentStrings.Scheduler_Activity_ExecuteScheduleActivity_InvalidSchedulerFile));
                // An exception from the layout lookup or from Start ends the activity here, with
                // the invalid schedule file message.
                HandleDone(false);
                return false;
            }
        }

        private string GetResultDescription(Result result)
        {
            switch (result)
            {
                case Result.DEVICE_OVERLOADED:
                    return Scheduler.SchedulerResources.CommandResultDeviceOverloaded;
                case Result.ERROR:
                    return Scheduler.SchedulerResources.CommandResultError;
                case Result.FAIL_CAUGHT_EXCEPTION:
                    return Scheduler.SchedulerResources.CommandResultFailedCaughtException;
                case Result.FAIL_INVALID_ARG:
                    return Scheduler.SchedulerResources.CommandResultFailedInvalidArgument;
                case Result.FAIL_UNCAUGHT_EXCEPTION:
                    return Scheduler.SchedulerResources.CommandResultFailedUncaughtException;
                case Result.NO_SUCH_DEVICE:
                    return Scheduler.SchedulerResources.CommandResultNoSuchDevice;
                case Result.NOT_APPLICABLE:
                    return Scheduler.SchedulerResources.CommandResultNotApplicable;
                case Result.OK:
                    return Scheduler.SchedulerResources.CommandResultOk;
                default:
                    // Results with no resource text are shown by their enum name.
                    return result.ToString();
            }
        }

        private void Scheduler_ScheduleStateChanged(object sender, EventArgs eventArgs)
        {
            // Changes that leave any executor running are ignored.
            if (!AllStopped)
            {
                return;
            }

            // The run loop is released before done is decided, so it can go on to the next
            // executor or return.
            _waitPulse.Pulse();
            var current = _schedulersExecutor.Last();
            // Success is signalled only for the last enumerated executor and only if no error was
            // flagged; stops of earlier executors just release the wait.
            if (sender == current.Value && !_scheduleFailed)
            {
                HandleDone(true);
            }
        }

        private void Scheduler_ScheduleErrorMessage(object sender, ScheduleStoppedEventArgs e)
        {
            // The message of the error is logged at Error level and is also used as the GUI
            // message of the step.
            InvokeLoggableEvent(e.Message, LoggableEventArgs.Levels.Error);
            _activityContent.LastExitCode = ExitCode.ActivityFailed;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(SchedulerActivityStep), SchedulerActivityStep.ErrorWhileExecutingSchedule),
                e.Message);
            // The flag is set before the pulse, so the woken run loop sees it and finishes as
            // unsuccessful.
            _scheduleFailed = true;
            _waitPulse.Pulse();
        }

        private bool IsCurrentTypeCommand(int cmdId)
        {
            return IsCommandOfRunningType(cmdId);
        }

        private bool IsCommandOfRunningType(int cmdId)
        {
            // Only commands of the Query type in the running executor's schedule produce output.
            var commandIds = _runningExecutor.GetCommandIds("Query");
            return commandIds.Contains(cmdId);
        }

        private void Scheduler_ScheduleItemExecuted(object sender, ScheduleItemExecutedEventArgs e)
        {
            // Output is skipped when it is disabled or when the command is not a Query of the
            // running executor.
            if (!_activityContent.ScheduleOutputEnabled || !IsCurrentTypeCommand(e.CmdId))
            {
                return;
            }

            string description;
            if (e.Result == Result.OK)
            {
                // A successful result with null data is shown with an empty data string; otherwise
                // the bytes are written as hex.
                var dataString = e.Data == null ? string.Empty : Conversion.ParseByteArrayToHexString(e.Data);
                description = string.Format(Scheduler.SchedulerResources.CommandResultWithData, e.CmdName,
                    GetResultDescription(e.Result), dataString);
            }
            else
            {
                // Failed results are shown with the command name and the result text only.
                description = string.Format(Scheduler.SchedulerResources.CommandResultWithoutData, e.CmdName,
                    GetResultDescription(e.Result));
            }

            InvokeLoggableEvent(description, LoggableEventArgs.Levels.Debug, LoggableEventArgs.Type.Manual);
        }

        private void HandleDone(bool success)
        {
            // Every executor is unsubscribed, including ones that were never started, before the
            // activity is finished.
            foreach (var typeSchedule in _schedulersExecutor)
            {
                typeSchedule.Value.ScheduleStateChanged -= Scheduler_ScheduleStateChanged;
                typeSchedule.Value.ScheduleItemExecuted -= Scheduler_ScheduleItemExecuted;
                typeSchedule.Value.ScheduleErrorMessage -= Scheduler_ScheduleErrorMessage;
            }

            if (success)
            {
                InvokeDone(new SuccessPurpose());
            }
            else
            {
                FinishAsUnsuccessful();
            }
        }
    }
}
