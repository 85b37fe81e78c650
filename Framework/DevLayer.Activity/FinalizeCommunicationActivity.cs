using System;
using ActivitiesInterface;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Closes the communication with the device: the run no longer counts it as connected. The
    /// protocols stay registered for the next device; the stop activity closes them.
    /// </summary>
    public class FinalizeCommunicationActivity : ActivitiesInterface.Activity
    {
        private readonly IInitializeFinalizeCommunicationActivityContent _activityContent;

        public FinalizeCommunicationActivity(IInitializeFinalizeCommunicationActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.FinalizeCommunicationActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(InitializeFinalizeCommunicationActivityStep), InitializeFinalizeCommunicationActivityStep.FinalizeCommunication));
        }

        protected override void RunActivity()
        {
            _activityContent.DeviceConnected = false;
            InvokeDone(new SuccessPurpose());
        }
    }
}
