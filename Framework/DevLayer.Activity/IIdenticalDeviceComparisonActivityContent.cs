using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using NetworkLayout;

namespace DevLayer.Activity
{
    /// <summary>
    /// The steps of comparing the device with the devices configured before.
    /// </summary>
    public enum IdenticalDeviceComparisonActivityStep
    {
        IdenticalDeviceComparison,
        IdenticalDeviceFound,
        NoDeviceFound
    }

    /// <summary>
    /// Compares the connected device with the devices configured before.
    /// </summary>
    public interface IIdenticalDeviceComparisonActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDeviceLayer DevLayer { get; set; }

        IDevice ReadDevice { get; set; }

        IDevice WriteDevice { get; set; }

        INodeInfo NodeInfo { get; set; }

        List<string> UniqueDeviceIds { get; set; }

        bool MultipleDeviceConfiguring { get; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
