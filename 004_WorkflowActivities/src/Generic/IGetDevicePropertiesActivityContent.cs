/*
 * Declares the single-step enum and the content contract for reading a device's properties. The
 * contract carries the communication manager, the node info, the device being read, a read-only
 * output location, and flags for unique-id checking, data logging and label printing.
 */
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using NetworkLayout;

namespace WorkflowActivities.Generic
{
    public enum GetDevicePropertiesActivityStep
    {
        GetDeviceProperties
    }

    public interface IGetDevicePropertiesActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        INodeInfo NodeInfo { get; set; }

        IDevice ReadDevice { get; set; }

        string EcoFactoryLinkOutputLocation { get; }

        bool CheckUniqueId { get; set; }

        bool DataLoggingReadDevicePropertiesEnabled { get; set; }

        bool LabelPrintingIncludeUniqueIdOfDevice { get; set; }

        bool LabelPrintingPrintDeviceUniqueId { get; set; }

        bool LabelPrintingPrintQrCode { get; set; }

        bool CheckdevicemodelConfig { get; set; }

        void SetCurrentStep(string step);
    }
}
