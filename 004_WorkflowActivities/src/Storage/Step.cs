namespace WorkflowActivities.Storage
{
    /// <summary>
    /// Every step name an activity passes to SetCurrentStep or StepAndGuiMessage; the storage parses
    /// the name into this enum, so each activity step enum's members appear here under the same
    /// name. None is the step before any activity has set one.
    /// </summary>
    public enum Step
    {
        None,

        // Preparation, stop and device properties
        PrepareSystem,
        ProtocolSettings,
        SystemError,
        ConfigFileError,
        DatabaseError,
        PolicyError,
        Stop,
        GetDeviceProperties,

        // Schedules
        LoadSchedule,
        CheckPrimarySchedule,
        CheckSecondarySchedule,
        RunSchedule,
        ErrorWhileExecutingSchedule,

        // Device workflow
        EnterBatchSize,
        WaitForConnectedDevice,
        UniqueIdCheck,
        UniqueIdCheckFailure,
        DaliFactoryNew,
        ValidateProjectFile,
        ProjectFileValidationError,
        CityTouchClientSerializeViewModelData,
        CityTouchClientSerializationError,
        EcoFactorylinkStartGeneratingExportData,
        EcoFactorylinkExportingDataFailed,
        AssignConfigurationResult,
        DataLogging,
        DataLoggingError,
        DoneAndConnectNextDevice,
        FinishBatch,

        // Labels and printing
        AddSpecificLabelData,
        GenerateAndExportLabelData,
        GenerateLabelDataError,
        ExportLabelDataError,
        GenerateLabelImage,
        LabelCreationError,
        SelectDefaultPrinter,
        SelectDefaultPrinterError,
        ValidateDirectPrinter,
        PrinterError,
        Printing,
        PrintingError,

        // Device communication, identification, security and traceability
        InitializeCommunication,
        FinalizeCommunication,
        CommunicationError,
        IdentifyDevice,
        NoDeviceFound,
        UnknownDevice,
        MultipleDevicesFound,
        WaitForDevice,
        WaitForDeviceLeave,
        CheckDevicePresent,
        LogDeviceProperties,
        IdenticalDeviceComparison,
        IdenticalDeviceFound,
        ResetShortAddress,
        ResetShortAddressError,
        HandleOemWriteProtection,
        OemWriteProtectionError,
        SetAccessLevel,
        ResetAccessLevel,
        AccessLevelError,
        Traceability,
        TraceabilityError,

        // Feature file and feature data
        OpenFile,
        OpenFileError,
        CheckIfDeviceMatchesFile,
        DeviceDoesNotMatchFile,
        ConvertFeatureData,
        ConvertFeatureDataError,
        FeatureCompletenessValidation,
        FeatureCompletenessValidationError,
        SetFeatureWriteFlags,
        WriteFeatureData,
        WriteFeatureDataError,
        VerifyFeatureData,
        VerifyFeatureDataError,
        ReadFeatureData,
        ReadFeatureDataError
    }
}
