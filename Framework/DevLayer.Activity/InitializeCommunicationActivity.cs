using System;
using ActivitiesInterface;
using CommLayerInterface;
using Languages;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Opens the communication with the device over DALI: makes DALI the current protocol and
    /// checks that a device answers. Fails when the protocol was not set up or no device answers.
    /// </summary>
    public class InitializeCommunicationActivity : ActivitiesInterface.Activity
    {
        private readonly IInitializeFinalizeCommunicationActivityContent _activityContent;

        public InitializeCommunicationActivity(IInitializeFinalizeCommunicationActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.InitializeCommunicationActivity_Name;

        /// <summary>
        /// The protocol the communication is opened over.
        /// </summary>
        protected virtual CommType CommunicationType => CommType.Dali;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(InitializeFinalizeCommunicationActivityStep), InitializeFinalizeCommunicationActivityStep.InitializeCommunication));
        }

        protected override void RunActivity()
        {
            var communicationManager = _activityContent.CommunicationManager;
            try
            {
                // Throws when the protocol was not registered while the system was prepared.
                communicationManager.SwitchToProtocol(CommunicationType);
            }
            catch (ArgumentException)
            {
                Fail(InitializeFinalizeCommunicationActivityStep.CommunicationError,
                    string.Format(DeviceActivitiesStrings.CommunicationNotAvailable, CommunicationType));
                return;
            }

            _activityContent.DeviceConnected = DeviceAccess.IsDevicePresent(communicationManager,
                DeviceAccess.GetNode(communicationManager, CommunicationType));
            if (_activityContent.DeviceConnected == false)
            {
                Fail(InitializeFinalizeCommunicationActivityStep.NoDeviceFound, DeviceActivitiesStrings.NoDeviceDetected);
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        private void Fail(InitializeFinalizeCommunicationActivityStep step, string message)
        {
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            _activityContent.LastExitCode = ExitCode.NoDeviceDetected;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(InitializeFinalizeCommunicationActivityStep), step), message.PrefixWithErrorNumber());
            FinishAsUnsuccessful();
        }
    }
}
