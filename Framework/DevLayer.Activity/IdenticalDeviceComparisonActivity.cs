using System;
using System.Collections.Generic;
using ActivitiesInterface;
using Languages;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Compares the identified device with the devices configured before, by unique id: the same
    /// device again ends unsuccessfully, so the user can connect the next one. Otherwise its id
    /// is kept as configured: beside the earlier ones when several devices are configured at the
    /// station, in place of the earlier one otherwise.
    /// </summary>
    public class IdenticalDeviceComparisonActivity : ActivitiesInterface.Activity
    {
        private readonly IIdenticalDeviceComparisonActivityContent _activityContent;

        public IdenticalDeviceComparisonActivity(IIdenticalDeviceComparisonActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.IdenticalDeviceComparisonActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(IdenticalDeviceComparisonActivityStep), IdenticalDeviceComparisonActivityStep.IdenticalDeviceComparison));
        }

        protected override void RunActivity()
        {
            if (_activityContent.ReadDevice == null)
            {
                Fail(IdenticalDeviceComparisonActivityStep.NoDeviceFound, ExitCode.NoDeviceDetected, DeviceActivitiesStrings.NoDeviceDetected);
                return;
            }

            // The properties step reads the node info only when a later step needs it.
            var info = _activityContent.NodeInfo ?? DeviceAccess.ReadNodeInfo(_activityContent.CommunicationManager, _activityContent.ReadDevice.Node);
            var deviceId = info?.GetDisplayableDeviceIdentifier();
            if (deviceId == null)
            {
                Fail(IdenticalDeviceComparisonActivityStep.NoDeviceFound, ExitCode.NoDeviceDetected, DeviceActivitiesStrings.NoDeviceDetected);
                return;
            }

            _activityContent.NodeInfo = info;
            var configured = _activityContent.UniqueDeviceIds ?? new List<string>();
            if (configured.Contains(deviceId))
            {
                Fail(IdenticalDeviceComparisonActivityStep.IdenticalDeviceFound, ExitCode.IdenticalDevice,
                    string.Format(DeviceActivitiesStrings.DeviceAlreadyConfigured, deviceId));
                return;
            }

            if (_activityContent.MultipleDeviceConfiguring == false)
            {
                configured.Clear();
            }

            configured.Add(deviceId);
            _activityContent.UniqueDeviceIds = configured;
            InvokeDone(new SuccessPurpose());
        }

        private void Fail(IdenticalDeviceComparisonActivityStep step, ExitCode exitCode, string message)
        {
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            _activityContent.LastExitCode = exitCode;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(IdenticalDeviceComparisonActivityStep), step), message.PrefixWithErrorNumber());
            FinishAsUnsuccessful();
        }
    }
}
