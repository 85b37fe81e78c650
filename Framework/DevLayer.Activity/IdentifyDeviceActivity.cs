using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;
using HWProfile;
using Languages;
using Languages.Resources;
using NetworkLayout;

namespace DevLayer.Activity
{
    /// <summary>
    /// Finds the connected device and looks its type up in the device database: the identified
    /// device becomes the device read from and written to, and what it tells about itself its
    /// NodeInfo. No device, or one of a type the database does not hold, ends unsuccessfully.
    /// When several DALI devices answer at the broadcast address, the first one not configured
    /// yet is taken; outside multiple device configuring that is a warning, which stops the run
    /// unless warnings are ignored.
    /// </summary>
    public class IdentifyDeviceActivity : ActivitiesInterface.Activity
    {
        private readonly IIdentifyDeviceActivityContent _activityContent;
        private readonly bool _ignoreWarnings;
        private readonly ApplicationProfile _applicationProfile;

        public IdentifyDeviceActivity(IIdentifyDeviceActivityContent activityContent, bool waitForUserInput, bool ignoreWarnings, ApplicationProfile applicationProfile)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
            _ignoreWarnings = ignoreWarnings;
            _applicationProfile = applicationProfile;
        }

        public override string Name => DeviceActivitiesStrings.IdentifyDeviceActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(IdentifyDeviceActivityStep), IdentifyDeviceActivityStep.IdentifyDevice));
        }

        protected override void RunActivity()
        {
            var communicationManager = _activityContent.CommunicationManager;
            var node = DeviceAccess.GetNode(communicationManager, communicationManager.CurrentCommType);

            _activityContent.DeviceConnected = DeviceAccess.IsDevicePresent(communicationManager, node);
            if (_activityContent.DeviceConnected == false)
            {
                Fail(IdentifyDeviceActivityStep.NoDeviceFound, ExitCode.NoDeviceDetected, DeviceActivitiesStrings.NoDeviceDetected);
                return;
            }

            if (node.Type == CommType.Dali && node.Address.Type == AddressType.Broadcast)
            {
                var addresses = communicationManager.GetCurrentCommunicationLayer.DeviceAddresses().ToList();
                if (addresses.Count > 1)
                {
                    if (_activityContent.MultipleDeviceConfiguring == false && _ignoreWarnings == false)
                    {
                        Fail(IdentifyDeviceActivityStep.MultipleDevicesFound, ExitCode.MultipleDevicesDetected,
                            string.Format(DeviceActivitiesStrings.MultipleDevicesDetected, addresses.Count));
                        return;
                    }

                    node = SelectDeviceNotConfigured(addresses);
                }
            }

            // Reading a field makes the device layer identify the device at the node; it finds no
            // device when the type is not in the device database.
            DeviceAccess.ReadField(_activityContent.DevLayer, node, DeviceAccess.SECURITY, DeviceAccess.ACCESS_LEVEL);
            var device = _activityContent.DevLayer.SelectedDevice;
            _activityContent.NodeInfo = DeviceAccess.ReadNodeInfo(communicationManager, node);

            if (device == null || device.Node != node)
            {
                _activityContent.ReadDevice = null;
                _activityContent.WriteDevice = null;
                Fail(IdentifyDeviceActivityStep.UnknownDevice, ExitCode.UnknownDevice,
                    string.Format(DeviceActivitiesStrings.UnknownDevice,
                        _activityContent.NodeInfo?.GetDisplayableTwelveNumberedCode(),
                        _activityContent.NodeInfo?.GetDisplayableDeviceIdentifier()));
                return;
            }

            _activityContent.ReadDevice = device;
            _activityContent.WriteDevice = device;
            // The features of the device start empty; the feature file fills them.
            _activityContent.DeviceFeatures = new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>>
            {
                { device, _activityContent.FeaturesHandlerInitializers.CreateFeatureHandlers(_activityContent.DevLayer, device) }
            };

            // A command line run without a GUI shows what it identified; elsewhere the GUI does.
            var level = _applicationProfile == ApplicationProfile.Cli_No_Gui ? LoggableEventArgs.Levels.Info : LoggableEventArgs.Levels.Verbose;
            InvokeLoggableEvent(string.Format(DeviceActivitiesStrings.DeviceIdentified, device.DisplayName, device.Version, device.Node.Address), level);

            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// The node of the first device, by short address, whose unique id is not among the
        /// devices configured already; the first device when all are.
        /// </summary>
        private NetworkNode SelectDeviceNotConfigured(List<string> addresses)
        {
            var configured = _activityContent.UniqueDeviceIds ?? new List<string>();
            var nodes = addresses.Select(a => new NetworkNode(CommType.Dali, NetworkAddressFactory.Create(CommType.Dali, AddressType.ShortAddress, a))).ToList();

            return nodes.FirstOrDefault(n =>
                {
                    var info = DeviceAccess.ReadNodeInfo(_activityContent.CommunicationManager, n);
                    return info != null && configured.Contains(info.GetDisplayableDeviceIdentifier()) == false;
                })
                ?? nodes[0];
        }

        private void Fail(IdentifyDeviceActivityStep step, ExitCode exitCode, string message)
        {
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            _activityContent.LastExitCode = exitCode;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(IdentifyDeviceActivityStep), step), message.PrefixWithErrorNumber());
            FinishAsUnsuccessful();
        }
    }
}
