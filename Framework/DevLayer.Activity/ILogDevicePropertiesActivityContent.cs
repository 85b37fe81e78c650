using ActivitiesInterface;
using DeviceLayerInterface;
using NetworkLayout;

namespace DevLayer.Activity
{
    /// <summary>
    /// The steps of logging the device properties.
    /// </summary>
    public enum LogDevicePropertiesActivityStep
    {
        LogDeviceProperties,
        NoDeviceFound
    }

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
