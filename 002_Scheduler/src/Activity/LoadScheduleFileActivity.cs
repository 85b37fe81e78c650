/*
 * Loads the schedule files named on the content, keyed by file type, and stores the dictionary in
 * the content's Schedules. RunActivity skips unnamed files and stops at the first file that fails
 * to load: it stores what was loaded so far, logs the error, sets the failed exit code and the
 * LoadSchedule step with a message, then finishes unsuccessfully. Otherwise it ends with success.
 * ResetActivity puts the content back on the LoadSchedule step.
 */
using ActivitiesInterface;
using FileHandler;
using System;
using System.Collections.Generic;

namespace Scheduler.Activity
{
    /// <summary>
    /// Loads the schedule files named on the content into Schedules: the primary file as
    /// Configuration, the single-shot file as Load. Schedules is always assigned, empty when no
    /// file is named. Command names are filled in when the schedule runs.
    /// </summary>
    public class LoadScheduleFileActivity : ActivitiesInterface.Activity
    {
        private readonly ILoadScheduleFileActivityContent _activityContent;

        public LoadScheduleFileActivity(ILoadScheduleFileActivityContent activityContent, bool waitForUserInput) :
            base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => SchedulerResources.LoadScheduleFileActivityField;

        protected override void ResetActivity()
        {
            // The step is passed by name, so it has to match the Step member LoadSchedule that the
            // storage parses the name into.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CheckScheduleFileActivityStep),
                CheckScheduleFileActivityStep.LoadSchedule));
        }

        protected override void RunActivity()
        {
            var schedules = new Dictionary<ScheduleFileTypes, Schedule>();
            var fileHandler = new ScheduleFileHandler(new NonStaticFileAccessor());
            var files = new Dictionary<ScheduleFileTypes, string>
            {
                { ScheduleFileTypes.Configuration, _activityContent.SchedulerFileLocation },
                { ScheduleFileTypes.Load, _activityContent.SingleShotSchedulerFileLocation }
            };

            foreach (var file in files)
            {
                // A null or empty location is skipped, not treated as an error; with both
                // locations unset, Schedules becomes an empty dictionary and the run still
                // succeeds.
                if (string.IsNullOrEmpty(file.Value))
                {
                    continue;
                }

                try
                {
                    schedules.Add(file.Key, fileHandler.Load(file.Value, false, new Dictionary<int, string>()));
                }
                catch (Exception e)
                {
                    // Schedules holds the files loaded before the failing one, so a reader of the
                    // content can see a partial dictionary after a failure.
                    _activityContent.Schedules = schedules;
                    InvokeLoggableEvent(e.Message, LoggableEventArgs.Levels.Error);
                    _activityContent.LastExitCode = ExitCode.ActivityFailed;
                    // Item1 is the step name; Item2 is the GUI message with the failing path put
                    // into the resource text.
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                        Enum.GetName(typeof(CheckScheduleFileActivityStep), CheckScheduleFileActivityStep.LoadSchedule),
                        string.Format(Languages.Languages.PrefixWithErrorNumber(
                            Languages.Resources.ComponentStrings.Scheduler_Activity_LoadScheduleFileActivity_ScheduleFileCouldNotBeLoaded), file.Value));
                    FinishAsUnsuccessful();
                    return;
                }
            }

            _activityContent.Schedules = schedules;
            InvokeDone(new SuccessPurpose());
        }
    }
}
