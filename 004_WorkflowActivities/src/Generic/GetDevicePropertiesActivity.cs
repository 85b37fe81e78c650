/*
 * Reads a device's node properties as one workflow activity. When ShouldReadNodeProperties
 * declines, the activity succeeds at once. Otherwise it builds a NodePropertiesProxy over the
 * shared communication manager, subscribes to its change event, and asks it to read the read
 * device's node. The event handler stores the node info, logs a summary and completes the
 * activity.
 */
using ActivitiesInterface;
using DatabaseHandler;
using CommLayer;
using CommLayer.InterfaceProxy;
using FeaturesHandler;
using DeviceLayerInterface;
using WorkflowDataHandler;

namespace WorkflowActivities.Generic
{
    public partial class GetDevicePropertiesActivity : Activity
    {
        private readonly IGetDevicePropertiesActivityContent _activityContent;

        public GetDevicePropertiesActivity(IGetDevicePropertiesActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.LocalizedText21633;

        protected override void ResetActivity()
        {
            // Reset only records the single GetDeviceProperties step name as current; no other
            // state is cleared here.
            _activityContent.SetCurrentStep(System.Enum.GetName(typeof(GetDevicePropertiesActivityStep), GetDevicePropertiesActivityStep.GetDeviceProperties));
        }

        protected override void RunActivity()
        {
            // A skipped read still finishes as success, so the workflow moves on.
            if (!ShouldReadNodeProperties())
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            var nodePropertiesProxy = new NodePropertiesProxy(_activityContent.CommunicationManager);
            // The handler is attached before the read request so an event raised during
            // ReadNodeProperties is not missed. On this path InvokeDone is called only from here.
            nodePropertiesProxy.NodePropertiesChanged += (sender, args) =>
            {
                // NodeInfo is taken from the device's node once the event fires, so the
                // identifier, code and version shown below use the values just read.
                _activityContent.NodeInfo = _activityContent.ReadDevice.Node.NodeInfo;
                string resp = string.Format(Strings.GetDevicePropertiesInfo, _activityContent.ReadDevice.Node.Address, _activityContent.ReadDevice.DisplayName, _activityContent.NodeInfo.GetDisplayableDeviceIdentifier(), _activityContent.ReadDevice.Version, _activityContent.NodeInfo.GetDisplayableTwelveNumberedCode(), _activityContent.NodeInfo.GetDisplayableFirmwareVersion(), _activityContent.NodeInfo.GetDisplayableHardwareVersion());
                LogTextToDebugTextEvent(resp);
                InvokeDone(new SuccessPurpose());
            };

            nodePropertiesProxy.ReadNodeProperties(_activityContent.ReadDevice.Node);
        }
    }
}
