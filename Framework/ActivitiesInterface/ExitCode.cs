/*
 * Lists the exit codes a run can end with. Success is 0 and each later member takes the next
 * integer, so ActivityFailed is 1 and ReadFeatureDataFailed is 31, well below POSTCODE's 100.
 */
namespace ActivitiesInterface
{
    /// <summary>
    /// The outcome of a run, set by the activities on the content; the process exits with it.
    /// </summary>
    public enum ExitCode
    {
        Success = 0,
        /// <summary>
        /// The values are implicit, so inserting or reordering members here shifts the number the
        /// process exits with for every member after the change.
        /// </summary>
        ActivityFailed,
        GenericError,
        UnknownError,
        NoDeviceDetected,
        PolicyError,
        DatabaseFileMissing,
        InvalidData,
        WorkflowConfigIsNotProvided,
        WorkflowConfigurationFileNotFound,
        WorkflowConfigTemplateIsUsed,
        WorkflowConfigInstallationFolderIsUsed,
        WorkflowConfigMandatoryFieldsMissing,
        WorkflowInvalidConfiguration,
        DataLoggingNotSupportedWithMultiDeviceCfg,
        ProjectFileValidation_LabelPrintingNotEnabled,
        ProjectFileValidation_InvalidBatchSize,
        CityTouchClientSerializeViewmodelsError,
        ErrorCreatingCsvFile,
        UnknownDevice,
        MultipleDevicesDetected,
        AccessDenied,
        OemWriteProtected,
        IdenticalDevice,
        DeviceCommunicationError,
        TraceabilityError,
        FeatureFileCouldNotBeLoaded,
        DeviceDoesNotMatchFile,
        FeatureDataIncomplete,
        WriteFeatureDataFailed,
        VerifyFeatureDataFailed,
        ReadFeatureDataFailed
    }
}
