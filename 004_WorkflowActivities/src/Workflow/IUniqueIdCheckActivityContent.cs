using System;
using System.Collections.Generic;
using ActivitiesInterface;
using NetworkLayout;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// This enumeration holds the available steps for the UniqueIdCheckActivity.
    /// 
    /// UniqueIdCheck           - Holds simple checks for the Unique device ids. The check is enabled in preferences, and reception of unique device Ids is activated during
    ///                           node initialization.
    /// UniqueIdCheckFailure    - Used if error-handling is implemented. Currently throws and error to application, if check failed.
    /// </summary>
    public enum UniqueIdCheckActivityStep
    {
        UniqueIdCheck,
        UniqueIdCheckFailure
    }

    /// <summary>
    /// With CheckUniqueId set, this checks the IDs of the devices from NodeInfo against
    /// UniqueDeviceIds.
    /// </summary>
    public interface IUniqueIdCheckActivityContent : IActivityContent
    {
        /// <summary>
        /// Used to hold the preference set in preference loader, to decide if the unique device id check is applied or not.
        /// </summary>
        bool CheckUniqueId { get; set; }

        /// <summary>
        /// Used to fetch the device list with the necessary data to do the unique device id checks.
        /// </summary>
        INodeInfo NodeInfo { get; set; }

        /// <summary>
        /// Used to hold simple storage for the unique device ids for the devices.
        /// </summary>
        List<string> UniqueDeviceIds { get; set; }

        /// <summary>
        /// Set information to the gui, e.g. error message if unique device id check fails and the application throws and error.
        /// </summary>
        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
