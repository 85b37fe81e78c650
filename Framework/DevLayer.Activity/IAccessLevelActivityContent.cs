using System;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;

namespace DevLayer.Activity
{
    /// <summary>
    /// The steps of setting and resetting the access level.
    /// </summary>
    public enum AccessLevelActivityStep
    {
        SetAccessLevel,
        ResetAccessLevel,
        AccessLevelError,
        NoDeviceFound
    }

    /// <summary>
    /// Sets and resets the access level of the device written to, as the OEM write protection needs.
    /// </summary>
    public interface IAccessLevelActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDeviceLayer DevLayer { get; set; }

        IDevice WriteDevice { get; set; }

        OemWriteProtection OemWriteProtection { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
