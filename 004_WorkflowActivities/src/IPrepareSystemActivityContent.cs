/*
 * Gathers everything system preparation touches into one content contract. It holds the device
 * layer, communication manager and feature handler initializers, and the selected communication
 * type, interface, port and address. It also carries the workflow profile and configuration, and
 * file and folder locations for scheduler, features, data logging, label data and supported
 * devices. The rest are preference flags for unique-id checking, data logging and label printing.
 * Progress and errors go out through StepAndGuiMessage and the string step setter.
 */
using System;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeaturesHandler;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace WorkflowActivities
{
    /// <summary>
    /// Besides PrepareSystem and ProtocolSettings, five error steps name what failed: system,
    /// config file, database, policy or printer module.
    /// </summary>
    public enum PrepareSystemActivityStep
    {
        PrepareSystem,
        ProtocolSettings,
        SystemError,
        ConfigFileError,
        DatabaseError,
        PolicyError,
        PrinterModuleError
    };

    public interface IPrepareSystemActivityContent : IActivityContent
    {
        IDeviceLayer DevLayer { get; set; }

        ICommunicationManager CommunicationManager { get; set; }

        IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; }

        /// <summary>
        /// Selects the GUI or the CLI workflow variant.
        /// </summary>
        WorkflowProfile ApplicationProfile { get; set; }

        CommType CommunicationType { get; set; }
        string SelectedInterface { get; set; }
        string SelectedPort { get; set; }
        /// <summary>
        /// A nullable byte: null means no address is set, and any set value lies in 0 to 255.
        /// </summary>
        byte? CommunicationAddress { get; set; }

        bool UserPreferencesLoadFailure { get; set; }
        string WorkflowConfigurationFileLocation { get; set; }
        WorkflowConfiguration WorkflowConfiguration { get; set; }

        string SchedulerFileLocation { get; set; }
        Tuple<string, string> StepAndGuiMessage { get; set; }
        bool UseLocalPreferences { get; set; }
        bool UseWorkflowConfigFile { get; set; }
        bool DataLoggingEnabled { get; set; }

        string BarcodeReadingFeaturesFilesLocation { get; set; }
        bool   CheckUniqueId          { get; set; }
        bool   LabelPrintingSpecificData { get; set; }
        bool   LabelDataEnabled       { get; set; }

        /// <summary>
        /// Takes a DeviceConfigurationMode: Unlimited, BatchSize, SingleShot, Advanced,
        /// Configuration, Disabled or DirectPrinting.
        /// </summary>
        DeviceConfigurationMode ConfigurationMode { get; set; }
        string                  FileLocation      { get; set; }
        /// <summary>
        /// Chooses one data logging output file per device, batch, day, week or month.
        /// </summary>
        DataLoggingFileGenerationFrequency DataLoggingFileGenerationFrequency { get; set; }

        bool   DataLoggingSpecificData { get; set; }
        bool   DataLoggingReadDevicePropertiesEnabled { get; set; }
        bool   LabelPrintingIncludeUniqueIdOfDevice { get; set; }

        /// <summary>
        /// Either Manual or Barcode feature file selection.
        /// </summary>
        FeatureFileSelectionMode FeatureFileSelectionMode { get; set; }

        string DataLoggingFileLocation { get; set; }
        string LabelDataLocation { get; set; }
        string SupportedDevicesFileLocation { get; set; }
        /// <summary>
        /// Printer choice and per-field print toggles, with the same names as in the label image
        /// content.
        /// </summary>
        bool LabelPrintingEnablePrinter { get; set; }
        string LabelPrintingSelectedPrinter { get; set; }
        bool LabelPrintingPrintFeature1 { get; set; }
        bool LabelPrintingPrintFeature2 { get; set; }
        bool LabelPrintingPrintCustomField1 { get; set; }
        bool LabelPrintingPrintCustomField2 { get; set; }
        bool LabelPrintingPrintDate { get; set; }
        bool LabelPrintingPrintDeviceUniqueId { get; set; }
        bool LabelPrintingPrintVersion { get; set; }
        bool LabelPrintingPrintQrCode { get; set; }

        /// <summary>
        /// Passed to the NFC communication module when the protocols are registered.
        /// </summary>
        bool IsDebugMode { get; }

        /// <summary>
        /// Takes the step as a string, not as a PrepareSystemActivityStep value.
        /// </summary>
        void SetCurrentStep(string step);
    }
}
