namespace WorkflowActivities.Generic
{
    public partial class GetDevicePropertiesActivity
    {
        /// <summary>
        /// The node properties are read only when a later step needs them: the unique-ID check, the
        /// device model check, logging of the device properties, a label showing the unique id or
        /// QR code, or the EcoFactorylink export.
        /// </summary>
        private bool ShouldReadNodeProperties()
        {
            return _activityContent.CheckUniqueId
                || _activityContent.CheckdevicemodelConfig
                || _activityContent.DataLoggingReadDevicePropertiesEnabled
                || _activityContent.LabelPrintingIncludeUniqueIdOfDevice
                || _activityContent.LabelPrintingPrintDeviceUniqueId
                || _activityContent.LabelPrintingPrintQrCode
                || !string.IsNullOrEmpty(_activityContent.EcoFactoryLinkOutputLocation);
        }
    }
}
