/*
 * Prepares the NFC communication path before later workflow steps run. It checks the algorithm
 * policy and the database connections, then lists the devices and converters reported by an NFC
 * communication handler and picks one supported interface and its port. It then initialises the
 * communication manager for NFC, matches the chosen port in the layer's settings and connects.
 * Results and shared objects are written to the activity content, which later steps and the GUI
 * read, and every path ends with a success, retry, failure or terminated purpose or an
 * unsuccessful finish. When the user must act, the content receives a step name plus a SystemStep
 * code, and the run may block for the answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using ConversionWrapper;
using FeaturesHandler;
using DeviceLayer;
using Languages;
using DatabaseHandler;
using ConversionWrapper.Basic;
using NfcCommunication;
using CommLayerInterface.Constraints;
using CommLayerInterface.Constraints.ConstraintEvaluators;
using CommLayerInterface.Constraints.ConstraintEvaluators.ValidatorEvaluators;
using CommLayerInterface.Exceptions;

namespace WorkflowActivities.MultiOneBasic
{
    /// <summary>
    /// Single-run activity; the handler built in the constructor is used both to list interfaces
    /// and to initialise the NFC protocol, so both views come from the same settings source.
    /// </summary>
    public class PrepareBasicSystemActivity : Activity
    {
        #region Constants

        private const string ZENTEVIK_SIMPLESET_INTERFACE = "LCN9600";
        private const string ZENTEVIK_LCN9620_INTERFACE = "LCN9620";
        private const string ZENTEVIK_LCN9630_INTERFACE = "LCN9630";

        #endregion

        #region Members

        /// <summary>
        /// State shared with the rest of the workflow: it receives the selected port and interface,
        /// the communication manager, the device layer and the current step name.
        /// </summary>
        private readonly IPrepareBasicSystemActivityContent _activityContent;

        #endregion

        #region Constructor

        /// <summary>
        /// Prepare system - opening communnication layer, file and device layers
        /// </summary>
        /// <param name="activityContent">The activity content.</param>
        public PrepareBasicSystemActivity(IPrepareBasicSystemActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            Name = Strings.LocalizedText22811;
            _activityContent = activityContent;


            // GetAvailableInterfaces reads this handler's Settings and InitProtocol receives the
            // same object, so any replacement through the internal setter must happen before
            // RunActivity.
            CommunicationHandler = NfcCommunicationFactory.CreateNfcCommunicationModule(true);
        }

        #endregion

        #region Properties

        public override string Name { get; }
        internal ICommHandler CommunicationHandler { get; set; }

        #endregion

        #region Overrides of Activity

        /// <summary>
        /// Reset the activity execution.
        /// </summary>
        protected override void ResetActivity()
        {
            // The step is stored as the enum member's name text, so a rerun starts again from
            // Start.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareBasicSystemActivityStep), PrepareBasicSystemActivityStep.Start));
        }

        /// <summary>
        /// Do the activity work.
        /// Performing the actual working step of the activity by opening , the communication layer, file and device layers.
        /// Called between Start, and Pause\End.
        /// </summary>
        protected override void RunActivity()
        {
            // The body executes once; each failure path returns early after signalling done, and
            // the success path falls through the false condition.
            do
            {
                // Both checks set their own GUI step before returning false, so the caller only
                // has to finish.
                if (!ValidateAlgorithmPolicy())
                {
                    FinishAsUnsuccessful();
                    return;
                }

                if (!ValidateDatabaseConnections())
                {
                    FinishAsUnsuccessful();
                    return;
                }

                // Must run before the layer is used: it sets MultipleSupportedInterfacesConnected
                // and fills SelectedPort and SelectedInterface, which ValidateCommLayerSettings
                // later matches against.
                ChoosePortAndInterface();

                _activityContent.CommunicationType = CommType.NFC;
                ICommunicationManager communicationManager = CommunicationManager.Instance;

                try
                {
                    // An ArgumentException here is logged and reported as failure without setting
                    // a GUI step; other exceptions propagate to the caller.
                    communicationManager.InitProtocol(CommType.NFC, CommunicationHandler, null);
                }
                catch (ArgumentException)
                {
                    InvokeLoggableEvent(Strings.LocalizedText22856, LoggableEventArgs.Levels.Info);
                    InvokeDone(new FailurePurpose());
                    return;
                }

                // Stored only after initialisation returned, so later steps never receive a
                // manager whose NFC protocol failed to start.
                _activityContent.CommunicationManager = communicationManager;

                _activityContent.DevLayer = DevLayer.DeviceLayer.GetInstance;
                _activityContent.FeaturesHandlerInitializers = new FeaturesHandlerInitializers();
                
                // With more than one supported entry the activity does not pick one; it asks the
                // user and ends this run with retry or failure, never success.
                if (_activityContent.MultipleSupportedInterfacesConnected)
                {
                    InvokeLoggableEvent(Strings.LocalizedText22230, LoggableEventArgs.Levels.Info);

                    _activityContent.StepAndGuiMessage =
                    new Tuple<string, string>(Enum.GetName(typeof(PrepareBasicSystemActivityStep), PrepareBasicSystemActivityStep.ChooseInterface),
                        ((int)SystemStep.SelectInterface).ToString());

                    _activityContent.SetCurrentStep(
                        Enum.GetName(typeof (PrepareBasicSystemActivityStep),
                            PrepareBasicSystemActivityStep.ChooseInterface));

                    if (WaitForUserInput)
                    {
                        WaitForUserToCompleteInteraction();
                    }
                    // If WaitForUserInput is false, no wait happens and whatever UserAction
                    // already holds decides between retry and failure.
                    if (_activityContent.UserAction == ActivityUserAction.Retry)
                    {
                        InvokeDone(new RetryPurpose());
                        return;
                    }
                    InvokeDone(new FailurePurpose());
                    return;
                }

                ICommunicationLayer commLayer = _activityContent.CommunicationManager.SwitchToProtocol(
                    _activityContent.CommunicationType);

                // True only when the selected port was found under a device and the settings were
                // written back to the layer.
                bool allowSecondCheck = ValidateCommLayerSettings(commLayer);

                // Checked after the settings work, so a termination request wins over both the
                // protocol-change prompt and connecting.
                if (Terminating)
                {
                    InvokeDone(new TerminatedPurpose());
                    return;
                }

                // No matching port: the user is shown the protocol-change step, with the same
                // retry-or-failure outcome as the interface prompt.
                if (!allowSecondCheck)
                {
                    InvokeLoggableEvent(Strings.LocalizedText23028, LoggableEventArgs.Levels.Info);

                    _activityContent.StepAndGuiMessage =
                    new Tuple<string, string>(Enum.GetName(typeof(PrepareBasicSystemActivityStep), PrepareBasicSystemActivityStep.ProtocolChange),
                        ((int)SystemStep.ProtocolChanged).ToString());

                    _activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareBasicSystemActivityStep), PrepareBasicSystemActivityStep.ProtocolChange));

                    if (WaitForUserInput)
                    {
                        WaitForUserToCompleteInteraction();
                    }
                    if (_activityContent.UserAction == ActivityUserAction.Retry)
                    {
                        InvokeDone(new RetryPurpose());
                        return;
                    }
                    InvokeDone(new FailurePurpose());
                    return;
                }

                // Connects only after ValidateCommLayerSettings has applied the matched settings.
                commLayer.Connect();

                InvokeDone(new SuccessPurpose());
            } while (false);
        }

        #endregion

        #region Private methods

        private bool ValidateAlgorithmPolicy()
        {
            if (ConversionWrapper.ConversionWrapper.ValidateAlgorithmPolicy())
            {
                return true;
            }

            // The log text comes from the English resource rather than a localized string.
            InvokeLoggableEvent(Languages.Languages.GetEnglishResourceTextFromResource(Constants.STR_SELECT_PROTOCOL_INTERFACE_TITLE), LoggableEventArgs.Levels.Info);

            // The tuple pairs the step's enum name with the SystemStep value's number as a string,
            // for the GUI to pick its message.
            _activityContent.StepAndGuiMessage =
            new Tuple<string, string>(Enum.GetName(typeof(PrepareBasicSystemActivityStep), PrepareBasicSystemActivityStep.AlgorithmPolicyMissing),
                ((int)SystemStep.AlgorithmPolicyMissing).ToString());

            _activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareBasicSystemActivityStep), PrepareBasicSystemActivityStep.AlgorithmPolicyMissing));

            return false;
        }


        private bool ValidateDatabaseConnections()
        {
            // Same pattern as the policy check: on failure the DatabaseNotAvailable step and
            // message are set, and the caller finishes.
            bool valid = DatabaseHandler.DatabaseHandlerUtility.ValidateDatabaseConnections();
            if (!valid)
            {
                InvokeLoggableEvent(Strings.LocalizedText21126, LoggableEventArgs.Levels.Info);

                _activityContent.StepAndGuiMessage =
                new Tuple<string, string>(Enum.GetName(typeof(PrepareBasicSystemActivityStep), PrepareBasicSystemActivityStep.DatabaseNotAvailable),
                    ((int)SystemStep.DatabaseNotAvailable).ToString());

                _activityContent.SetCurrentStep(Enum.GetName(typeof(PrepareBasicSystemActivityStep), PrepareBasicSystemActivityStep.DatabaseNotAvailable));
            }
            return valid;
        }

        private void ChoosePortAndInterface()
        {
            Dictionary<string, string> availInterfaces = GetAvailableInterfaces();
            // Counts converters, not devices: keys are converter names and values their device
            // name, so one supported device with two converters already gives 2 and triggers the
            // user choice.
            int supportedCount = availInterfaces.Count(x => x.Value == Constants.LSL_INTERFACE || x.Value == Constants.SIMPLESET_NIGHT_AMBIEN_LEGACY_LUMINOTECHNIC_V2);
            if (supportedCount > 1)
            {
                _activityContent.MultipleSupportedInterfacesConnected = true;
                return;
            }

            _activityContent.MultipleSupportedInterfacesConnected = false;

            if (supportedCount == 1)
            {
                // Exactly one supported entry: its key becomes the port and its value the
                // interface.
                KeyValuePair<string, string> pair = availInterfaces.First(x => x.Value == Constants.LSL_INTERFACE || x.Value == Constants.SIMPLESET_NIGHT_AMBIEN_LEGACY_LUMINOTECHNIC_V2);

                _activityContent.SelectedPort = pair.Key;
                _activityContent.SelectedInterface = pair.Value;
            }
            else
            {
                // No supported entry: both selections are cleared.
                _activityContent.SelectedInterface = string.Empty;
                _activityContent.SelectedPort = string.Empty;
            }
        }
        private Dictionary<string, string> GetAvailableInterfaces()
        {
            Dictionary<string, string> ports = new Dictionary<string, string>();
            CommunicationSetting settings = CommunicationHandler.Settings;
            // Missing or empty groups yield an empty map, which ChoosePortAndInterface treats as
            // no supported interface.
            if (settings?.Groups == null || !settings.Groups.Any() ||
                settings.Groups[0].Values == null || !settings.Groups[0].Values.Any())
            {
                return ports;
            }

            // Only the first value of the first group is read; each item is a device whose first
            // child holds its converters.
            ItemValue[] iv = settings.Groups[0].Values[0].Items;
            foreach (var device in iv)
            {
                // The "No device" entry has no converter list and maps to itself.
                if (device.Name == "No device")
                {
                    ports.Add(device.Name, device.Name);

                    continue;
                }

                ItemValue[] devices = device.Items[0].Items;

                foreach (var converter in devices)
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key, so the same
                    // converter name under two devices stops the enumeration.
                    ports.Add(converter.Name, device.Name);
                }
            }

            return ports;
        }

        /// <summary>
        /// </summary>
        /// <returns>
        /// true = A port matching the selected port was found and the settings have been applied.
        /// false = No matching port was found.
        /// </returns>
        private bool ValidateCommLayerSettings(CommLayer.ICommunicationLayer layer)
        {
            bool configSet = false;
            CommunicationSetting settings = layer.GetCommunicationSettings();

            // Matching runs only for the two interface values named here; any other selection
            // leaves configSet false and leads to the protocol-change prompt.
            if (settings.Groups.Length != 0 && settings.Groups[0].Values.Length != 0 &&
                (_activityContent.SelectedInterface == Constants.ZENTEVIK_SIMPLESET_INTERFACE ||
                 _activityContent.SelectedInterface == Constants.NO_INTERFACE))
            {
                ItemValue[] itemValues = settings.Groups[0].Values[0].Items;
                int tempLen = itemValues.Length;

                for (int temp = 0; temp < tempLen; ++temp)
                {
                    ItemValue itemValueAtTempIndex = itemValues[temp];

                    // Items without children are skipped, since there is no converter list to
                    // search.
                    if (itemValueAtTempIndex.Items == null)
                    {
                        continue;
                    }

                    // The device is chosen before its port is known; if no port matches, this
                    // choice stays only in the local settings, which are not written back.
                    settings.Groups[0].Values[0].ChosenValue = itemValueAtTempIndex;

                    ItemValue[] subItemValues = itemValueAtTempIndex.Items[0].Items;
                    int subItemValuesLen = subItemValues.Length;

                    for (int subItemValue = 0;
                        subItemValue < subItemValuesLen;
                        ++subItemValue)
                    {
                        // Names compare case-insensitively under the invariant culture, so "com3"
                        // matches "COM3".
                        if (subItemValues[subItemValue].Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) ==
                            _activityContent.SelectedPort.ToLower(System.Globalization.CultureInfo.InvariantCulture))
                        {
                            itemValueAtTempIndex.Items[0].ChosenValue = subItemValues[subItemValue];
                            break;
                        }
                    }

                    // No converter of this device matched, so the next device is tried; the first
                    // device holding the port wins.
                    if (itemValueAtTempIndex.Items[0].ChosenValue == null)
                    {
                        continue;
                    }

                    // The selection is overwritten with names from the layer's own settings,
                    // replacing the values taken from the handler.
                    _activityContent.SelectedInterface = itemValueAtTempIndex.Name;
                    _activityContent.SelectedPort = itemValueAtTempIndex.Items[0].ChosenValue.Name;
                    configSet = true;
                    break;
                }
            }

            if (configSet)
            {
                // Settings are written back only on a match, so a failed search leaves the layer's
                // configuration untouched.
                layer.SetCommunicationSettings(settings);
            }

            return configSet;
        }

        #endregion
    }
}
