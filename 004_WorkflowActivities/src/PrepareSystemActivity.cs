/*
 * Runs the startup checks of a workflow before any device is handled. It validates an algorithm
 * policy and the database, registers DALI and NFC on the shared communication manager, and picks
 * an interface and port for the chosen protocol. It then connects, logs the runtime configuration
 * and checks which workflow configuration source was chosen and what it contains. Every outcome is
 * written into the shared activity content as a step name, a GUI message tuple and an exit code.
 * The first failing check ends the run through FinishAsUnsuccessful or InvokeDone with a failure
 * purpose, and only a run that passes every check ends with SuccessPurpose.
 */
using ActivitiesInterface;
using System;
using DevLayer;
using CommLayer;
using CommLayerInterface;
using Languages;
using Languages.Resources;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DatabaseHandler;
using FeaturesHandler;
using DaliCommunicationModule;
using Utility;
using System.Collections.Generic;
using NfcCommunication;
using System.Globalization;

namespace WorkflowActivities
{
    /// <summary>
    /// Keeps no state of its own besides the activity content, which serves both as input
    /// (settings, paths, flags) and as output (current step, selected interface and port, exit
    /// code).
    /// </summary>
    public class PrepareSystemActivity : Activity
    {
        /// <summary>
        /// File name of the shipped configuration template. A workflow config path that resolves to
        /// this name inside the application's directory is rejected in RunActivity.
        /// </summary>
        private const string WF_CONFIG_TEMPLATE = "WorkflowConfig-TEMPLATE.txt";

		public override string Name { get; } = Strings.LocalizedText22997;

		/// <summary>
		/// The same content object goes to the base class and into _activityContent, so both work
		/// on one shared state.
		/// </summary>
		public PrepareSystemActivity(IPrepareSystemActivityContent activityContent, bool waitForUserInput)
			: base(activityContent, waitForUserInput)
		{
			_activityContent = activityContent;
		}

		protected override void ResetActivity()
		{
			// Puts the shown step back to PrepareSystem. Steps are always passed as the string
			// produced by Enum.GetName, never as the enum value.
			_activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.PrepareSystem));
		}

		protected override void RunActivity()
		{
            // The policy and database checks record their own step, GUI message and exit code, so
            // here the activity only has to end. The database is not checked at all when the
            // policy check fails.
            if (ValidateAlgorithmPolicy() == false)
            {
                FinishAsUnsuccessful();
                return;
            }
            if (ValidateDatabaseConnections() == false)
            {
                FinishAsUnsuccessful();
                return;
            }

            CommLayer.ICommunicationManager communicationManager = CommLayer.CommunicationManager.Instance;
            try
            {
                // Both protocols are registered whatever communication type was chosen. The DALI
                // handler gets the configured communication address and the NFC module gets the
                // debug flag.
                communicationManager.InitProtocol(CommType.Dali, DaliCommunicationModule.DaliCommunicationFactory.CreateDaliCommHandler(), _activityContent.CommunicationAddress);

                communicationManager.InitProtocol(CommType.Nfc,
                    NfcCommunicationFactory.CreateNfcCommunicationModule(_activityContent.IsDebugMode));
            }
            catch (ArgumentException)
            {
                InvokeLoggableEvent(Strings.LocalizedText22856, LoggableEventArgs.Levels.Info);
                _activityContent.LastExitCode = ExitCode.NoDeviceDetected;
                InvokeDone(new FailurePurpose());
                return;
            }

            // These are stored before the protocol switch, so they are on the content even when
            // setup later fails.
            _activityContent.CommunicationManager = communicationManager;
            _activityContent.DevLayer = DeviceLayer.GetInstance;
            _activityContent.FeaturesHandlerInitializers = new FeaturesHandlerInitializers();

            // Stays null only in the branch for a type other than DALI or NFC. That branch leaves
            // isStepCompletedSuccessfully false, so the run returns before Connect could be called
            // on a null layer.
            ICommunicationLayer commLayer = null;

            bool isStepCompletedSuccessfully = false;

			if (_activityContent.CommunicationType == CommType.Dali)
			{
				// SwitchToProtocol returns the layer for the chosen type. SetupDali and SetupNfc
				// pick an interface and port on it and write them back into the content.
				commLayer = _activityContent.CommunicationManager.SwitchToProtocol(_activityContent.CommunicationType);
				isStepCompletedSuccessfully = SetupDali(commLayer);
			}
			else if (_activityContent.CommunicationType == CommType.Nfc)
			{
				commLayer = _activityContent.CommunicationManager.SwitchToProtocol(_activityContent.CommunicationType);
				isStepCompletedSuccessfully = SetupNfc(commLayer);
			}
			else
			{
				// Neither DALI nor NFC: show the protocol settings step and, if the activity waits
				// for input, block until the user finishes.
				_activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.ProtocolSettings));

				if (WaitForUserInput)
				{
					WaitForUserToCompleteInteraction();
				}
			}

			// Termination wins over a failed setup. A terminating run ends with TerminatedPurpose
			// even when no interface was chosen.
			if (Terminating)
			{
				InvokeDone(new TerminatedPurpose());
				return;
			}

			if (isStepCompletedSuccessfully == false)
			{
				// Setup failed: show the SystemError step with the no-device exit code. When
				// waiting for input, the user must acknowledge it before the activity ends.
				InvokeLoggableEvent(Strings.LocalizedText23028, LoggableEventArgs.Levels.Info);
				_activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.SystemError));
				_activityContent.LastExitCode = ExitCode.NoDeviceDetected;
				if (WaitForUserInput)
				{
					WaitForUserToCompleteInteraction();
				}
				InvokeDone(new FailurePurpose());
				return;
			}

            // Logged only after a protocol and interface were set up, so the logged interface and
            // port are the ones SetupDali or SetupNfc wrote back.
            ShowAppRuntimeConfiguration();

            // Only an incorrect-firmware result is acted on. The modal message box shows the
            // version read from the device and, once it is dismissed, the run carries on. Other
            // connection results are not checked here.
            if (commLayer.Connect() == ConnectionResult.IncorrectFirmware)
            {
                var firmwareVersion = commLayer.GetVersion();
                MessageBox.Show(string.Format(ComponentStrings.WorkflowCore_Activity_PrepareSystemActivity_IncorrectFirmware, firmwareVersion), ComponentStrings.WorkflowCore_Activity_PrepareSystemActivity_IncorrectFirmwareTitle);
            }

            if (_activityContent.CommunicationType == CommType.Dali)
            {
                // Sent only for DALI, and only after Connect has been called.
                SendCommunitionCommand(commLayer);
            }

			if (_activityContent.ApplicationProfile == Storage.WorkflowProfile.WorkflowGui)
			{
                // A failed load of user preferences only ends the run in the GUI profile. Other
                // profiles ignore this flag.
                if (_activityContent.UserPreferencesLoadFailure)
                {
                    DisplayErrorMessageAndExit(WorkflowStrings.App_PreferencesFileLoadFailure, (ExitCode)POSTCODE.POST_GENERIC_ERROR_PRODUCTION_FLOW);
                    return;
                }
            }
            // Equal flags mean both sources or neither was chosen, so exactly one of workflow file
            // and local preferences must be set. Both flags are cleared before failing.
            if (_activityContent.ApplicationProfile == Storage.WorkflowProfile.WorkflowGui
                && _activityContent.UseWorkflowConfigFile == _activityContent.UseLocalPreferences)
            {
                _activityContent.UseWorkflowConfigFile = false;
                _activityContent.UseLocalPreferences = false;
                DisplayErrorMessageAndExit(WorkflowStrings.WorkflowConfiguration_ConfigurationChoiceError, (ExitCode)POSTCODE.POST_GENERIC_ERROR_PRODUCTION_FLOW);
                return;
            }

            // The configuration is checked for the GUI profile, and for the CLI profile only when
            // no scheduler file is given. For example, CLI with a scheduler path skips every check
            // in this block.
            bool checkWorkflowConfiguration = _activityContent.ApplicationProfile == Storage.WorkflowProfile.WorkflowGui
                || (_activityContent.ApplicationProfile == Storage.WorkflowProfile.WorkflowCli
                && string.IsNullOrEmpty(_activityContent.SchedulerFileLocation));

            if (checkWorkflowConfiguration)
            {
                // File source chosen but no file found. An empty path gives the not-provided exit
                // code. A non-empty path that does not exist gives the not-found code, with the
                // path in the message.
                if (_activityContent.UseWorkflowConfigFile && File.Exists(_activityContent.WorkflowConfigurationFileLocation) == false)
                {
                    if (string.IsNullOrEmpty(_activityContent.WorkflowConfigurationFileLocation))
                    {
                        DisplayErrorMessageAndExit(WorkflowStrings.WorkflowConfigIsNotProvided, ExitCode.WorkflowConfigIsNotProvided);
                    }
                    else
                    {
                        DisplayErrorMessageAndExit(string.Format(WorkflowStrings.WorkflowFileParser_WorkflowFileNotFound, _activityContent.WorkflowConfigurationFileLocation), ExitCode.WorkflowConfigurationFileNotFound);
                    }
                    return;
                }
                // Directory of the running assembly. When it is null, both install-folder checks
                // below are skipped.
                var workflowManagerPath = Path.GetDirectoryName(AssemblyInfo.GetAssemblyLocation());
                if (_activityContent.UseWorkflowConfigFile)
                {
                    // Both paths are compared after GetFullPath and invariant lowercasing. A
                    // relative path, or one in different case, to the template in the install
                    // directory still matches.
                    if(workflowManagerPath != null &&
                        Path.GetFullPath(_activityContent.WorkflowConfigurationFileLocation).ToLower(CultureInfo.InvariantCulture)
                        == Path.Combine(workflowManagerPath, WF_CONFIG_TEMPLATE).ToLower(CultureInfo.InvariantCulture))
                    {
                        DisplayErrorMessageAndExit(WorkflowStrings.WorkflowConfigTemplateIsUsed, ExitCode.WorkflowConfigTemplateIsUsed);
                        return;
                    }
                    // Rejects any config path whose lowercased full path contains the install
                    // directory text, which covers its subfolders. It is checked after the
                    // template test, so the template keeps its own exit code.
                    if (workflowManagerPath != null && Path.GetFullPath(_activityContent.WorkflowConfigurationFileLocation).ToLower(CultureInfo.InvariantCulture)
                        .Contains(workflowManagerPath.ToLower(CultureInfo.InvariantCulture)))
                    {
                        DisplayErrorMessageAndExit(WorkflowStrings.WorkflowConfigInstallationFolderIsUsed, ExitCode.WorkflowConfigInstallationFolderIsUsed);
                        return;
                    }
                }

                // Missing mandatory fields are reported before general validity, each with its own
                // exit code.
                if (_activityContent.WorkflowConfiguration.AllMandatoryFieldsProvided == false)
                {
                    DisplayErrorMessageAndExit(WorkflowStrings.WorkflowConfigMandatoryFieldsMissing, ExitCode.WorkflowConfigMandatoryFieldsMissing);
                    return;
                }

                if (_activityContent.WorkflowConfiguration.IsValid == false)
                {
                    // Unlike DisplayErrorMessageAndExit, this stores the configuration's own error
                    // message without an error-number prefix and sets the step before finishing.
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.ConfigFileError), _activityContent.WorkflowConfiguration.ErrorMessage);
                    _activityContent.LastExitCode = ExitCode.WorkflowInvalidConfiguration;
                    _activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.ConfigFileError));
                    FinishAsUnsuccessful();
                    return;        
                }
            }

            // Runs for every profile, even when the block above was skipped. Data logging cannot
            // be combined with configuring multiple devices, and the user acknowledges this when
            // waiting for input.
            if (_activityContent.DataLoggingEnabled && _activityContent.WorkflowConfiguration.MultipleDeviceConfiguring)
            {
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.ConfigFileError), WorkflowStrings.PrepareSystemView_DataLoggingNotSupportedWithMultiDevice.PrefixWithErrorNumber());
                _activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.ConfigFileError));
                _activityContent.LastExitCode = ExitCode.DataLoggingNotSupportedWithMultiDeviceCfg;
                if (WaitForUserInput)
                {
                    WaitForUserToCompleteInteraction();
                }
                InvokeDone(new FailurePurpose());
                return;
            }

            // Reached only when no check above has returned.
            InvokeDone(new SuccessPurpose());
		}

        /// <summary>
        /// Wraps the conversion wrapper's policy check. On failure it logs the English text of the
        /// policy error and sets the PolicyError step, GUI message and exit code. Ending the
        /// activity is left to the caller.
        /// </summary>
        private bool ValidateAlgorithmPolicy()
        {
            bool algorithmsFound = ConversionWrapper.ConversionWrapper.ValidateAlgorithmPolicy();

            if (algorithmsFound == false)
            {
                InvokeLoggableEvent(Languages.Resources.ActivitiesStrings.PrepareSystemActivity_PolicyError.GetEnglishResourceTextFromResource(), LoggableEventArgs.Levels.Info);
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.PolicyError), WorkflowStrings.PolicyErrorView_PolicyError.PrefixWithErrorNumber());
                _activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.PolicyError));
                _activityContent.LastExitCode = ExitCode.PolicyError;
            }

            return algorithmsFound;
        }

        /// <summary>
        /// Same pattern as the policy check: on failure it sets the DatabaseError step and message
        /// and the DatabaseFileMissing exit code, then returns the result for the caller to act on.
        /// </summary>
        private bool ValidateDatabaseConnections()
        {
            bool isDatabaseExists = DatabaseHandlerUtility.ValidateDatabaseConnections();

            if (isDatabaseExists == false)
            {
                InvokeLoggableEvent(Strings.LocalizedText21126, LoggableEventArgs.Levels.Info);
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.DatabaseError), WorkflowStrings.DatabaseErrorView_DatabaseError.PrefixWithErrorNumber());
                _activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.DatabaseError));
                _activityContent.LastExitCode = ExitCode.DatabaseFileMissing;
            }

            return isDatabaseExists;
        }

        /// <summary>
        /// Raises six verbose startup log events in this fixed order. Each helper only reads the
        /// content and builds text, changing nothing.
        /// </summary>
        private void ShowAppRuntimeConfiguration()
        {
            ShowCommunicationConfiguration();
            ShowMultipleInterfaceFilesConfig();
            ShowWorkflowConfiguration();
            ShowLabelPrintingConfiguration();
            ShowReadingFeaturesConfiguration();
            ShowLoggingConfiguration();
        }

        private void ShowCommunicationConfiguration()
        {
            // A single line: a label followed by communication type, interface and port, separated
            // by commas.
            var communicationConfig = string.Format("{0}: {1}, {2}, {3}", Strings.LocalizedText22898, _activityContent.CommunicationType, _activityContent.SelectedInterface, _activityContent.SelectedPort);
            InvokeLoggableEvent(communicationConfig, LoggableEventArgs.Levels.Verbose, LoggableEventArgs.Type.Startup);
        }

        private void ShowMultipleInterfaceFilesConfig()
        {
            // Each file path falls back to one shared localized text when it is null or empty, so
            // an unset file still gets a line.
            var devicesFile = $@"{Strings.LocalizedText23441}: {(string.IsNullOrEmpty(_activityContent.SupportedDevicesFileLocation) == false ? _activityContent.SupportedDevicesFileLocation : Strings.LocalizedText22255)}";
            var schedulerFile = $@"{Strings.LocalizedText22688}: {(string.IsNullOrEmpty(_activityContent.SchedulerFileLocation) == false ? _activityContent.SchedulerFileLocation : Strings.LocalizedText22255)}";
            InvokeLoggableEvent($@"{Strings.LocalizedText21532}: " +
                $@"{Environment.NewLine}{devicesFile}" +
                $@"{Environment.NewLine}{schedulerFile}", LoggableEventArgs.Levels.Verbose, LoggableEventArgs.Type.Startup);
        }

        private void ShowWorkflowConfiguration()
        {
            // The source text is one of two localized strings picked by UseLocalPreferences. Null
            // is replaced by an empty string so that the append below has something to add to.
            var workflowConfigSource = _activityContent.UseLocalPreferences ? Strings.LocalizedText23488 : Strings.LocalizedText23092;
            if (workflowConfigSource == null)
            {
                workflowConfigSource = "";
            }

            // The config file path is added only when the file source is chosen and local
            // preferences are off.
            if (_activityContent.UseLocalPreferences == false
                && _activityContent.UseWorkflowConfigFile == true)
            {
                workflowConfigSource += $@"{Environment.NewLine}{Strings.LocalizedText21532}: {_activityContent.WorkflowConfigurationFileLocation}";
            }

            // One label and value per line: the workflow configuration's flags followed by the
            // content's configuration mode and unique-id check.
            var workflowConfigValues = $@"{Strings.LocalizedText21399}{Environment.NewLine}{workflowConfigSource}" +
                $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText21297, _activityContent.WorkflowConfiguration.CheckDeviceModel)}" +
                $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText23273, _activityContent.WorkflowConfiguration.WriteAndVerify)}"  +
                $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText21164, _activityContent.WorkflowConfiguration.IdentifyAlways)}" +
                $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText21139, _activityContent.WorkflowConfiguration.MultipleDeviceConfiguring)}" +
                $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText21450, _activityContent.WorkflowConfiguration.CheckDevicePresent)}" +
                $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText21053, _activityContent.WorkflowConfiguration.CommissionAll)}" +
                $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText21086, _activityContent.WorkflowConfiguration.DaliFactoryNew)}" +
                $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText21377, _activityContent.ConfigurationMode)}" +
                $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText22571, _activityContent.CheckUniqueId)}";

            InvokeLoggableEvent(workflowConfigValues, LoggableEventArgs.Levels.Verbose, LoggableEventArgs.Type.Startup);
        }

        private void ShowLabelPrintingConfiguration()
        {
            // The on and off texts for label data and for the printer are each one of two
            // localized strings picked by the flag.
            var labelPrintingValues = Strings.LocalizedText22367 + Environment.NewLine + Strings.LocalizedText22436 + Environment.NewLine +
                string.Format("{0}{1}", Strings.LocalizedText23504, _activityContent.LabelPrintingSpecificData) +
                $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText21706, _activityContent.LabelPrintingIncludeUniqueIdOfDevice)}" +
                $@"{Environment.NewLine}{Strings.LocalizedText21688}: {(_activityContent.LabelDataEnabled ? Strings.LocalizedText21986 : Strings.LocalizedText21832)}";

            // The label data location is listed only when label data is enabled.
            if (_activityContent.LabelDataEnabled)
            {
                labelPrintingValues += $@"{Environment.NewLine}{Strings.LocalizedText22172}: {_activityContent.LabelDataLocation}";
            }

            labelPrintingValues += $@"{Environment.NewLine}{Strings.LocalizedText22357}{Environment.NewLine}";

            labelPrintingValues += $@"{Strings.LocalizedText22461}: {(_activityContent.LabelPrintingEnablePrinter ? Strings.LocalizedText21986 : Strings.LocalizedText21832)}";

            // Printer details are listed only when the printer is enabled. Both print-feature
            // lines use the same label text, followed by feature 1 and feature 2.
            if (_activityContent.LabelPrintingEnablePrinter)
            {
                labelPrintingValues += $@"{Environment.NewLine}{Strings.LocalizedText22513}: {_activityContent.LabelPrintingSelectedPrinter}"
                    + $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText22298, _activityContent.LabelPrintingPrintFeature1)}"
                    + $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText22298, _activityContent.LabelPrintingPrintFeature2)}"
                    + $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText22395, _activityContent.LabelPrintingPrintCustomField1)}"
                    + $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText22377, _activityContent.LabelPrintingPrintCustomField2)}"
                    + $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText22502, _activityContent.LabelPrintingPrintDate)}"
                    + $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText22079, _activityContent.LabelPrintingPrintDeviceUniqueId)}"
                    + $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText22179, _activityContent.LabelPrintingPrintVersion)}"
                    + $@"{Environment.NewLine}{string.Format("{0}: {1}", Strings.LocalizedText22201, _activityContent.LabelPrintingPrintQrCode)}";
            }

            InvokeLoggableEvent(labelPrintingValues, LoggableEventArgs.Levels.Verbose, LoggableEventArgs.Type.Startup);
        }

        private void ShowReadingFeaturesConfiguration()
        {
            // The selection mode is shown as one of two localized texts, depending on whether it
            // is Barcode. The barcode features location follows only in Barcode mode.
            var featureFilesConfig = $@"{Strings.LocalizedText20718}: {Environment.NewLine}{(_activityContent.FeatureFileSelectionMode == Storage.FeatureFileSelectionMode.Barcode ? Strings.LocalizedText21986 : Strings.LocalizedText21832)}";
            if (_activityContent.FeatureFileSelectionMode == Storage.FeatureFileSelectionMode.Barcode)
            {
                featureFilesConfig += $@"{Environment.NewLine}{Strings.LocalizedText21532}: {Environment.NewLine}{_activityContent.BarcodeReadingFeaturesFilesLocation}";
            }

            InvokeLoggableEvent(featureFilesConfig, LoggableEventArgs.Levels.Verbose, LoggableEventArgs.Type.Startup);
        }

        private void ShowLoggingConfiguration()
        {
            // The log file location is added only when data logging is enabled. Frequency,
            // specific data and the device-properties flag are always listed.
            var loggingConfig = $@"{Strings.LocalizedText21227}: {(_activityContent.DataLoggingEnabled ? Strings.LocalizedText21986 : Strings.LocalizedText21832)}{Environment.NewLine}";

            if (_activityContent.DataLoggingEnabled)
            {
                loggingConfig += $@"{Strings.LocalizedText21532}{Environment.NewLine}{_activityContent.DataLoggingFileLocation}{Environment.NewLine}";
            }

            loggingConfig += $@"{string.Format("{0}: {1}", Strings.LocalizedText21556, _activityContent.DataLoggingFileGenerationFrequency)}{Environment.NewLine}" +
                $@"{string.Format("{0}: {1}", Strings.LocalizedText23504, _activityContent.DataLoggingSpecificData)}{Environment.NewLine}" +
                $@"{string.Format("{0}: {1}", Strings.LocalizedText22322, _activityContent.DataLoggingReadDevicePropertiesEnabled)}";

            InvokeLoggableEvent(loggingConfig, LoggableEventArgs.Levels.Verbose, LoggableEventArgs.Type.Startup);

        }

        /// <summary>
        /// Shared exit for configuration errors. It always uses the ConfigFileError step, prefixes
        /// the message with an error number, stores the exit code and calls FinishAsUnsuccessful
        /// before setting the step.
        /// </summary>
        private void DisplayErrorMessageAndExit(string errorMessage, ExitCode exitCode)
        {
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.ConfigFileError), errorMessage.PrefixWithErrorNumber());
            _activityContent.LastExitCode = exitCode;
            FinishAsUnsuccessful();
            _activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.ConfigFileError));
        }

        /// <summary>
        /// Initialize the given communication layer.
        /// If there is only one interface, the first group with the first value will be selected.
        /// If there is more than one interface, the content of the InterfaceSelection will determine the user selection to do.
        /// </summary>
        /// <param name="layer">Selected communication layer.</param>
        /// <returns>True if everything is OK, false otherwise.</returns>
        private bool SetupDali(ICommunicationLayer layer)
        {
            // Default value.
            bool isOk = false;
            // The first two entries of FTDI.SupportedInterfaces, the second one listed first. Only
            // membership is tested later, so the order does not affect matching. ElementAt throws
            // when fewer than two entries exist.
            var supportedInterfacesList = new List<string>
            {
                CommLayerInterface.FTDI.SupportedInterfaces.ElementAt(1),
                CommLayerInterface.FTDI.SupportedInterfaces.ElementAt(0)
            };

            // Retrieve information about possible configurations from the communications layer.
            CommunicationSetting communicationSettings = layer.GetCommunicationSettings();

            // Check if there is any communication setting and if so if there are values possible.
            if (communicationSettings.Groups.Length > 0
                && communicationSettings.Groups[0].Values.Length > 0)
            {
                // Only the first value of the first group is searched, and the content's interface
                // and port are the names to match.
                isOk = PerformDaliAutoSetup(communicationSettings, supportedInterfacesList, _activityContent.SelectedInterface, _activityContent.SelectedPort);
            }

            // On success copy the communication settings for further use.
            if (isOk)
            {
                // Settings go back to the layer only on success. On failure the layer keeps the
                // settings it had.
                layer.SetCommunicationSettings(communicationSettings);
            }

            return isOk;
        }

        /// <param name="settings">
        ///  In each group of this block the first value with the first item will be selected.
        /// </param>
        private bool PerformDaliAutoSetup(CommunicationSetting settings,
                          List<string> supportedInterfaceTypes,
                                string interfaceUsed, string portUsed)
        {
            var isOk = false;

            // Each item here is an interface type, and the Items of its first sub-item are that
            // interface's ports.
            ItemValue[] availableValues = settings.Groups[0].Values[0].Items;

            for (var i = 0; i < availableValues.Length; i++)
            {
                var interfaceType = availableValues[i];
                // Skips interface types that are not in the supported list and those whose first
                // sub-item has no ports.
                if (supportedInterfaceTypes.Contains(interfaceType.Value) == false
                    || interfaceType.Items[0].Items.Length == 0)
                {
                    continue;
                }

                // The name to match is the port, or the interface name when the port is empty.
                // When both are empty, no matching is tried and the fallback below is used.
                var interfaceOrport = portUsed;
                if (string.IsNullOrEmpty(interfaceOrport))
                {
                    interfaceOrport = interfaceUsed;
                }

                if (string.IsNullOrEmpty(interfaceOrport) == false)
                {
                    settings.Groups[0].Values[0].ChosenValue = interfaceType;
                    foreach (var value in interfaceType.Items[0].Items)
                    {
                        // Case-insensitive invariant comparison, so a stored "com4" matches a port
                        // named "COM4". The first match wins.
                        if (value.Name.ToLower(CultureInfo.InvariantCulture).Equals(interfaceOrport.ToLower(CultureInfo.InvariantCulture)))
                        {
                            interfaceType.Items[0].ChosenValue = value;
                            break;
                        }
                    }

                    // A match ends the loop with this interface and port written back to the
                    // content.
                    if (interfaceType.Items[0].ChosenValue != null)
                    {
                        _activityContent.SelectedInterface = interfaceType.Name;
                        _activityContent.SelectedPort = interfaceType.Items[0].ChosenValue.Name;
                        isOk = true;
                        break;
                    }
                }

                // No match, or nothing to match: fall back to the first port, with a verbose log
                // note when there were several to choose from.
                if (interfaceType.Items[0].Items.Length > 1)
                {
                    InvokeLoggableEvent(Strings.LocalizedText22948, LoggableEventArgs.Levels.Verbose);
                }

                // The loop is not left here, so a later supported interface with ports overwrites
                // this choice. With supported types B then C and no match, C and its first port
                // end up selected.
                settings.Groups[0].Values[0].ChosenValue = interfaceType;
                settings.Groups[0].Values[0].ChosenValue.Items[0].ChosenValue = settings.Groups[0].Values[0].ChosenValue.Items[0].Items[0];
                _activityContent.SelectedInterface = interfaceType.Name;
                _activityContent.SelectedPort = interfaceType.Items[0].ChosenValue.Name;
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Initialize the given communication layer.
        /// If there is only one interface, the first group with the first value will be selected.
        /// If there is more than one interface, the content of the InterfaceSelection will determine the user selection to do.
        /// </summary>
        /// <param name="layer">Selected communication layer.</param>
        /// <returns>True if everything is OK, false otherwise.</returns>
        private bool SetupNfc(ICommunicationLayer layer)
        {
            // Default value.
            bool isOk = false;

            // Retrieve information about possible configurations from the communications layer.
            CommunicationSetting communicationSettings = layer.GetCommunicationSettings();

            // Check if there is any communication setting and if so if there are values possible.
            if (communicationSettings.Groups.Length > 0
                && communicationSettings.Groups[0].Values.Length > 0)
            {
                // On AutoSetup every single group will be handled with the first value detected and the first item on every value.
                if (_activityContent.SelectedInterface == Strings.NotFound)
                {
                    // Auto mode: take the first interface whose name is not NotFound. No port is
                    // chosen and SelectedPort keeps its value.
                    ItemValue[] availableValues = communicationSettings.Groups[0].Values[0].Items;
                    for (int i = 0; i < availableValues.Length; i++)
                    {
                        ItemValue interfaceType = availableValues[i];
                        if (interfaceType.Name.Equals(Strings.NotFound) == false)
                        {
                            communicationSettings.Groups[0].Values[0].ChosenValue = interfaceType;
                            _activityContent.SelectedInterface = interfaceType.Name;
                            isOk = true;
                            break;
                        }
                    }
                }
                else
                {
                    // Named mode: try each interface that has sub-items and pick the port whose
                    // name matches SelectedPort case-insensitively. The first interface with a
                    // match wins.
                    ItemValue[] values = communicationSettings.Groups[0].Values[0].Items;
                    for (int i = 0; i < values.Length; i++)
                    {
                        ItemValue value = values[i];
                        if (value.Items != null)
                        {
                            // The group's chosen value moves to each candidate in turn, even ones
                            // that end without a matching port.
                            communicationSettings.Groups[0].Values[0].ChosenValue = value;
                            foreach (ItemValue item in value.Items[0].Items)
                            {
                                if (item.Name.ToLower(CultureInfo.InvariantCulture).Equals(_activityContent.SelectedPort.ToLower(CultureInfo.InvariantCulture)))
                                {
                                    value.Items[0].ChosenValue = item;
                                    break;
                                }
                            }

                            // A matched port writes the interface and port names back to the
                            // content. Without any match, isOk stays false.
                            if (value.Items[0].ChosenValue != null)
                            {
                                _activityContent.SelectedInterface = value.Name;
                                _activityContent.SelectedPort = value.Items[0].ChosenValue.Name;
                                isOk = true;
                                break;
                            }
                        }
                    }
                }
            }

            // On success copy the communication settings for further use.
            if (isOk)
            {
                // As for DALI, the settings are handed to the layer only when an interface was
                // chosen.
                layer.SetCommunicationSettings(communicationSettings);
            }

            return isOk;
        }

        private void SendCommunitionCommand(ICommunicationLayer layer)
        {
            // Only called for DALI after Connect. The command code and the one-byte payload are
            // passed to the layer as they stand.
            layer.SendControlCommand(14, new byte[1] { 1 });
        }

        /// <summary>
        /// Shared activity state, read for every setting and written for every result by the
        /// methods above.
        /// </summary>
        private readonly IPrepareSystemActivityContent _activityContent;
    }
}
