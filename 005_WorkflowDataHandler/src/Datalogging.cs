/*
 * Defines the tree of types that XmlSerializer reads and writes for a data log: a root with a
 * Version attribute and one device holding its identity, its feature XML and the data of one
 * configuration run. The constructors create only the device, its info and its configuration data,
 * so BatchInfo, CustomFields and WorkflowConfiguration stay null, and are left out of the XML,
 * until a caller assigns them.
 */
namespace WorkflowDataHandler
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Serialization;

    using CommLayerInterface;
    using DevLayer.Activity;

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class Datalogging
    {
        public Datalogging()
        {
            this.Device = new DataloggingDevice();
        }

        public DataloggingDevice Device { get; set; }

        [XmlAttribute]
        public byte Version { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingDevice
    {
        public DataloggingDevice()
        {
            this.DeviceInfo = new DataloggingDeviceInfo();
            this.ConfigurationData = new DataloggingConfigurationData();
        }

        public DataloggingDeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// Serialized as a Features element with one Feature child per node, so feature XML is
        /// carried without a typed model.
        /// </summary>
        [XmlArrayItem("Feature", IsNullable = false)]
        public XmlNode[] Features { get; set; }

        public DataloggingConfigurationData ConfigurationData { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingDeviceInfo
    {
        /// <summary>
        /// Each info string starts empty rather than null, so its element is written even when
        /// never set.
        /// </summary>
        public string DeviceName { get; set; } = string.Empty;

        public string DeviceVersion { get; set; } = string.Empty;

        public string HardwareVersion { get; set; } = string.Empty;

        public string FirmwareRevision { get; set; } = string.Empty;

        public string DeviceIdentifier { get; set; } = string.Empty;

        public string TwelveNc { get; set; } = string.Empty;
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingConfigurationData
    {
        /// <summary>
        /// Unlike the info strings, these default to null, so XmlSerializer omits each one that is
        /// never assigned; the time is kept as text in whatever form the caller supplies.
        /// </summary>
        public string DateTime { get; set; }

        public string SchedulerFile { get; set; }

        public string FeatureFileLocation { get; set; }

        public ConfigurationResult ConfigurationResult { get; set; }

        public CommType Protocol { get; set; }

        public DataloggingBatchInfo BatchInfo { get; set; }

        public DataloggingCustomFields CustomFields { get; set; }

        public DataloggingWorkflowConfiguration WorkflowConfiguration { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingBatchInfo
    {
        public uint BatchSize { get; set; }

        public uint BatchProgress { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingCustomFields
    {
        public string CustomField1 { get; set; } = string.Empty;

        public string CustomField2 { get; set; } = string.Empty;
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingWorkflowConfiguration
    {
        public string WorkflowVersion { get; set; } = string.Empty;

        public string WorkflowType { get; set; } = string.Empty;

        public string FileLocation { get; set; } = string.Empty;

        /// <summary>
        /// Flags are stored as text defaulting to Boolean.FalseString, so an unset flag is written
        /// as False rather than omitted.
        /// </summary>
        public string Verify { get; set; } = Boolean.FalseString;

        public string IdentifyAlways { get; set; } = Boolean.FalseString;

        public string MultiDevice { get; set; } = Boolean.FalseString;

        public string CommissionAll { get; set; } = Boolean.FalseString;

        public string CheckDevicemodel { get; set; } = Boolean.FalseString;

        public string DaliFactoryNew { get; set; } = Boolean.FalseString;

        public string CheckDevicePresent { get; set; } = Boolean.FalseString;
    }
}
