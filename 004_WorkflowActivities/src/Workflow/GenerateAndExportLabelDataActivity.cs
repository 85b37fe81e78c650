/*
 * Builds a list of label rows for the device just written and exports it as a CSV file to the
 * configured label data folder, then ends the activity with an outcome purpose. RunActivity drives
 * everything: it captures one timestamp, derives the file name from it, then fills the row list
 * through the Add helpers in a fixed order. The export runs only if that whole list was built. All
 * input and all error state live on the shared content object, which ProcessStepErrors updates on
 * failure. The outcome then comes from the failure flags, the optional user wait, termination and
 * the stored UserAction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ActivitiesInterface;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureControlsInterfaceSelection;
using FeatureDynadimmer;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using static Utility.FeatureSet;
using WorkflowDataHandler;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Class GenerateAndExportLabelDataActivity. Collects the label data of the written device and exports it to a file.
    /// </summary>
    public class GenerateAndExportLabelDataActivity : ActivitiesInterface.Activity
    {
        /// <summary>
        /// Typed reference to the same content object handed to the base class, kept so this
        /// activity can read label settings and write error state without casting.
        /// </summary>
        private readonly IGenerateAndExportLabelDataActivityContent _generateAndExportLabelDataActivityContent;

        /// <summary>
        /// The content is passed to the base constructor and also stored in the typed field, so
        /// both views share one object.
        /// </summary>
        public GenerateAndExportLabelDataActivity(IGenerateAndExportLabelDataActivityContent generateAndExportLabelDataActvityContent, bool waitForUserInput) : base(generateAndExportLabelDataActvityContent, waitForUserInput)
        {
            _generateAndExportLabelDataActivityContent = generateAndExportLabelDataActvityContent;
        }

        public override string Name => Strings.LocalizedText21609;

        protected override void ResetActivity()
        {
            // Puts the content back at the first step, using the enum member's name as the step
            // string, so a rerun does not start from a stale error step.
            _generateAndExportLabelDataActivityContent.SetCurrentStep(System.Enum.GetName(typeof(GenerateAndExportLabelDataStep), GenerateAndExportLabelDataStep.GenerateAndExportLabelData));
        }

        protected override void RunActivity()
        {
            // When label data is disabled the activity reports success at once, with no file
            // written and no user wait.
            if (!_generateAndExportLabelDataActivityContent.LabelDataEnabled)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            // Blocks the calling thread for two seconds before any label data is read.
            System.Threading.Thread.Sleep(2000);

            bool hasWriteFileIssue = false;
            bool hasCreateFileIssue = false;

            string location = string.Empty;
            // The time is read once, so the file name and the date and time rows all show the same
            // moment.
            System.DateTime now = System.DateTime.Now;
            // This overload only returns the file name; the list overload of the same name adds
            // the rows.
            string fileName = AddLabelDataInformation(now);
            List<SerializedFeatureItemData> serializedFeatureItemDatas = new List<SerializedFeatureItemData>();

            try
            {
                // First row of the file: a header text in the name column with empty value and
                // unit.
                serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                    Strings.LocalizedText22088 + ResourceKeyLookup.sp(23626),
                    string.Empty,
                    string.Empty));

                // The call order fixes the row order in the exported CSV.
                AddLabelDataInformation(serializedFeatureItemDatas, now);
                AddLabelDataOptions(serializedFeatureItemDatas);
                AddMinimumDimLevelIfAvailable(serializedFeatureItemDatas);
                AddFeatureDataOptions(serializedFeatureItemDatas);
            }
            catch (Exception ex)
            {
                // Any exception from the row builders lands here. Examples are a null WriteDevice,
                // a failed NodeInfo cast or a schedule time that cannot be parsed. The English
                // message is logged with the exception text appended.
                InvokeLoggableEvent(
                    Languages.Languages.GetEnglishResourceTextFromResource(
                        ResourceKeyLookup.sp(23625)) +
                    ResourceKeyLookup.sp(23804) + ex.Message,
                    LoggableEventArgs.Levels.Error);
                // Records InvalidData and the generate-error step with its localized message on
                // the content.
                ProcessStepErrors(
                    ExitCode.InvalidData,
                        new Tuple<string, string>(
                            GenerateAndExportLabelDataStep.GenerateLabelDataError.ToString(),
                            Languages.Languages.PrefixWithErrorNumber(
                                Languages.Resources.ComponentStrings.WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToGenerateLabelData)),
                        GenerateAndExportLabelDataStep.GenerateLabelDataError.ToString());
                // Setting this flag skips the export, so no file is written from a partly built
                // list.
                hasCreateFileIssue = true;
            }

            if (!hasCreateFileIssue)
            {
                try
                {
                    // The exporter is created inside the try, so a failure to create it is
                    // reported as an export error, the same as a write failure.
                    ISerializedFeatureItemDataExporter featureItemDataExporter = SerializedFeatureItemDataExporterFactory.CreateExporter(
                        FileFormat.Csv);
                    // The folder comes from LabelDataLocation and the name from the
                    // timestamp-based builder.
                    location = Path.Combine(_generateAndExportLabelDataActivityContent.LabelDataLocation, fileName);
                    featureItemDataExporter.Export(serializedFeatureItemDatas, location);
                }
                catch (Exception ex)
                {
                    InvokeLoggableEvent(
                        Languages.Languages.GetEnglishResourceTextFromResource(
                            ResourceKeyLookup.sp(23795)) +
                        ResourceKeyLookup.sp(23804) + ex.Message,
                        LoggableEventArgs.Levels.Error);
                    // Same error recording as the generate case, but with the export-error step
                    // and message.
                    ProcessStepErrors(
                        ExitCode.InvalidData,
                            new Tuple<string, string>(
                                GenerateAndExportLabelDataStep.ExportLabelDataError.ToString(),
                                Languages.Languages.PrefixWithErrorNumber(
                                    Languages.Resources.ComponentStrings.WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToExportLabelData)),
                        GenerateAndExportLabelDataStep.ExportLabelDataError.ToString());
                    hasWriteFileIssue = true;
                }
            }

            // An error ends the activity unsuccessfully; with user input the user chooses to skip,
            // retry or cancel.
            if (hasCreateFileIssue || hasWriteFileIssue)
            {
                // Both failure paths stop here, before any user wait or UserAction check.
                FinishAsUnsuccessful();
                return;
            }

            // The user is asked to confirm only after a fully successful export.
            if (WaitForUserInput)
            {
                // Blocks until the interaction completes; Terminating is checked only after this
                // returns.
                WaitForUserToCompleteInteraction();
            }

            if (Terminating)
            {
                // A termination during or before the wait wins over any stored user action.
                InvokeDone(new TerminatedPurpose());
                return;
            }

            // Without user input the stored UserAction decides the outcome; any value not listed
            // counts as success.
            switch (_generateAndExportLabelDataActivityContent.UserAction)
            {
                case UserAction.Skip:
                    InvokeDone(new SkipPurpose());
                    break;
                case UserAction.Retry:
                    InvokeDone(new RetryPurpose());
                    break;
                case UserAction.Cancel:
                    InvokeDone(new CancelPurpose());
                    break;
                default:
                    InvokeDone(new SuccessPurpose());
                    break;
            }
        }

        /// <summary>
        /// Writes the exit code, the step with its GUI message, and the current step onto the
        /// shared content. A later ResetActivity restores the step to the start.
        /// </summary>
        private void ProcessStepErrors(ExitCode exitCode, Tuple<string, string> stepAndGuiMessage, string step)
        {
            _generateAndExportLabelDataActivityContent.LastExitCode = exitCode;
            _generateAndExportLabelDataActivityContent.StepAndGuiMessage = stepAndGuiMessage;
            _generateAndExportLabelDataActivityContent.SetCurrentStep(step);
        }

        /// <summary>
        /// Adds seven rows in fixed order: date, time, folder, file name, device identifier,
        /// specific value 1 and specific value 2. Disabled or missing values still get a row with
        /// an empty value, so the set of names does not change between devices.
        /// </summary>
        private void AddLabelDataInformation(List<SerializedFeatureItemData> serializedFeatureItemDatas, DateTime now)
        {
            // Date and time come from the same DateTime, each formatted with its own format string
            // and given its own unit text.
            serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                Strings.LocalizedText22502,
                now.ToString(ResourceKeyLookup.sp(24352)),
                Strings.LocalizedText21794
                ));

            serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                Strings.LocalizedText22197,
                now.ToString(ResourceKeyLookup.sp(24351)),
                Strings.LocalizedText21721
                ));

            // FileLocation is split into directory and file name rows. For a null FileLocation,
            // both Path calls return null.
            serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                Strings.LocalizedText22017,
                Path.GetDirectoryName(_generateAndExportLabelDataActivityContent
                    .FileLocation),
                ""));

            serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                Strings.LocalizedText22051,
                System.IO.Path.GetFileName(_generateAndExportLabelDataActivityContent
                    .FileLocation),
                ""));

            string temp = string.Empty;
            // The identifier is filled only when the unique-id option is on and NodeInfo is set;
            // the cast requires NodeInfo to be a NodeInfo instance.
            if (_generateAndExportLabelDataActivityContent
                .LabelPrintingIncludeUniqueIdOfDevice
                && _generateAndExportLabelDataActivityContent.NodeInfo != null
                )
            {
                temp = ((NodeInfo)_generateAndExportLabelDataActivityContent
                    .NodeInfo).DeviceIdentifier;
            }

            serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                Strings.LocalizedText22492,
                temp,
                ""));

            // temp is reset before each optional row, so a value from the previous row never
            // carries over.
            temp = string.Empty;
            if (_generateAndExportLabelDataActivityContent
                .LabelPrintingSpecificData &&
                !string.IsNullOrEmpty(_generateAndExportLabelDataActivityContent
                    .SpecificLabelDataValue1))
            {
                // The specific value is wrapped on both sides with the same lookup string. Empty
                // or null values, or the option being off, give an empty value instead.
                temp = ResourceKeyLookup.sp(24337) + _generateAndExportLabelDataActivityContent.
                           SpecificLabelDataValue1 + ResourceKeyLookup.sp(24337);
            }

            serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                Strings.LocalizedText22395,
                temp,
                ""));

            temp = string.Empty;
            if (_generateAndExportLabelDataActivityContent
                .LabelPrintingSpecificData &&
                !string.IsNullOrEmpty(
                    _generateAndExportLabelDataActivityContent
                        .SpecificLabelDataValue2))
            {
                temp = ResourceKeyLookup.sp(24337) + _generateAndExportLabelDataActivityContent.
                           SpecificLabelDataValue2 + ResourceKeyLookup.sp(24337);
            }

            serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                Strings.LocalizedText22377,
                temp,
                ""));
        }

        private void AddLabelDataOptions(List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            // In any mode other than BatchSize the batch row is still added, with an empty value, so
            // the file always carries this field.
            if (_generateAndExportLabelDataActivityContent.ConfigurationMode ==
                Storage.DeviceConfigurationMode.BatchSize)
            {
                // The stored progress is shown one higher; for example, a BatchProgress of 0
                // exports "1". It is formatted with the invariant culture, so the digits do not
                // depend on the machine locale.
                uint batchProgress = _generateAndExportLabelDataActivityContent.BatchProgress + 1;

                serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                    Strings.LocalizedText22282,
                    batchProgress.ToString(CultureInfo.InvariantCulture),
                    ""));
            }
            else
            {
                serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                    Strings.LocalizedText22282,
                    string.Empty,
                    ""));
            }
        }

        private void AddFeatureDataOptions(List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            // The order of these IDs fixes the order of the feature blocks in the file. Features
            // the device does not have add no rows.
            List<string> featureIds = new List<string>();
            featureIds.Add(Aoc.FeatureId);
            featureIds.Add(MtpIndoor.FeatureId);
            featureIds.Add(MtpLite.FeatureId);
            featureIds.Add(MtpOutdoor.FeatureId);
            featureIds.Add(InterfaceSelection.FeatureId);
            featureIds.Add(ControlsInterfaceSelection.FeatureId);
            featureIds.Add(Dynadim.FeatureId);
            featureIds.Add(DynadimLed.FeatureId);
            // Only the first entry of DeviceFeatures is used. With no entries, an empty list is
            // searched, so no feature rows are added.
            bool hasDeviceFeatures = _generateAndExportLabelDataActivityContent.DeviceFeatures.Any();
            var featureList = hasDeviceFeatures
                ? _generateAndExportLabelDataActivityContent.DeviceFeatures.First().Value
                : new LinkedList<IMasterFeatureHandler>();
            var featuresWrittenToDevice = _generateAndExportLabelDataActivityContent.FeaturesWrittenToDevice;

            foreach (var featureId in featureIds)
            {
                // Flattens the feature infos of every master handler and takes the first one whose
                // FeatureId matches, or null.
                var feature = featureList
                    .SelectMany(mf => mf.FeatureInfos)
                    .ToList().Find(x => x.Feature.FeatureId == featureId);
                if (feature != null)
                {
                    // A feature that was not written to the device still gets all its rows, but
                    // with every value empty.
                    bool clearValue = (featuresWrittenToDevice.Contains(feature) ? false : true);
                    // Each root that the view model serializes is expanded into flat name, value
                    // and unit rows, appended in serialization order.
                    serializedFeatureItemDatas.AddRange(feature.ViewModel.Serialize().SelectMany(root => AddSerializedFeatureItemData(root, clearValue)));
                }
            }
        }

        private void AddMinimumDimLevelIfAvailable(List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {

            // Adds the device display name, the minimum dim level and a second header row that
            // separates device data from the feature rows that follow.
            var device = _generateAndExportLabelDataActivityContent.WriteDevice;
            var deviceProperties = device.DeviceProperties as IPropertiesMinDimLevel;

            serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                Strings.LocalizedText22478,
                device.DisplayName,
                ""));

            // The level is written only when the device properties implement
            // IPropertiesMinDimLevel and hold a value. It is formatted with a lookup format string
            // and left empty otherwise.
            serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                Strings.LocalizedText22119,
                deviceProperties != null && deviceProperties.MinimumDimLevel != null ? deviceProperties.MinimumDimLevel.Value.ToString(ResourceKeyLookup.sp(24343)) : string.Empty,
                Strings.LocalizedText22235));

            serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                 Strings.LocalizedText22088 +
                 ResourceKeyLookup.sp(24328),
                string.Empty,
                string.Empty));
        }

        /// <summary>
        /// Builds the file name as the device display name, a separator and the formatted
        /// timestamp. One substitution is applied to the timestamp alone; two more run over the
        /// whole name, device name included.
        /// </summary>
        private string AddLabelDataInformation(System.DateTime now)
        {
            string timeInfo = now.ToString(
                ResourceKeyLookup.sp(24335));
            string formattedTimeInfo = timeInfo.Replace(ResourceKeyLookup.sp(24321), ResourceKeyLookup.sp(24323));

            string fileName = _generateAndExportLabelDataActivityContent.WriteDevice.DisplayName + ResourceKeyLookup.sp(24325) + formattedTimeInfo;
            fileName = fileName.Replace(ResourceKeyLookup.sp(24333), ResourceKeyLookup.sp(24323));
            fileName = fileName.Replace(ResourceKeyLookup.sp(24321), ResourceKeyLookup.sp(24327));

            return fileName;
        }

        /// <summary>
        /// Flattens a two-level tree into rows. The root's own name is not used: each child group
        /// gives a prefix and each leaf gives a row named group, separator, order, separator, leaf.
        /// The order number counts groups, not leaves. For example, group A with leaves x and y,
        /// then group B with leaf z, gives the names A·1·x, A·1·y and B·2·z.
        /// </summary>
        private IEnumerable<SerializedFeatureItemData> AddSerializedFeatureItemData(SerializedFeatureItemData serializedFeatureItemData, bool clearValue)
        {
            int order = 1;
            List<SerializedFeatureItemData> serializedFeatureItemDatas = new List<SerializedFeatureItemData>();

            foreach (var itemName in serializedFeatureItemData.ItemValues)
            {
                foreach (var feature in itemName.ItemValues)
                {
                    // Schedule time leaves are reparsed and reformatted. A cleared value skips the
                    // parse entirely, so empty schedule values never throw.
                    if (feature.ItemName.Equals(DynadimParameters.ScheduleTime))
                    {
                        string feedbackValue = "";
                        if (clearValue)
                        {
                            feedbackValue = string.Empty;
                        }
                        else
                        {
                            // DateTime.Parse uses the current culture and throws on text it cannot
                            // read. That exception reaches the generate catch in RunActivity and
                            // fails the whole export.
                            System.DateTime parseValue = System.DateTime.Parse(feature.ItemValue);
                            feedbackValue = parseValue.ToString(ResourceKeyLookup.sp(24443));
                        }
                        serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                            itemName.ItemName + ResourceKeyLookup.sp(24445) + order + ResourceKeyLookup.sp(24445) + feature.ItemName,
                            feedbackValue,
                            feature.ItemUnit));
                    }
                    else
                    {
                        // Every other leaf is copied as is, or emptied when clearValue is set. Its
                        // unit is kept either way.
                        var valueToAdd = clearValue ? string.Empty : feature.ItemValue;
                        serializedFeatureItemDatas.Add(new SerializedFeatureItemData(
                        itemName.ItemName + ResourceKeyLookup.sp(24445) + order + ResourceKeyLookup.sp(24445) + feature.ItemName,
                        valueToAdd,
                        feature.ItemUnit));
                    }
                }

                order += 1;
            }

            return serializedFeatureItemDatas;
        }

        /// <summary>
        /// Reads two child lists, the override flags and the custom interfaces, and pairs them by
        /// position. It returns empty unless both exist with the same nonzero count.
        /// </summary>
        private string AddSerializedFeatureItemData(SerializedFeatureItemData serializedFeatureItemData)
        {
            List<SerializedFeatureItemData> customInterfaces = new List<SerializedFeatureItemData>();
            List<SerializedFeatureItemData> overrideinterfaces = new List<SerializedFeatureItemData>();

            foreach (var itemName in serializedFeatureItemData.ItemValues)
            {
                if (itemName.ItemName.Equals(ControlsInterfaceSelectionParameters.OverrideInterfacesEnabled)) //Activate override
                {
                    overrideinterfaces = itemName.ItemValues;
                }
                else if (itemName.ItemName.Equals(ControlsInterfaceSelectionParameters.OverrideInterfaces)) //Override Selection
                {
                    customInterfaces = itemName.ItemValues;
                }
            }

            string resultFeatureSelection = string.Empty;

            if (customInterfaces.Count > 0 && customInterfaces.Count == overrideinterfaces.Count)
            {
                StringBuilder stringBuilder = new StringBuilder(string.Empty);
                foreach (var itemName in customInterfaces)
                {
                    // The index is looked up by the custom entry's name and then used on both
                    // lists, so entry i of the custom list is matched with flag i of the override
                    // list.
                    int counter = customInterfaces.FindIndex(x => x.ItemName.Equals(itemName.ItemName));
                    // Only entries whose flag equals the lookup value are appended, each followed
                    // by a separator. Trailing commas are trimmed at the end.
                    if (overrideinterfaces[counter].ItemValue.Equals(ResourceKeyLookup.sp(24435)))
                    {
                        stringBuilder.Append(customInterfaces[counter].ItemValue + ResourceKeyLookup.sp(24436));
                    }
                }

                resultFeatureSelection = stringBuilder.ToString().TrimEnd(',');
            }

            return resultFeatureSelection;
        }

        /// <summary>
        /// Returns the name of the available interface at the SelectedInterface index. It falls
        /// back to LocalizedText23363 when the list is missing or empty, or when the index is past
        /// its end.
        /// </summary>
        private string AddSerializedParametersFeatureItemData(SerializedFeatureItemData serializedFeatureItemData)
        {
            string resultSelectedInterface = Strings.LocalizedText23363;

            int selectedInterface = 0;
            List<SerializedFeatureItemData> serializedFeatureItemDatas = null;

            foreach (var itemName in serializedFeatureItemData.ItemValues)
            {
                if (itemName.ItemName.Equals(ControlsInterfaceSelectionParameters.AvailableInterfaces))
                {
                    serializedFeatureItemDatas = itemName.ItemValues;
                }
                else if (itemName.ItemName.Equals(ControlsInterfaceSelectionParameters.SelectedInterface))
                {
                    // int.Parse throws on non-numeric text. If no SelectedInterface child exists
                    // the index stays 0, so the first available interface is chosen.
                    selectedInterface = int.Parse(itemName.ItemValue);
                }
            }

            if (serializedFeatureItemDatas != null && serializedFeatureItemDatas.Count > 0 )
            {
                if (selectedInterface <= serializedFeatureItemDatas.Count-1)
                {
                    resultSelectedInterface = serializedFeatureItemDatas[selectedInterface].ItemName;
                }
            }

            return resultSelectedInterface;
        }


        /// <summary>
        /// Maps six known raw property values to localized texts. Any other value, null included,
        /// yields LocalizedText23363, the same fallback as the selected-interface lookup.
        /// </summary>
        private string GetFeatureValue(string featurePropertyValue)
        {
            string result;

            if (featurePropertyValue == ResourceKeyLookup.sp(24426))
            {
                result = Strings.LocalizedText22731;
            }
            else if (featurePropertyValue == ResourceKeyLookup.sp(24424))
            {
                result = Strings.LocalizedText23392;
            }
            else if (featurePropertyValue == ResourceKeyLookup.sp(24430))
            {
                result = Strings.LocalizedText23357;
            }
            else if (featurePropertyValue == ResourceKeyLookup.sp(24428))
            {
                result = Strings.LocalizedText23301;
            }
            else if (featurePropertyValue == ResourceKeyLookup.sp(24418))
            {
                result = Strings.LocalizedText22755;
            }
            else if (featurePropertyValue == ResourceKeyLookup.sp(24416))
            {
                result = Strings.LocalizedText23321;
            }
            else
            {
                result = Strings.LocalizedText23363;
            }

            return result;
        }

        /// <summary>
        /// Maps two known raw values to their localized texts; anything else gives
        /// LocalizedText21110.
        /// </summary>
        private string GetFeatureValue1To10V(string featurePropertyValue)
        {
            string result;
            if (featurePropertyValue == ResourceKeyLookup.sp(24422))
            {
                result = Strings.LocalizedText21002;
            }
            else if (featurePropertyValue == ResourceKeyLookup.sp(24420))
            {
                result = Strings.LocalizedText21027;
            }
            else
            {
                result = Strings.LocalizedText21110;
            }

            return result;
        }
    }
}
