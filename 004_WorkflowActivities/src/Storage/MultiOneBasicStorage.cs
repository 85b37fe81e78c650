namespace WorkflowActivities.Storage
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using ActivitiesInterface;
  using CommLayer;
  using CommLayerInterface;
  using DevLayer;
  using DeviceLayerInterface;
  using FeaturesHandler;
  using FeaturesHandler.MasterFeatureHandler;
  using FeatureGenerics.FileHandler;
  using FeatureGenerics.DataHandler;
  using NetworkLayout;
  using Traceability.Activity;
  using Utility;
  using WorkflowActivities.Generic;
  using WorkflowActivities.MultiOneBasic;
  using WorkflowActivities.Workflow;
  using WorkflowDataHandler;

  /// <summary>
  /// Data storage for Multi One Basic workflow
  /// </summary>
  public class MultiOneBasicStorage :
    IPrepareBasicSystemActivityContent,
    IActivityContent,
    FeaturesHandler.Activity.ICreateAocFeatureActivityContent,
    IChooseActionActivityContent,
    FeaturesHandler.Activity.IInitializeFeaturesToWriteActivityContent,
    IStopActivityContent,
    IMultiOneBasicStopActivityContent,
    DevLayer.Activity.IInitializeFinalizeCommunicationActivityContent,
    DevLayer.Activity.IIdentifyDeviceActivityContent,
    Security.Activity.IHandleOwpActivityContent,
    DevLayer.Activity.IAccessLevelActivityContent,
    IWaitForConnectedDeviceActivityContent,
    DevLayer.Activity.IWaitForDeviceActivityBaseContent,
    FeaturesHandler.Activity.IReadAocValueActivityContent,
    ITraceabilityActivityContent,
    FeaturesHandler.Activity.ISetFeatureWriteFlagsActivityContent,
    FeaturesHandler.Activity.IWriteFeatureDataActivityContent,
    FeaturesHandler.Activity.IVerifyFeatureDataActivityContent,
    IGetDevicePropertiesActivityContent
  {
    /// <summary>
    /// Kept in a field so the setter can detect a real change before it raises
    /// CommunicationManagerChangedEvent.
    /// </summary>
    private ICommunicationManager _communicationManager;

    private Step _currentStep;

    private UserAction _userAction;

    /// <summary>
    /// Set only through StepAndGuiMessage or StepAndGuiMessageParams, so the message always changes
    /// together with the step.
    /// </summary>
    private string _guiMessage;

    /// <summary>
    /// Kept in a field so the setter can record the earlier value in PreviousBasicUserAction.
    /// </summary>
    private BasicUserAction _basicUserAction;

    #region ITraceabilityActivityContent

    /// <summary>
    /// DataLoggingReadDevicePropertiesEnabled
    /// </summary>
    public bool DataLoggingReadDevicePropertiesEnabled { get; set; }

    #endregion // ITraceabilityActivityContent

    #region IGetDevicePropertiesActivityContent

    /// <summary>
    /// The device props
    /// </summary>
    public IDevice ReadDevice { get; set; }

    /// <summary>
    /// Gets or sets the device where features are being written to
    /// </summary>
    public IDevice WriteDevice { get; set; }
    #endregion // IGetDevicePropertiesActivityContent

    #region Label printing

    /// <summary>
    /// LabelPrintingIncludeUniqueIdOfDevice
    /// </summary>
    public bool LabelPrintingIncludeUniqueIdOfDevice { get; set; }

    /// <summary>
    /// LabelPrintingPrintDeviceUniqueId
    /// </summary>
    public bool LabelPrintingPrintDeviceUniqueId { get; set; }

    /// <summary>
    /// LabelPrintingPrintQrCode
    /// </summary>
    public bool LabelPrintingPrintQrCode { get; set; }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="MultiOneBasicStorage"/> class.
    /// </summary>
    public MultiOneBasicStorage()
    {
      // Only these three collections start empty. DeviceFeatures, FeaturesWrittenToDevice and
      // ConvertedFeatureConfigFileData stay null until assigned.
      this.UnsupportedDevices = new Dictionary<string, string>();
      this.InvalidDirtyBitsMemoryBanks = new List<ushort>();
      this.UniqueDeviceIds = new List<string>();
    }

    /// <summary>
    /// Occurs when [storage changed event].
    /// </summary>
    public event EventHandler StorageChangedEvent;

    /// <summary>
    /// Occurs when [communication manager changed event].
    /// </summary>
    public event EventHandler CommunicationManagerChangedEvent;

    /// <summary>
    /// Gets or sets the last exit code.
    /// </summary>
    /// <value>
    /// The last exit code.
    /// </value>
    public ExitCode LastExitCode { get; set; }

    /// <summary>
    /// Gets or sets the user action.
    /// </summary>
    /// <value>
    /// The user action.
    /// </value>
    public UserAction UserAction
    {
      get
      {
        return this._userAction;
      }

      // The change event is raised only when the value actually differs, so repeated identical
      // assignments stay silent.
      set
      {
        if (this._userAction != value)
        {
          this._userAction = value;
          this.OnStorageChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [earlier activity failed].
    /// </summary>
    /// <value>
    /// true if [earlier activity failed]; otherwise, false.
    /// </value>
    public bool EarlierActivityFailed { get; set; }

    /// <summary>
    /// Gets or sets the feature config file data.
    /// </summary>
    /// <value>
    /// The feature config file data.
    /// </value>
    public SaveData FeatureConfigFileData { get; set; }

    /// <summary>
    /// Gets or sets the oem write protection.
    /// </summary>
    /// <value>
    /// The oem write protection.
    /// </value>
    public OemWriteProtection OemWriteProtection { get; set; }

    /// <summary>
    /// Gets or sets the communication manager.
    /// </summary>
    /// <value>
    /// The communication manager.
    /// </value>
    public ICommunicationManager CommunicationManager
    {
      get
      {
        return this._communicationManager;
      }

      // Compared by reference. Assigning the same manager again raises no event; assigning null
      // after a manager raises one.
      set
      {
        if (this._communicationManager != value)
        {
          this._communicationManager = value;
          this.OnCommunicationManagerChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value of invalid dirty bits memory banks.
    /// </summary>
    /// <value>
    /// Value of invalid dirty bits memory banks.
    /// </value>
    public List<ushort> InvalidDirtyBitsMemoryBanks { get; set; }

    /// <summary>
    /// Gets the collected FeatureInfo structs of the first device.
    /// </summary>
    /// <value>
    /// FeatureInfo list.
    /// </value>
    public List<IFeatureInfo> FeatureInfos
    {
      // Only the first entry of DeviceFeatures is used; Dictionary enumeration order is not
      // guaranteed, so with several devices the chosen one is not defined by this code. A new list
      // is built on each read, so changes to it are not stored. DeviceFeatures is not set in the
      // constructor, and Any() throws while it is still null.
      get
      {
        List<IFeatureInfo> retval = new List<IFeatureInfo>();

        // With no device entries the result is an empty list rather than null.
        if (!this.DeviceFeatures.Any())
        {
          return retval;
        }

        KeyValuePair<IDevice, LinkedList<IMasterFeatureHandler>> deviceFeatures = this.DeviceFeatures.First();

        foreach (IMasterFeatureHandler masterFeatureHandler in deviceFeatures.Value)
        {
          retval.AddRange(masterFeatureHandler.FeatureInfos);
        }

        return retval;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the device is connected or not.
    /// </summary>
    public bool DeviceConnected { get; set; }

    /// <summary>
    /// Gets or sets the device layer
    /// </summary>
    /// <value>
    /// The device layer
    /// </value>
    public IDeviceLayer DevLayer { get; set; }

    /// <summary>
    /// Gets or sets value of Aoc value to write.
    /// </summary>
    /// <value>
    /// Aoc value to write.
    /// </value>
    public uint? AocValueToWrite { get; set; }

    /// <summary>
    /// Gets or sets value of light level to write.
    /// </summary>
    /// <value>
    /// Light level to write.
    /// </value>
    public int? LightLevelToWrite { get; set; }

    /// <summary>
    /// Gets a value indicating whether [commission all].
    /// </summary>
    /// <value>
    /// <c>true</c> if [commission all]; otherwise, <c>false</c>.
    /// </value>
    public bool CommissionAll
    {
      // Reads through WorkflowConfiguration, which the constructor does not set; reading this
      // before it is assigned throws NullReferenceException. The same holds for WriteAndVerify and
      // MultipleDeviceConfiguring.
      get { return this.WorkflowConfiguration.CommissionAll; }
    }

    /// <summary>
    /// Gets the gui message.
    /// </summary>
    /// <value>
    /// The gui message.
    /// </value>
    public string GuiMessage
    {
      get
      {
        return this._guiMessage;
      }
    }

    /// <summary>
    /// Gets the gui message parameters.
    /// </summary>
    /// <value>
    /// The gui message parameters.
    /// </value>
    public object[] GuiMessageParams { get; set; }

    /// <summary>
    /// Gets WriteAndVerify value.
    /// </summary>
    /// <value>
    /// Write and Verify.
    /// </value>
    public bool WriteAndVerify
    {
      get
      {
        return this.WorkflowConfiguration.WriteAndVerify;
      }
    }

    /// <summary>
    /// Gets or sets the step and GUI message.
    /// </summary>
    /// <value>
    /// The step and GUI message.
    /// </value>
    public Tuple<string, string> StepAndGuiMessage
    {
      get
      {
        // Enum.GetName returns null if _currentStep holds a value with no Step member name, so
        // Item1 can be null here.
        return new Tuple<string, string>(Enum.GetName(typeof(Step), this._currentStep), this._guiMessage);
      }

      // Replaces step and message together and clears GuiMessageParams to an empty array, so
      // parameters left by an earlier step are never formatted into the new message. Listeners are
      // notified once, after both fields are set. Enum.Parse throws on a name that is not a Step
      // member and on a null name, and then nothing is changed.
      set
      {
        this._currentStep = (Step)Enum.Parse(typeof(Step), value.Item1);
        this._guiMessage = value.Item2;
        this.GuiMessageParams = new object[0];
        this.OnStorageChanged();
      }
    }

    /// <summary>
    /// Gets or sets the step and Gui message parameters.
    /// </summary>
    /// <value>Step and Gui message parameters.</value>
    public Tuple<string, string, object[]> StepAndGuiMessageParams
    {
      get
      {
        return new Tuple<string, string, object[]>(Enum.GetName(typeof(Step), this._currentStep), this._guiMessage, this.GuiMessageParams);
      }

      // Unlike StepAndGuiMessage, this setter stores the given parameter array as passed,
      // including null. All three values are assigned before the single change notification, so a
      // listener never sees a new step with the old message.
      set
      {
        this._currentStep = (Step)Enum.Parse(typeof(Step), value.Item1);
        this.GuiMessageParams = value.Item3;
        this._guiMessage = value.Item2;
        this.OnStorageChanged();
      }
    }

    /// <summary>
    /// Gets or sets the features written to device.
    /// </summary>
    /// <value>
    /// The features written to device.
    /// </value>
    public List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

    /// <summary>
    /// Gets or sets the unsupported devices.
    /// </summary>
    /// <value>
    /// The unsupported devices.
    /// </value>
    public Dictionary<string, string> UnsupportedDevices { get; set; }

    /// <summary>
    /// Gets or sets the unique device ids read so far
    /// </summary>
    /// <value>
    /// The unique device id(s).
    /// </value>
    public List<string> UniqueDeviceIds { get; set; }

    /// <summary>
    /// Gets or sets the device features.
    /// </summary>
    public Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

    /// <summary>
    /// Gets or sets the feature readers/initializers.
    /// </summary>
    public IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this should read the AocValue.
    /// </summary>
    public bool ShouldReadAocValue { get; set; }

    /// <summary>
    /// Gets or sets value of node info.
    /// </summary>
    /// <value>
    /// Node info value.
    /// </value>
    public INodeInfo NodeInfo { get; set; }

    /// <summary>
    /// Gets or sets value of communication type.
    /// </summary>
    /// <value>
    /// Communication type.
    /// </value>
    public CommType CommunicationType { get; set; }

    /// <summary>
    /// Gets a value of multiple device configuring.
    /// </summary>
    /// <value>
    /// Value of MultipleDeviceConfiguring.
    /// </value>
    public bool MultipleDeviceConfiguring
    {
      get
      {
        return this.WorkflowConfiguration.MultipleDeviceConfiguring;
      }
    }

    /// <summary>
    /// Gets or sets the batch progress.
    /// </summary>
    public uint BatchProgress { get; set; }

    /// <summary>
    /// Gets or sets the selected interface.
    /// </summary>
    public string SelectedInterface { get; set; }

    /// <summary>
    /// Gets or sets the selected port.
    /// </summary>
    public string SelectedPort { get; set; }

    /// <summary>
    /// Gets or sets the supported devices collection.
    /// </summary>
    public SupportedDevicesCollection SupportedDevicesCollection { get; set; }

    /// <summary>
    /// Gets or sets the communication address.
    /// </summary>
    public byte? CommunicationAddress { get; set; }

    /// <summary>
    /// Gets or sets the workflow configuration.
    /// </summary>
    public WorkflowConfiguration WorkflowConfiguration { get; set; }

    /// <summary>
    /// Gets or sets the read aoc value.
    /// </summary>
    /// <value>
    /// The read aoc value.
    /// </value>
    public int ReadAocValue { get; set; }

    /// <summary>
    /// Gets or sets the basic user action.
    /// </summary>
    /// <value>
    /// The basic user action.
    /// </value>
    public BasicUserAction BasicUserAction
    {
      get
      {
        return this._basicUserAction;
      }

      // PreviousBasicUserAction is overwritten on every assignment, even when the new value equals
      // the current one. Setting the same action twice therefore makes the previous action equal
      // to the current one, while no change event is raised.
      set
      {
        this.PreviousBasicUserAction = this._basicUserAction;
        if (this._basicUserAction != value)
        {
          this._basicUserAction = value;
          this.OnStorageChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the previous basic user action.
    /// </summary>
    /// <value>The previous basic user action.</value>
    public BasicUserAction PreviousBasicUserAction { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [use local preferences].
    /// </summary>
    public bool UseLocalPreferences { get; set; }

    /// <summary>
    /// Gets or sets the eco factory link output location.
    /// </summary>
    public string EcoFactoryLinkOutputLocation { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether check unique id.
    /// </summary>
    public bool CheckUniqueId { get; set; }

    /// <summary>
    /// Gets or sets value of device configuration mode.
    /// </summary>
    /// <value>
    /// Device configuration mode.
    /// </value>
    public DeviceConfigurationMode ConfigurationMode { get; set; }

    /// <summary>
    /// Gets or sets file location.
    /// </summary>
    /// <value>
    /// File location.
    /// </value>
    public string FileLocation { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether check device model config.
    /// </summary>
    /// <value>
    /// true if check device model config; otherwise, false.
    /// </value>
    public bool CheckdevicemodelConfig { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [multiple supported interfaces connected].
    /// </summary>
    /// <value>
    /// <c>true</c> if [multiple supported interfaces connected]; otherwise, <c>false</c>.
    /// </value>
    public bool MultipleSupportedInterfacesConnected { get; set; }

    /// <summary>
    /// Gets or sets the feature configuration data after conversion
    /// </summary>
    public List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

    /// <summary>
    /// Gets or sets value of current step.
    /// </summary>
    /// <value>
    /// Current step.
    /// </value>
    public Step CurrentStep
    {
      get
      {
        return this._currentStep;
      }

      // Raises the change event on every assignment, even when the step does not change, unlike
      // UserAction and BasicUserAction.
      set
      {
        this._currentStep = value;
        this.OnStorageChanged();
      }
    }

    /// <summary>
    /// Set current step value.
    /// </summary>
    /// <param name="step">
    /// The step.
    /// </param>
    public void SetCurrentStep(string step)
    {
      // Throws for a null name or a name that is not a Step member; the current step is left
      // unchanged in that case.
      this.CurrentStep = (Step)Enum.Parse(typeof(Step), step);
    }

    /// <summary>
    /// Called when [communication manager changed].
    /// </summary>
    private void OnCommunicationManagerChanged()
    {
      // The delegate is copied to a local first, so a handler removed on another thread between
      // the null check and the call cannot cause a NullReferenceException.
      EventHandler eventHandler = this.CommunicationManagerChangedEvent;
      if (eventHandler == null)
      {
        return;
      }

      eventHandler(this, EventArgs.Empty);
    }

    /// <summary>
    /// Called when [storage changed].
    /// </summary>
    private void OnStorageChanged()
    {
      // Same local copy as in OnCommunicationManagerChanged. Handlers run on the caller's thread,
      // inside the property setter.
      EventHandler eventHandler = this.StorageChangedEvent;
      if (eventHandler == null)
      {
        return;
      }

      // A new EventArgs instance is passed here, while the communication manager event uses
      // EventArgs.Empty. Listeners get no payload from either, so they have to read the state back
      // from the storage.
      eventHandler(this, new EventArgs());
    }
  }
}
