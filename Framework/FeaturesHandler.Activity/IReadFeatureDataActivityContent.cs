using System;
using DeviceLayerInterface;

namespace FeaturesHandler.Activity
{
    public enum ReadFeatureDataActivityStep
    {
        ReadFeatureData,
        ReadFeatureDataError
    }

    /// <summary>
    /// Reads the feature data back from the device.
    /// </summary>
    public interface IReadFeatureDataActivityContent : IDeviceFeaturesActivityContent
    {
        IDevice ReadDevice { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
