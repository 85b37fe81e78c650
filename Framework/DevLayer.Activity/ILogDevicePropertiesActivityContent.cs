using ActivitiesInterface;
using DeviceLayerInterface;
using NetworkLayout;

namespace DevLayer.Activity
{
    /// <summary>
    /// Logs the properties read from the device.
    /// </summary>
    public interface ILogDevicePropertiesActivityContent : IActivityContent
    {
        IDevice ReadDevice { get; set; }

        INodeInfo NodeInfo { get; set; }

        bool DataLoggingReadDevicePropertiesEnabled { get; set; }

        void SetCurrentStep(string step);
    }
}
