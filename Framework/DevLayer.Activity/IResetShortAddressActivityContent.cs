using System;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// The steps of resetting the short address.
    /// </summary>
    public enum ResetShortAddressActivityStep
    {
        ResetShortAddress,
        ResetShortAddressError,
        NoDeviceFound
    }

    /// <summary>
    /// Resets the DALI short address of the device written to.
    /// </summary>
    public interface IResetShortAddressActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDeviceLayer DevLayer { get; set; }

        IDevice WriteDevice { get; set; }

        bool CommissionAll { get; }

        bool MultipleDeviceConfiguring { get; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
