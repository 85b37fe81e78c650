using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DevLayer;
using DevLayer.Activity;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.Activity;
using FeaturesHandler.FileHandler;
using FeaturesHandler.MasterFeatureHandler;
using Languages;
using NetworkLayout;
using Scheduler;
using Scheduler.Activity;
using Security.Activity;
using Traceability;
using Traceability.Activity;
using Utility;
using WorkflowActivities.Generic;
using WorkflowActivities.Workflow;
using WorkflowDataHandler;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace WorkflowActivities.Storage
{
    /// <summary>
    /// Storage class for the workflow
    /// Used for persistence between activities
    /// </summary>
    public class WorkflowStorage : ICheckIfDeviceMatchesFileActivityContent,
                                   IConvertFeatureDataActivityContent,
                                   IConfigureBatchActivityContent,
                                   IGenerateAndExportLabelDataActivityContent,
                                   IDoneAndConnectNextDeviceActivityContent,
                                   IIdentifyDeviceActivityContent,
                                   IInitializeFinalizeCommunicationActivityContent,
                                   IPrepareSystemActivityContent,
                                   IOpenFileActivityContent,
                                   IStopActivityContent,
                                   IWaitForConnectedDeviceActivityContent,
                                   IWaitForDeviceActivityBaseContent,
                                   IAccessLevelActivityContent,
                                   ITraceabilityActivityContent,
                                   IWriteFeatureDataActivityContent,
                                   IExecuteScheduleActivityContent,
                                   IResetShortAddressActivityContent,
                                   IDaliFactoryNewActivityContent,
                                   IBatchCompletedGuardActivityContent,
                                   IFinishBatchActivityContent,
                                   IAddSpecificLabelDataActivityContent,
                                   ICityTouchClientSerializeViewmodelsActivityContent,
                                   IHandleOwpActivityContent,
                                   IReadFeatureDataActivityContent,
                                   IEcoFactorylinkInputExporterActivityContent,
                                   IGetDevicePropertiesActivityContent,
                                   IUniqueIdCheckActivityContent,
                                   ICheckIfDevicePresentActivityContent,
                                   ISetFeatureWriteFlagsActivityContent,
                                   IDataLoggingActivityContent,
                                   IPrintingActivityContent,
                                   ILoadProjectFileActivityContent,
                                   IIdenticalDeviceComparisonActivityContent,
                                   IVerifyFeatureDataActivityContent,
                                   IProjectFileValidationActivityContent,
                                   ILogDevicePropertiesActivityContent,
                                   ILoadScheduleFileActivityContent,
                                   ICheckScheduleFileActivityContent,
                                   IGenerateLabelImageActivityContent,
                                   IValidateDirectPrinterActivityContent,
                                   IAssignConfigurationResultActivityContent,
                                   IFeatureCompletenessValidationActivityContent
    {
        #region variables

        // The backing fields below exist so their setters can raise change events; the
        // auto-properties further down raise none.
        private String _fileLocation;
        private String _workflowConfigurationFileLocation;
        private bool _labelDataEnabled;
        private String _labelDataLocation;
        private string _barcodeReadingFeaturesFilesLocation;

        // Only settable together with the step through the tuple properties.
        private string _guiMessage;
        // Written directly by the tuple setters without a separate event; they raise
        // StorageChangedEvent themselves.
        private Step _currentStep;
        // Changes are notified only on transitions; see DeviceConnected.
        private bool _deviceConnected;
        private FeatureFileSelectionMode _featureFileSelectionMode;
        // Notified only when the value actually changes.
        private UserAction _userAction;
        // Changes are compared by reference before notifying; see CommunicationManager.
        private ICommunicationManager _communicationManager;
        private bool _dataLoggingEnabled;
        private string _dataLoggingFileLocation;
        private DataLoggingFileGenerationFrequency _dataLoggingFileGenerationFrequency;
        private bool _dataLoggingReadDevicePropertiesEnabled;
        // Raw value; read it through FirstTimeOrBatchCanceled, which masks it to false outside
        // batch mode.
        private bool _firstTimeOrBatchCanceled;
        // Every assignment clears the batch first-time flag; see ConfigurationMode.
        private DeviceConfigurationMode _configurationMode;
        // Only non-USBCOM values trigger side effects; see CommunicationType.
        private CommType _communicationType;
        // Assigning this resets UniqueDeviceIds; see the FeatureConfigFileData setter.
        private SaveData _featureConfigFileData;
        #endregion

        #region events

        // General change notification, raised for step, message, file location, connection state
        // and user action changes.
        public event EventHandler StorageChangedEvent;

        /// <summary>
        /// Event fired when there is a change to the CommunicationManagerStuff
        /// </summary>
        public event EventHandler CommunicationManagerChangedEvent;

        /// <summary>
        /// Event fired when there is a change to the applicable configuration object
        /// </summary>
        public event EventHandler WorkflowConfigurationChanged;

        /// <summary>
        /// Event fired when there is a change to the label data
        /// </summary>
        public event EventHandler LabelDataLocationChanged;

        /// <summary>
        /// Event fired when there is a change to the printing data
        /// </summary>
        public event EventHandler LabelPrintingChanged;

        /// <summary>
        /// Event fired when there is a change to the labels used for barcode reading
        /// </summary>
        public event EventHandler BarcodeReadingChanged;
        /// <summary>
        /// Event fired when there is a change to the location of the feature files used for barcode reading
        /// </summary>
        public event EventHandler BarcodeReadingFeaturesFilesLocationChanged;

        /// <summary>
        /// Event fired when there is a change to the data logging state
        /// </summary>
        public event EventHandler DataLoggingChanged;

        /// <summary>
        /// Event fired when there is a change to the data logging file location
        /// </summary>
        public event EventHandler DataLoggingFileLocationChanged;

        /// <summary>
        /// Event fired when there is a change to the data logging file generation frequency
        /// </summary>
        public event EventHandler DataLoggingFileGenerationFrequencyChanged;

        // These collections start as null and are never initialised here, so callers must assign
        // them before use.
        public Dictionary<String, String> UnsupportedDevices { get; set; }
        public SupportedDevicesCollection SupportedDevicesCollection { get; set; }
        public List<String> UnsupportedFeatures { get; set; }
        public List<IFeatureInfo> UnmappedFeatures { get; set; }
        public List<IFeatureSettings> UnknownFeatures { get; set; }
        /// <summary>
        /// Unique Device IDs of devices configured already. (Means multiple devices connected to the station)
        /// </summary>
        public List<String> UniqueDeviceIds { get; set; }
        #endregion

        /// <summary>
        /// Current step of the application -> used for logging
        /// </summary>
        public Step CurrentStep
        {
            get
            {
                return _currentStep;
            }
            set
            {
                _currentStep = value;
                // The event is raised on every assignment, even when the value is unchanged,
                // unlike DeviceConnected and UserAction.
                OnWorkflowStorageChanged();
            }
        }

        /// <summary>
        /// Custom message to be shown on GUI, saves potential error messages for retry mode
        /// </summary>
        public string GuiMessage { get { return _guiMessage; } }

        /// <summary>
        /// Gui message parameters
        /// </summary>
        public Object[] GuiMessageParams { get; set; }
        #region IPrepareSupportedDevicesActivityContent

        /// <summary>
        /// Gets/Sets the step (as a string) and guiMessage
        /// </summary>
        public Tuple<String, String> StepAndGuiMessage
        {
            get
            {
                // Enum.GetName returns null when _currentStep holds a value that is not a defined
                // Step member.
                return new Tuple<string, string>(Enum.GetName(typeof(Step), _currentStep), _guiMessage);
            }
            set
            {
                // Enum.Parse throws ArgumentException for a name that is not a Step member and
                // ArgumentNullException for null. A throw happens before any field is changed, so
                // the step and message stay consistent.
                _currentStep = (Step)Enum.Parse(typeof(Step), value.Item1);
                _guiMessage = value.Item2;
                // Messages set without parameters get an empty array rather than null, so
                // formatting code can always enumerate GuiMessageParams.
                GuiMessageParams = new Object[0];
                // The backing fields are written directly and one change event is raised after
                // both are set, so subscribers never see a new step paired with an old message.
                OnWorkflowStorageChanged();
            }
        }

        /// <summary>
        /// Gets/Sets the step (as a string) and guiMessage
        /// </summary>
        public Tuple<String, String, Object[]> StepAndGuiMessageParams
        {
            get
            {
                return new Tuple<string, string, object[]>(Enum.GetName(typeof(Step), _currentStep), _guiMessage, GuiMessageParams);
            }
            set
            {
                // Same parsing rules as StepAndGuiMessage, but Item3 is stored as given, so
                // GuiMessageParams can become null here.
                _currentStep = (Step)Enum.Parse(typeof(Step), value.Item1);
                _guiMessage = value.Item2;
                GuiMessageParams = value.Item3;
                OnWorkflowStorageChanged();
            }
        }
        #endregion

        #region ITransferProjectWriteFlagsActivityContent

        /// <summary>
        /// Location of the encrypted project file. This is the output of the project file encryption process.
        /// </summary>
        public string EncryptedProjectFile { get; set; }

        /// <summary>
        /// Used by LoadConfiguration activity. Is the batch size in the workflow configuration file?
        /// </summary>
        public bool BatchSizeLoadedFromProjectFile { get; set; }

        #endregion

        // Flattens the feature infos of every master feature handler attached to a single device,
        // in linked-list order.
        public List<IFeatureInfo> FeatureInfos
        {
            get
            {
                // A new list is built on each read, so callers may modify it without affecting
                // stored state. An empty dictionary yields an empty list.
                List<IFeatureInfo> result = new List<IFeatureInfo>();

                // Only the first entry of the dictionary is used, so when several devices are
                // present the result reflects whichever device the dictionary enumerates first.
                // DeviceFeatures must be non-null or Any() throws.
                if (DeviceFeatures.Any())
                {
                    foreach (var featureHandler in DeviceFeatures.First().Value)
                    {
                        result.AddRange(featureHandler.FeatureInfos);
                    }
                }

                return result;
            }
        }

        // Drives WorkflowHasError and PrintableLastExitCode; neither caches the value.
        public ExitCode LastExitCode { get; set; }

        #region IProfileSelectionActivityContent

        /// <summary>
        /// Gets/Sets the content when using the IProfileSelectionActivity
        /// </summary>
        public WorkflowProfile ApplicationProfile { get; set; }

        #endregion

        #region IPrepareSystem activity

        /// <summary>
        /// Gets/Sets the WorkflowConfigFile path
        /// </summary>
        public String FileLocation
        {
            get
            {
                return _fileLocation;
            }
            set
            {
                // A null path is ignored and raises no event, so the previous location is kept. An
                // empty string is accepted, and FileIsSelected then reports false.
                if (value != null)
                {
                    _fileLocation = value;
                    OnWorkflowStorageChanged();
                }
            }
        }

        /// <summary>
        /// This value is set and reset in the begin-/finish batch activities where in the batchmode feature dataset 
        /// is supposed to be downloaded until a true has been transferred. This is specific for batchmode
        /// </summary>
        public bool FirstTimeOrBatchCanceled { get =>  (this.ConfigurationMode == DeviceConfigurationMode.BatchSize) ? _firstTimeOrBatchCanceled : false;  set => _firstTimeOrBatchCanceled = value; }

        /// <summary>
        /// This object is populated by the RecoverConfiguration activity. It then used by all feature dataset read/write activities
        /// </summary>
        public SaveData FeatureConfigFileData
        {
            get
            {
                return _featureConfigFileData;
            }
            set
            {
                _featureConfigFileData = value;
                if (_featureConfigFileData != null)
                {
                    // Any non-empty device name in the file's device info sets DeviceInfoInFile; a
                    // null or empty name clears it. ProjectDatabase and DeviceInfoFromDataFile
                    // must be non-null here or this setter throws.
                    this.DeviceInfoInFile = !string.IsNullOrEmpty(_featureConfigFileData.ProjectDatabase.DeviceInfoFromDataFile.DeviceName);
                    // Assigning new file data starts a fresh list of configured unique ids, so
                    // devices seen under the previous file no longer count as duplicates.
                    // Assigning null leaves both DeviceInfoInFile and the list as they were.
                    UniqueDeviceIds = new List<String>();
                }
            }
        }

        /// <summary>
        /// Contains items of OemWriteProtection configuration
        /// </summary>
        public OemWriteProtection OemWriteProtection { get; set; }

        /// <summary>
        /// This object holds all generally required configuration information for the Workflow.
        /// </summary>
        public WorkflowConfiguration WorkflowConfiguration { get; set; }

        /// <summary>
        /// Location of Scheduler frequent file generation schedule file (XML)
        /// </summary>
        public string SchedulerFileLocation { get; set; }

        /// <summary>
        /// True if the user cloose identify mode
        /// </summary>
        public bool IdentifyOnly { get; set; }

        /// <summary>
        /// used when Output type is filegeneration or labelprint: it specifies where the result should be written to.
        //  It is expected that the path already exists as it cannot be guaranteed that the text fields can be changed
        //  on the respective controls
        /// Warning : there is only one destination file so only one output can be transferred for each unique id
        /// </summary>
        public string SingleShotSchedulerFileLocation { get; set; }

        /// <summary>
        /// True if the Scheduler configuration specifies scheduler output enablement.
        /// </summary>
        public bool ScheduleOutputEnabled { get; set; }

        #region User preferences related
        /// <summary>
        /// Flag which indicates if the user preferences storage
        /// could not be accessed
        /// </summary>
        public bool UserPreferencesLoadFailure { get; set; }

        /// <summary>
        /// Flag which indicates whether to store the UserPreferences
        /// in ProgramData or local AppSettings
        /// </summary>
        public bool UseLocalPreferences { get; set; }
        #endregion 

        /// <summary>
        /// Flag which indicates whether to use workflow config file
        /// or the hard-coded settings
        /// </summary>
        public bool UseWorkflowConfigFile { get; set; }

        /// <summary>
        /// Location of EcoFactorylink output file
        /// </summary>
        public string EcoFactoryLinkOutputLocation { get { return (WorkflowConfiguration.EcoFactoryLinkOutputLocation); } }

        /// <summary>
        /// True if the workflow configuration causes the EcoFactoryLink output format to be used?
        /// </summary>
        public bool EcoFactoryLinkEnabled { get => WorkflowConfiguration.EcoFactoryLinkEnabled; }

        /// <summary>
        /// For being used by the "GenerateEcoLinkInputFile" activity. 
        /// </summary>
        public string SupportedDevicesFileLocation { get; set; }

        /// <summary>
        /// EcoFactoryLink specific value 1
        /// </summary>
        public string SpecificLabelDataValue1 { get; set; }

        /// <summary>
        /// EcoFactoryLink specific value 2
        /// </summary>
        public string SpecificLabelDataValue2 { get; set; }

        /// <summary>
        /// Location of the XML workflow configuration file from which the complete ExternLabeldata XML should be generated
        /// </summary>
        public String WorkflowConfigurationFileLocation
        {
            get
            {
                return _workflowConfigurationFileLocation;
            }
            set
            {
                _workflowConfigurationFileLocation = value;
                // Raises WorkflowConfigurationChanged on every assignment, including null and
                // unchanged values. The WorkflowConfiguration object itself raises no event when
                // replaced.
                OnWorkflowConfigurationChanged();
            }
        }

        /// <summary>
        /// Location of the XML label data file consumed/validated by the GenerateLabelFile activity
        /// </summary>
        public String LabelDataLocation
        {
            get
            {
                return _labelDataLocation;
            }
            set
            {
                _labelDataLocation = value;
                // Raised on every assignment, whether or not the path changed.
                OnLabelDataLocationChanged();
            }
        }

        ///<summary>
        /// Boolean holding information about fill in plus print via label data
        /// </summary>
        public bool LabelDataEnabled
        {
            get
            {
                return _labelDataEnabled;
            }
            set
            {
                _labelDataEnabled = value;
                // Toggling label data raises LabelPrintingChanged, not LabelDataLocationChanged.
                OnLabelPrintingChanged();
            }
        }
        #region IPrintingActivityContent

        /// <summary>
        /// Gets/Sets the NodeInfo if needed for the PrintingPrintingActivityContent activity
        /// </summary>
        public NetworkLayout.INodeInfo NodeInfo { get; set; }

        /// <summary>
        /// True to skip loading the file (needed for re-printing)
        /// </summary>
        public bool SkipReloadingFile { get; set; }

        /// <summary>
        /// Location of the XML workflow configuration file from which the complete ExternLabeldata XML should be generated
        /// </summary>
        public string BarcodeReadingFeaturesFilesLocation
        {
            get { return _barcodeReadingFeaturesFilesLocation; }
            set
            {
                _barcodeReadingFeaturesFilesLocation = value;
                OnBarcodeReadingFeaturesFilesLocationChanged();
            }
        }
        #endregion

        /// <summary>
        /// Gets/Sets the if project file or feature files are being used
        /// </summary>
        public FeatureFileSelectionMode FeatureFileSelectionMode
        {
            get
            {
                return _featureFileSelectionMode;
            }
            set
            {
                _featureFileSelectionMode = value;
                // Changing the selection mode raises BarcodeReadingChanged rather than the general
                // storage event. Listeners that track barcode reading also react to project or
                // feature file mode changes.
                OnBarcodeReadingChanged();
            }
        }
        #endregion

        #region IIdentifyDevice activity

        /// <summary>
        /// Gets/Sets the project file
        /// </summary>
        public ProjectFile ProjectFile { get; set; }

        /// <summary>
        /// Gets/Sets whether the device is connected or not
        /// </summary>
        public bool DeviceConnected
        {
            get
            {
                return _deviceConnected;
            }

            set
            {
                bool old = _deviceConnected;
                // The change event is raised only on an actual transition, so repeated connection
                // polls that report the same state do not trigger UI refreshes.
                if (old != value)
                {
                    _deviceConnected = value;
                    OnWorkflowStorageChanged();
                }
            }
        }
        #endregion

        #region IIdenticalDeviceComparison activity

        /// <summary>
        /// Gets/Sets the deviceLayer
        /// </summary>
        public IDeviceLayer DevLayer { get; set; }

        /// <summary>
        /// Gets/Sets the Schedules
        /// </summary>
        public Dictionary<ScheduleFileTypes, Schedule> Schedules { get; set; }

        /// <summary>
        /// Gets/Sets the traceabilityController
        /// </summary>
        public ITraceabilityController TraceabilityController { get; set; }

        #endregion

        #region IInitializeFinalizeCommunication activity

        /// <summary>
        /// Gets/Sets the communicationManager
        /// </summary>
        public ICommunicationManager CommunicationManager
        {
            get
            {
                return _communicationManager;
            }
            set
            {
                ICommunicationManager old = _communicationManager;
                // Reference comparison. Reassigning the same manager instance raises no event, so
                // subscribers are not re-bound to an unchanged manager.
                if (old != value)
                {
                    _communicationManager = value;
                    OnCommunicationManagerChanged();
                }
            }
        }
        #endregion

        #region ICheckIfDeviceMatchesFile activity

        /// <summary>
        /// The device (that is being configured/wrote to)
        /// </summary>
        public IDevice ReadDevice { get; set; }

        /// <summary>
        /// The device (that is being configured/wrote to)
        /// </summary>
        public IDevice WriteDevice { get; set; }

        #endregion

        #region IOpenFileActivity activity
        /// <summary>
        /// Stores the initial list of device features
        /// </summary>
        public Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        #endregion

        #region ILoadCityTouchClientSerializeViewmodels activity

        /// <summary>
        /// Path of serialized CityTouch client viewmodels (IRemoteCommandMessages)
        /// </summary>
        public String CityTouchClientSerializedViewmodelsLocation { get; set; }
        #endregion

        #region IAssignFeaturesActivity

        /// <summary>
        /// Stores the FeatureHandlerInitializers
        /// </summary>
        public IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; }

        #endregion

        #region ICommunicationSelectActivity
        /// <summary>
        /// The type of communication (COM/tDALI) the user wants to use
        /// </summary>
        public CommType CommunicationType
        {
            get
            {
                return _communicationType;
            }
            set
            {
                _communicationType = value;
                // Any communication type other than USBCOM clears the batch first-time flag and
                // raises WorkflowConfigurationChanged. Selecting USBCOM raises no event and leaves
                // the flag alone.
                if (_communicationType != CommType.USBCOM)
                {
                    // This assignment goes through the property setter, which only stores the
                    // value; the getter still reports false outside batch mode regardless.
                    FirstTimeOrBatchCanceled = false;
                    OnWorkflowConfigurationChanged();
                }
            }
        }

        /// <summary>
        /// DALI COM port
        /// </summary>
        public String SelectedInterface { get; set; }

        /// <summary>
        /// Serial Port on which DALI Networklayout is connected (eg. COM3)
        /// </summary>
        public String SelectedPort { get; set; }

        /// <summary>
        /// Interface selected by the user to be used for communication
        /// </summary>
        public String CommunicationInterface { get; set; }

        /// <summary>
        /// Address of the DALI Networklayout
        /// </summary>
        public byte? CommunicationAddress { get; set; }

        /// <summary>
        /// Unverified dirty bits memory banks - Useful to persist across multiple batches ( But lost upon reboot ! )
        /// </summary>
        public List<UInt16> InvalidDirtyBitsMemoryBanks { get; set; }
        #endregion

        /// <summary>
        /// Indicates whether this activity should be skipped
        /// </summary>
        public bool MultipleDeviceConfiguring
        {
            get
            {
                // Reads straight through to WorkflowConfiguration, which must be assigned before
                // this is read or a NullReferenceException results. The same applies to
                // CommissionAll, CheckDeviceModel, WriteAndVerify, DaliFactoryNew and the
                // EcoFactoryLink properties.
                return (WorkflowConfiguration.MultipleDeviceConfiguring);
            }
        }

        /// <summary>
        /// Indicates whether device identity is being checked.
        /// </summary>
        public bool CommissionAll
        {
            get
            {
                return (WorkflowConfiguration.CommissionAll);
            }
        }

        /// <summary>
        /// Indicates whether device identity is being checked
        /// </summary>
        public bool CheckDeviceModel => WorkflowConfiguration.CheckDeviceModel;

        /// <summary>
        /// Indicates whether configuration should be written twice for verification purposes.
        /// </summary>
        public bool WriteAndVerify => WorkflowConfiguration.WriteAndVerify;

        /// <summary>
        /// Indicates whether this activity should be skipped
        /// </summary>
        public bool DaliFactoryNew
        {
            get
            {
                return (WorkflowConfiguration.DaliFactoryNew);
            }
        }

        ///<summary>
        ///Gets/sets the active user action
        ///</summary>
        public UserAction UserAction
        {
            get
            {
                return _userAction;
            }
            set
            {
                UserAction old = _userAction;
                // Only a change of action raises the storage event, so setting the same action
                // again does not notify listeners.
                if (old != value)
                {
                    this._userAction = value;
                    OnWorkflowStorageChanged();
                }
            }
        }

        /// <summary>
        /// Indicates whether erlier activity returned a fail.
        /// </summary>
        public bool EarlierActivityFailed { get; set; }

        /// <summary>
        /// True if there is error in the last activity regardless of the reason for stoppage.
        /// </summary>
        public bool WorkflowHasError { get => (LastExitCode != ExitCode.Success); }
        
        ///<summary>
        ///Textual representation of the LastExitCode
        /// </summary>
        public string PrintableLastExitCode
        {
            get
            {
                // Returns the enum member name, or the numeric value as text for an undefined
                // code.
                return LastExitCode.ToString();
            }
        }

        #region ILoadProfileSettingsActivityContent
        ///<summary>
        ///Indicates if the deviceinfo is written to a file
        ///</summary>
        public bool DeviceInfoInFile { get; set; }
        #endregion

        #region ILabelPrintingSpecificActivityContent
        /// <summary>
        /// Indicates if device has unique Id format
        /// </summary>
        public bool LabelPrintingSpecificData { get; set; }
        #endregion
        #region IDataLoggingSpecificActivityContent
        ///<summary>
        ///Indicates if device has unique Id format
        ///</summary>
        public bool DataLoggingSpecificData { get; set; }
        #endregion

        #region ILabelPrintingActivityContent
        /// <summary>
        /// Indicates to include the device unique id on the printed label
        /// </summary>
        public bool LabelPrintingIncludeUniqueIdOfDevice { get; set; }

        /// <summary>
        /// Indicates if the printer is enabled in the scheduler file
        /// </summary>
        public bool LabelPrintingEnablePrinter { get; set; }

        /// <summary>
        /// Name of the printer selected by the IT user
        /// </summary>
        public String LabelPrintingSelectedPrinter { get; set; }

        /// <summary>
        /// Indicates if feature one is enabled in label printer (Line 1)
        /// </summary>
        public Boolean LabelPrintingPrintFeature1 { get; set; }

        /// <summary>
        /// Label width
        /// </summary>
        public decimal LabelWidth { get; set; }

        /// <summary>
        /// Label height
        /// </summary>
        public decimal LabelHeight { get; set; }

        /// <summary>
        /// Indicates if feature two is enabled in label printer (Line 2)
        /// </summary>
        public Boolean LabelPrintingPrintFeature2 { get; set; }

        /// <summary>
        /// Indicates if custom field 1 is enabled in the Label printer (Line 3)
        /// </summary>
        public Boolean LabelPrintingPrintCustomField1 { get; set; }

        /// <summary>
        /// Indicates if custom field 2 is enabled in the Label printer (Line 4)
        /// </summary>
        public Boolean LabelPrintingPrintCustomField2 { get; set; }

        /// <summary>
        /// Indicates whether date is enabled
        /// </summary>
        public Boolean LabelPrintingPrintDate { get; set; }

        /// <summary>
        /// Indicates unique id is enabled
        /// </summary>
        public Boolean LabelPrintingPrintDeviceUniqueId { get; set; }

        /// <summary>
        /// Indicates version is enabled
        /// </summary>
        public Boolean LabelPrintingPrintVersion { get; set; }

        /// <summary>
        /// Indicates qr code is enabled
        /// </summary>
        public Boolean LabelPrintingPrintQrCode { get; set; }

        /// <summary>
        /// Indicates to carry out a device model check configured via the workflow settings
        /// </summary>
        public bool CheckdevicemodelConfig { get; set; }

        /// <summary>
        /// The bitmap image of the generated label image. Used during printing activities
        /// </summary>
        public System.Drawing.Bitmap LabelImage { get; set; }

        /// <summary>
        /// Indicates whether to check for unique id
        /// </summary>
        public Boolean CheckUniqueId { get; set; }

        /// <summary>
        /// Indicates whether to DisplayMessageBox for features showing which were written to device
        /// </summary>
        public bool DisplayFeatures { get; set; }

        /// <summary>
        /// Font size chosen for the unique id on the printed label
        /// </summary>
        public int LabelFontSize { get; set; }

        /// <summary>
        /// The label feature selected for Feature-1 in the label printer configuration
        /// </summary>
        /// <value>The label feature1.</value>
        public LabelFeature LabelFeature1 { get; set; }

        /// <summary>
        /// The label feature selected for Feature-2 in the label printer configuration
        /// </summary>
        /// <value>The label feature2.</value>
        public LabelFeature LabelFeature2 { get; set; }
        #endregion

        #region IAssignConfigurationResultActivityContent
        // Plain auto-property; assigning it raises no change event.
        public ConfigurationResult ConfigurationResult { get; set; }
        #endregion

        #region IConfigureBatchActivityContent

        /// <summary>
        /// Gets/Sets the total batch size (specified in the XML configuration file) to write in a single batch run
        /// </summary>
        public uint BatchSize { get; set; }

        /// <summary>
        /// Gets/Sets the progress so far through the batch
        /// </summary>
        public uint BatchProgress { get; set; }

        /// <summary>
        /// Gets/Sets the features written to the device 
        /// </summary>
        public List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        /// <summary>
        /// Gets/Sets the selected language
        /// </summary>
        public String SelectedLanguage { get; set; }
        #endregion

        #region IDataLoggingActivityContent
        ///<summary>
        ///Indicates whether logging feature is enabled
        ///</summary>
        public bool DataLoggingEnabled
        {
            get
            {
                return _dataLoggingEnabled;
            }
            set
            {
                this._dataLoggingEnabled = value;
                // Raised on every assignment, even when the value is unchanged.
                OnDataLoggingChanged();
            }
        }
        ///<summary>
        ///Indicates whether feature dataset should also be logged
        ///</summary>
        public bool DataLoggingReadDevicePropertiesEnabled
        {
            get
            {
                return _dataLoggingReadDevicePropertiesEnabled;
            }
            set
            {
                this._dataLoggingReadDevicePropertiesEnabled = value;
                // Shares DataLoggingChanged with DataLoggingEnabled, so a handler cannot tell
                // which of the two flags changed.
                OnDataLoggingChanged();
            }
        }
        ///<summary>
        ///Data logging file base-location
        ///</summary>
        public string DataLoggingFileLocation
        {
            get
            {
                return _dataLoggingFileLocation;
            }
            set
            {
                this._dataLoggingFileLocation = value;
                // Raised on every assignment; the path is not checked or created here.
                OnDataLoggingFileLocationChanged();
            }
        }


        ///<summary>
        ///Frequency at which logging to be carried out
        ///</summary>
        public DataLoggingFileGenerationFrequency DataLoggingFileGenerationFrequency
        {
            get
            {
                return _dataLoggingFileGenerationFrequency;
            }
            set
            {
                this._dataLoggingFileGenerationFrequency = value;
                // Raised on every assignment, even when the frequency is unchanged.
                OnDataLoggingFileGenerationFrequencyChanged();
            }
        }

        ///<summary>
        ///File name of logging generated when frequency is set to batch
        ///</summary>
        public string DataLoggingBatchFileName { get; set; }
        #endregion

        #region IDependencyConfigurationActivityContent
        ///<summary>
        ///Gets/Sets the active selection mode
        ///</summary>
        public DeviceConfigurationMode ConfigurationMode
        {
            get { return _configurationMode; }
            set
            {
                // Every change of mode, including setting the same mode again, resets the
                // first-time flag. After this the dataset is not treated as needing a fresh
                // download until an activity sets the flag to true again.
                this._configurationMode = value;
                // No change event is raised for the mode itself, so subscribers learn of it only
                // through other properties.
                this.FirstTimeOrBatchCanceled = false;
            }
        }
        #endregion

        #region IConvertFeatureDataActivityContent

        ///<summary>
        ///Stores the boxed feature configuration device limits and settings
        ///Generics version obtained via ConvertedFeatureConfigFileData
        ///</summary>
        public DeviceConfigurationType ConfigurationType { get; set; }

        /// <summary>
        /// List of IFeaturesettings obtained from converting a pre-existing ProjectDatabaseWithFeatureFile using ConvertFeatureData activity. 
        /// This is mutually valid with using FeatureConfigFileData property since it is either feature data or project file. Not both.
        /// </summary>
        public List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        #endregion

        /// <summary>
        /// Only Read - Used UI ( to enable/disable) and Activity logic to decide scenarios
        /// </summary>
        public bool? LunaTonePrerequisitesAreInstalled { get; set; }

        /// <summary>
        /// Runs the communication modules in debug mode
        /// </summary>
        public bool IsDebugMode { get; set; }

        #region Methods

        /// <summary>
        /// Returns if a file is selected or not
        /// </summary>
        public Boolean FileIsSelected()
        {
            // True only for a non-null, non-empty path. Because FileLocation ignores null
            // assignments, the only way to reach "not selected" after a selection is to assign an
            // empty string.
            return !String.IsNullOrEmpty(FileLocation);
        }

        ///<summary>
        ///Sets the currentStep to the provided string as step
        ///</summary>
        public void SetCurrentStep(String step)
        {
            // Throws for unknown or null names. Routing through CurrentStep raises
            // StorageChangedEvent even if the step did not change.
            CurrentStep = (Step)Enum.Parse(typeof(Step), step);
        }

        #region OnEvent

        private void OnWorkflowStorageChanged()
        {
            // The delegate is copied to a local before the null check so that a subscriber removed
            // on another thread between the check and the call cannot cause a null reference;
            // every On... method below follows the same pattern.
            EventHandler handler = StorageChangedEvent;
            handler?.Invoke(this, new EventArgs());
        }

        private void OnCommunicationManagerChanged()
        {
            EventHandler handler = CommunicationManagerChangedEvent;
            // EventArgs.Empty avoids an allocation. The other raisers allocate new arguments,
            // which behaves the same for handlers that ignore them.
            handler?.Invoke(this, EventArgs.Empty);
        }

        private void OnWorkflowConfigurationChanged()
        {
            EventHandler handler = WorkflowConfigurationChanged;
            handler?.Invoke(this, new EventArgs());
        }

        private void OnLabelDataLocationChanged()
        {
            EventHandler handler = LabelDataLocationChanged;
            handler?.Invoke(this, new EventArgs());
        }

        private void OnLabelPrintingChanged()
        {
            EventHandler handler = LabelPrintingChanged;
            handler?.Invoke(this, new EventArgs());
        }

        private void OnBarcodeReadingChanged()
        {
            EventHandler handler = BarcodeReadingChanged;
            handler?.Invoke(this, new EventArgs());
        }

        private void OnBarcodeReadingFeaturesFilesLocationChanged()
        {
            EventHandler handler = BarcodeReadingFeaturesFilesLocationChanged;
            handler?.Invoke(this, new EventArgs());
        }

        private void OnDataLoggingChanged()
        {
            // Like every raiser here, handlers run synchronously on the thread that set the
            // property. UI subscribers may need to marshal back to their own thread.
            EventHandler handler = this.DataLoggingChanged;
            handler?.Invoke(this, new EventArgs());
        }

        private void OnDataLoggingFileLocationChanged()
        {
            EventHandler handler = this.DataLoggingFileLocationChanged;
            handler?.Invoke(this, new EventArgs());
        }

        private void OnDataLoggingFileGenerationFrequencyChanged()
        {
            EventHandler handler = this.DataLoggingFileGenerationFrequencyChanged;
            handler?.Invoke(this, new EventArgs());
        }
        #endregion

        #endregion

    }
}
