/*
 * Holds the shared state that workflow activities read and write, by implementing many
 * activity-content interfaces on one object. Most members are plain auto-properties. A few setters
 * (UserAction, BasicUserAction, CommunicationManager, CurrentStep and the two step-and-message
 * tuples) raise StorageChangedEvent or CommunicationManagerChangedEvent so listeners can react.
 * CommissionAll, WriteAndVerify and MultipleDeviceConfiguring have no storage of their own and
 * read through WorkflowConfiguration, so that property must be assigned before any of them is
 * read. FeatureInfos is rebuilt on every read from the first entry of DeviceFeatures.
 */
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using DevLayer;
using DevLayer.Activity;
using FeatureAoc;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureMinDimLevel1To10V;
using FeatureMtpIndoor;
using FeaturesHandler;
using FeaturesHandler.Activity;
using FeaturesHandler.MasterFeatureHandler;
using Languages;
using NetworkLayout;
using PrinterModule;
using Scheduler;
using Security.Activity;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Traceability;
using Traceability.Activity;
using Utility;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.MultiOneExpress;
using WorkflowActivities.Workflow;
using WorkflowDataHandler;

namespace WorkflowActivities.Storage
{
    /// <summary>
    /// Members required by several of these interfaces share one implementation, so a value set
    /// through one interface is seen through every other.
    /// </summary>
    public class MultiOneExpressStorage : IPrepareBasicSystemActivityContent, IActivityContent, ICreateAocFeatureActivityContent,
        IChooseActionActivityContent, IStopActivityContent, IMultiOneBasicStopActivityContent,
        IInitializeFinalizeCommunicationActivityContent, IIdentifyDeviceActivityContent, IHandleOwpActivityContent,
        IAccessLevelActivityContent, IWaitForConnectedDeviceActivityContent, IWaitForDeviceActivityBaseContent,
        IReadAocValueActivityContent, ITraceabilityActivityContent, ISetFeatureWriteFlagsActivityContent,
        IWriteFeatureDataActivityContent, IVerifyFeatureDataActivityContent, IGetDevicePropertiesActivityContent,
        ICreateMinDimLevel1To10VFeatureActivityContent, IReadMinDimLevel1To10VActivityContent,
        IInitializeFeaturesToWriteActivityContent, IGenerateAndExportLabelDataActivityContent,
        IGenerateLabelImageActivityContent, IValidateDirectPrinterActivityContent, IPrintingActivityContent,
        IDetermineFeaturesToRead, ISelectDefaultPrinterActivity
    {
        /// <summary>
        /// Raised by the UserAction and BasicUserAction setters only when the value changes, but by
        /// CurrentStep, StepAndGuiMessage and StepAndGuiMessageParams on every assignment.
        /// </summary>
        public event EventHandler StorageChangedEvent;
        public event EventHandler CommunicationManagerChangedEvent;

        /// <summary>
        /// Reads the delegate once into a local, so the null check and the call use the same
        /// subscriber list.
        /// </summary>
        void OnStorageChangedEvent()
        {
            EventHandler handler = StorageChangedEvent;
            handler?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Raised only when CommunicationManager is assigned a reference different from the current
        /// one.
        /// </summary>
        void OnCommunicationManagerChangedEvent()
        {
            EventHandler handler = CommunicationManagerChangedEvent;
            handler?.Invoke(this, EventArgs.Empty);
        }

        #region From IActivityContent
        // From IActivityContent
        public ExitCode LastExitCode { get; set; }

        private ICommunicationManager _communicationManager;
        /// <summary>
        /// Backing field shared by CurrentStep, SetCurrentStep and both step-and-message tuples, so
        /// any of them overwrites what the others set.
        /// </summary>
        private Step _currentStep;
        private UserAction _userAction;
        private string _guiMessage;
        private BasicUserAction _basicUserAction;

        public UserAction UserAction
        {
            get
            {
                return _userAction;
            }

            set
            {
                // Assigning the value already held raises no event.
                if (_userAction != value)
                {
                    _userAction = value;
                    OnStorageChangedEvent();
                }
            }
        }

        public bool EarlierActivityFailed { get; set; }

        #endregion

        #region Storage variables for activities Generic
        public FeatureGenerics.FileHandler.SaveData FeatureConfigFileData { get; set; }

        public OemWriteProtection OemWriteProtection { get; set; }
        #endregion

        #region CreateAocFeatureActivity
        public ICommunicationManager CommunicationManager
        {
            get
            {
                return _communicationManager;
            }

            set
            {
                if (_communicationManager != value)
                {
                    _communicationManager = value;
                    OnCommunicationManagerChangedEvent();
                }
            }
        }
        #endregion

        #region SetFeatureWriteFlagsActivity
        public List<ushort> InvalidDirtyBitsMemoryBanks { get; set; }
        #endregion

        #region From ICreateAocFeatureActivityContent

        /// <summary>
        /// Builds a new list on every read, so changes to the returned list are not kept. It uses
        /// only the handlers of the first entry the dictionary enumerates. For example, if that
        /// entry has two handlers with 3 and 2 infos, the result has 5 items in handler order.
        /// DeviceFeatures must be set before this is read, because Any() throws on null.
        /// </summary>
        public List<IFeatureInfo> FeatureInfos
        {
            get
            {
                List<IFeatureInfo> result = new List<IFeatureInfo>();
                // An empty DeviceFeatures yields an empty list rather than an exception.
                if (DeviceFeatures.Any())
                {
                    foreach (IMasterFeatureHandler featureHandler in DeviceFeatures.First().Value)
                    {
                        result.AddRange(featureHandler.FeatureInfos);
                    }
                }
                return result;
            }
        }

        #endregion

        #region Storage variables for activities DeviceLayer
        public bool DeviceConnected { get; set; }

        public IDeviceLayer DevLayer { get; set; }
        #endregion

        #region ReadAocValueActivity

        public uint? AocValueToWrite { get; set; }

        public int? LightLevelToWrite { get; set; }

        /// <summary>
        /// Reads through to WorkflowConfiguration on each call and throws NullReferenceException if
        /// it is not yet set.
        /// </summary>
        public bool CommissionAll
        {
            get
            {
                return WorkflowConfiguration.CommissionAll;
            }
        }

        public IDevice ReadDevice { get; set; }

        public IDevice WriteDevice { get; set; }

        public string SpecificLabelDataValue1 { get; set; }

        public string SpecificLabelDataValue2 { get; set; }

        #endregion

        #region WaitForConnectedDeviceActivity

        /// <summary>
        /// Has no setter. It only changes through StepAndGuiMessage or StepAndGuiMessageParams.
        /// </summary>
        public string GuiMessage
        {
            get { return _guiMessage; }
        }

        public object[] GuiMessageParams { get; set; }

        #endregion

        #region VerifyFeatureDataActivity

        public bool WriteAndVerify
        {
            get
            {
                return WorkflowConfiguration.WriteAndVerify;
            }
        }

        #endregion

        #region From IGenerateLabelImageActivityContent

        public Bitmap LabelImage { get; set; }

        #endregion

        #region From IActivityContent
        // From IActivityContent
        public Tuple<string, string> StepAndGuiMessage
        {
            get
            {
                // Enum.GetName returns null for a step value that is not a defined Step member, so
                // Item1 can be null.
                return new Tuple<string, string>(Enum.GetName(typeof(Step), _currentStep), _guiMessage);
            }
            set
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException if Item1 is not a
                // Step name, before the message or params are touched.
                _currentStep = (Step)Enum.Parse(typeof(Step), value.Item1);
                _guiMessage = value.Item2;
                // Resets the params so format arguments left from an earlier message are not
                // applied to this one.
                GuiMessageParams = new object[] { };
                OnStorageChangedEvent();
            }
        }

        public Tuple<string, string, object[]> StepAndGuiMessageParams
        {
            get
            {
                return new Tuple<string, string, object[]>(Enum.GetName(typeof(Step), _currentStep), _guiMessage, GuiMessageParams);
            }
            set
            {
                // The same as the two-item setter, except that the supplied params are kept.
                // Listeners see the step, message and params all updated before the event fires.
                _currentStep = (Step)Enum.Parse(typeof(Step), value.Item1);
                _guiMessage = value.Item2;
                GuiMessageParams = value.Item3;
                OnStorageChangedEvent();
            }
        }

        #endregion

        #region From IPrepareBasicSystemActivityContent

        public List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        public Dictionary<string, string> UnsupportedDevices { get; set; }

        public List<string> UniqueDeviceIds { get; set; }

        /// <summary>
        /// Each key is a device mapped to its ordered handler list. FeatureInfos reads only the
        /// first entry.
        /// </summary>
        public Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        #endregion

        #region From IInitializeFeaturesToWriteActivityContent
        public IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; }

        public bool ShouldReadAocValue { get; set; }

        public bool ShouldReadMinDimLevel1To10V { get; set; }
        #endregion

        public INodeInfo NodeInfo { get; set; }

        public CommLayerInterface.CommType CommunicationType { get; set; }

        public bool MultipleDeviceConfiguring
        {
            get
            {
                return WorkflowConfiguration.MultipleDeviceConfiguring;
            }
        }

        public uint BatchProgress { get; set; }

        public string SelectedInterface { get; set; }

        public string SelectedPort { get; set; }

        public SupportedDevicesCollection SupportedDevicesCollection { get; set; }

        public byte? CommunicationAddress { get; set; }

        /// <summary>
        /// Supplies the three read-only flags CommissionAll, WriteAndVerify and
        /// MultipleDeviceConfiguring.
        /// </summary>
        public WorkflowConfiguration WorkflowConfiguration { get; set; }

        public int ReadAocValue { get; set; }

        public int? ReadLightLevel { get; set; }

        public BasicUserAction BasicUserAction
        {
            get
            {
                return _basicUserAction;
            }

            set
            {
                // Runs on every assignment, even when the value is unchanged. For example, set A
                // and then B, and Previous is A. Set B again, and Previous becomes B with no event
                // raised.
                PreviousBasicUserAction = _basicUserAction;

                if (_basicUserAction != value)
                {
                    _basicUserAction = value;
                    OnStorageChangedEvent();
                }
            }
        }

        public BasicUserAction PreviousBasicUserAction { get; set; }

        public bool UseLocalPreferences { get; set; }

        public string EcoFactoryLinkOutputLocation { get; set; }

        public bool CheckUniqueId { get; set; }

        public DeviceConfigurationMode ConfigurationMode { get; set; }

        public string LabelDataLocation { get; set; }

        public string FileLocation { get; set; }

        public bool DataLoggingReadDevicePropertiesEnabled { get; set; }

        public bool LabelPrintingSpecificData { get; set; }

        public bool LabelPrintingIncludeUniqueIdOfDevice { get; set; }

        public bool LabelDataEnabled { get; set; }

        public int LabelFontSize { get; set; }

        public bool LabelPrintingPrintAocCurrent { get; set; }

        public bool LabelPrintingPrintMinDimLevel { get; set; }

        public bool LabelPrintingEnablePrinter { get; set; }

        public string LabelPrintingSelectedPrinter { get; set; }

        public bool LabelPrintingPrintFeature1 { get; set; }

        public bool LabelPrintingPrintFeature2 { get; set; }

        public bool LabelPrintingPrintCustomField1 { get; set; }

        public bool LabelPrintingPrintCustomField2 { get; set; }

        public bool LabelPrintingPrintDate { get; set; }

        public bool LabelPrintingPrintDeviceUniqueId { get; set; }

        public bool LabelPrintingPrintVersion { get; set; }

        public bool LabelPrintingPrintQrCode { get; set; }

        public bool CheckdevicemodelConfig { get; set; }

        public bool MultipleSupportedInterfacesConnected { get; set; }

        public List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        /// <summary>
        /// Unlike UserAction, this setter has no equality check, so reassigning the same step still
        /// raises StorageChangedEvent.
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
                OnStorageChangedEvent();
            }
        }

        public decimal LabelWidth { get; set; }

        public decimal LabelHeight { get; set; }

        public LabelFeature LabelFeature1 { get; set; }

        public LabelFeature LabelFeature2 { get; set; }

        /// <summary>
        /// Parses a Step name and assigns it through CurrentStep, so the event fires. An unknown
        /// name throws ArgumentException. Unlike StepAndGuiMessage, it leaves the GUI message and
        /// its params unchanged.
        /// </summary>
        public void SetCurrentStep(string step)
        {
            CurrentStep = (Step)Enum.Parse(typeof(Step), step);
        }
    }
}
