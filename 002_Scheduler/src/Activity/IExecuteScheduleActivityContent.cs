using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using System;
using System.Collections.Generic;

namespace Scheduler.Activity
{
    /// <summary>
    /// Content for running the loaded schedules on the connected bus.
    /// </summary>
    public interface IExecuteScheduleActivityContent : IActivityContent
    {
        Dictionary<ScheduleFileTypes, Schedule> Schedules             { get; set; }
        ICommunicationManager                   CommunicationManager  { get; set; }
        IDeviceLayer                            DevLayer              { get; set; }
        Tuple<string, string>                   StepAndGuiMessage     { get; set; }
        /// <summary>
        /// When set, the result of every query command is logged.
        /// </summary>
        bool                                    ScheduleOutputEnabled { get; set; }

        void SetCurrentStep(string step);
    }
}
