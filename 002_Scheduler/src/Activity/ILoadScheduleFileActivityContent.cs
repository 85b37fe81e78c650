using ActivitiesInterface;
using System;
using System.Collections.Generic;

namespace Scheduler.Activity
{
    /// <summary>
    /// Content for loading the schedule files.
    /// </summary>
    public interface ILoadScheduleFileActivityContent : IActivityContent
    {
        /// <summary>
        /// The primary schedule file; loaded as ScheduleFileTypes.Configuration.
        /// </summary>
        string                                  SchedulerFileLocation           { get; }
        /// <summary>
        /// The single-shot schedule file; loaded as ScheduleFileTypes.Load.
        /// </summary>
        string                                  SingleShotSchedulerFileLocation { get; }
        Dictionary<ScheduleFileTypes, Schedule> Schedules                       { get; set; }
        Tuple<string, string>                   StepAndGuiMessage               { get; set; }

        void SetCurrentStep(string step);
    }
}
