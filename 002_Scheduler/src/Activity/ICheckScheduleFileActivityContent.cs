/*
 * Names the three steps of loading and checking schedules and declares the content those
 * activities share; a step goes to SetCurrentStep or StepAndGuiMessage as its enum member name.
 */
using ActivitiesInterface;
using System;
using System.Collections.Generic;

namespace Scheduler.Activity
{
    public enum CheckScheduleFileActivityStep
    {
        LoadSchedule,
        CheckPrimarySchedule,
        CheckSecondarySchedule
    }

    /// <summary>
    /// Content for loading and checking the schedules.
    /// </summary>
    public interface ICheckScheduleFileActivityContent : IActivityContent
    {
        Dictionary<ScheduleFileTypes, Schedule> Schedules { get; set; }
        Tuple<string, string>                   StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
