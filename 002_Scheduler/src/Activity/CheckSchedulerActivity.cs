/*
 * Checks each loaded schedule for a loop that has no bound and ends the activity on that result. A
 * schedule counts as looping when it holds a BeginForItem whose MaxCount is zero. The first such
 * schedule sets the failed exit code and a step and message pair, writes a log entry and finishes
 * the activity as unsuccessful. A null or empty schedule collection, or one with no such item,
 * ends with a success purpose.
 */
using ActivitiesInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scheduler.Activity
{
    public class CheckSchedulerActivity : ActivitiesInterface.Activity
    {
        private readonly ICheckScheduleFileActivityContent _activityContent;

        public CheckSchedulerActivity(ICheckScheduleFileActivityContent activityContent, bool waitForUserInput) :
            base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => SchedulerResources.CheckSchedulerActivityField;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CheckScheduleFileActivityStep),
                CheckScheduleFileActivityStep.LoadSchedule));
        }

        protected override void RunActivity()
        {
            // The step is set again at the start of each run, as in ResetActivity, so a failure
            // from an earlier run does not stay shown.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CheckScheduleFileActivityStep), CheckScheduleFileActivityStep.LoadSchedule));
            var schedulers = _activityContent.Schedules;
            // A null or empty schedule collection is treated as free of loops and falls through to
            // success.
            if (schedulers != null && schedulers.Any())
            {
                foreach (var typeSchedule in schedulers)
                {
                    if (HasInfinityLoop(typeSchedule.Value))
                    {
                        // Any schedule type other than Load is reported under the primary
                        // step.
                        HandleFailure(typeSchedule);
                        // HandleFailure runs first so the exit code and the step and message pair
                        // are already set when the activity finishes.
                        HandleDone(false);
                        return;
                    }
                }
            }
            HandleDone(true);
        }

        private void HandleFailure(KeyValuePair<ScheduleFileTypes, Schedule> typeSchedule)
        {
            // A Load schedule is reported under CheckSecondarySchedule.
            var step = typeSchedule.Key == ScheduleFileTypes.Load
                ? CheckScheduleFileActivityStep.CheckSecondarySchedule
                : CheckScheduleFileActivityStep.CheckPrimarySchedule;

            // The failure text goes both to the content, as the step and GUI message, and to the
            // log at Info level.
            _activityContent.LastExitCode = ExitCode.ActivityFailed;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(CheckScheduleFileActivityStep), step),
                Languages.Languages.PrefixWithErrorNumber(
                    Languages.Resources.ComponentStrings.Scheduler_Activity_CheckSchedulerFileActivity_InfiniteLoop));
            InvokeLoggableEvent(Languages.Languages.PrefixWithErrorNumber(
                    Languages.Resources.ComponentStrings.Scheduler_Activity_CheckSchedulerFileActivity_InfiniteLoop), LoggableEventArgs.Levels.Info);
        }

        private void HandleDone(bool success)
        {
            if (success)
            {
                InvokeDone(new SuccessPurpose());
            }
            else
            {
                FinishAsUnsuccessful();
            }
        }

        private bool HasInfinityLoop(Schedule schedule)
        {
            // Only BeginForItem entries are looked at: a MaxCount of 0 counts as a loop with no
            // bound, while 3, for example, passes.
            return schedule.ScheduleItems.Any(x => x is BeginForItem && ((BeginForItem)x).MaxCount == 0);
        }
    }
}
