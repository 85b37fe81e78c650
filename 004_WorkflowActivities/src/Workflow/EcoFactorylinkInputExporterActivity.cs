/*
 * Writes a one-row CSV record for the device's EcoFactoryLink feature into the configured output
 * folder. The activity finishes with success without writing anything when no output location is
 * set, the config file has no EcoFactoryLink feature, the device has no features, no device
 * feature matches, or the config data cannot be applied. A match is found by comparing
 * FeatureSettings built from the config entry's id, version and id extension with each device
 * feature info. The matched feature is loaded with the config data, and its view model supplies
 * the luminaire values. Those values are combined with the NFC node identifiers and the
 * application version. Only a failed CSV write sets an error exit code, an error step and message,
 * an unsuccessful result, and finishes as unsuccessful.
 */
using System;
using System.Data;
using System.Linq;
using ActivitiesInterface;
using DevLayer.Activity;
using FeatureEcoFactoryLink;
using FeaturesHandler.MasterFeatureHandler;
using FileHandler.Csv;
using NetworkLayout;
using Utility;
using Conversion = Utility.Conversion;

namespace WorkflowActivities.Workflow
{
    public class EcoFactorylinkInputExporterActivity : Activity
    {
        private readonly IEcoFactorylinkInputExporterActivityContent _activityContent;

        private const string TOOL_ID = "4";

        public EcoFactorylinkInputExporterActivity(IEcoFactorylinkInputExporterActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput) { _activityContent = activityContent; }
        public override string Name => Strings.LocalizedText21906;

        protected override void ResetActivity() { _activityContent.SetCurrentStep(Enum.GetName(typeof(EcoFactorylinkDatabaseInputExporterActivityStep), EcoFactorylinkDatabaseInputExporterActivityStep.EcoFactorylinkStartGeneratingExportData)); }
        protected override void RunActivity()
        {
            // An empty or null location means export is not configured, which counts as success
            // rather than an error.
            if (string.IsNullOrEmpty(_activityContent.EcoFactoryLinkOutputLocation))
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            var featureInLuminaireConfigFile = _activityContent.FeatureConfigFileData.Features.FirstOrDefault(feature => feature.FeatureId == FeatureSet.EcoFactoryLink.FeatureId);

            if (featureInLuminaireConfigFile == default || featureInLuminaireConfigFile.Equals(null))
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            var featureSettings = new FeatureSettings(featureInLuminaireConfigFile.FeatureId, featureInLuminaireConfigFile.FeatureVersion, featureInLuminaireConfigFile.FeatureIdExtension);

            // Only the first entry's value is searched; an empty collection skips the export and
            // falls through to the final success.
            if (_activityContent.DeviceFeatures.Any())
            {
                var feature = _activityContent.DeviceFeatures.First().Value
                    .SelectMany(df => df.FeatureInfos)
                    .FirstOrDefault(featureInfo => featureInfo.FeatureSettings.Equals(featureSettings));

                // Because of short-circuiting, SetFeatureData runs only when a match exists, and a
                // false result skips the export with success. The data must be applied first,
                // because the view model read below depends on it.
                if (feature == null || feature.DataHandlerFacade.SetFeatureData(featureInLuminaireConfigFile, true) == false || feature.Equals(null))
                {
                    InvokeDone(new SuccessPurpose());
                    return;
                }

                // The cast throws InvalidCastException if the feature's view model is another
                // type; the same holds for the NodeInfo cast below.
                var factoryLinkViewModel = (FactoryLinkViewModelData)feature.ViewModel;

                // Both identifiers default to empty strings, so a missing code yields an empty CSV
                // cell rather than null.
                string twelveDigit = string.Empty;
                string alternativeIdentifier = string.Empty;

                var nodeInfo = (NfcNodeInfo)_activityContent.NodeInfo;

                if (nodeInfo.TwelveNumberedCode != null)
                {
                    twelveDigit = Conversion.ParseByteArrayToHexString(nodeInfo.TwelveNumberedCode);
                }

                if (nodeInfo.DeviceIdentifier != null) { alternativeIdentifier = nodeInfo.DeviceIdentifier; }

                // The version's Major, Minor, Micro and Update parts fill the four ToolVersion
                // columns, in that order.
                var appVersion = AssemblyInfo.GetApplicationVersionSimple();
                var exportDataTable = new DataTable();
                exportDataTable.Columns.Add(new DataColumn("Station id", typeof(string)));
                exportDataTable.Columns.Add(new DataColumn("Test program ID", typeof(string)));
                exportDataTable.Columns.Add(new DataColumn("Code STEP 1", typeof(string)));
                exportDataTable.Columns.Add(new DataColumn("Code STEP 2", typeof(string)));
                exportDataTable.Columns.Add(new DataColumn("Timestamp", typeof(string)));
                exportDataTable.Columns.Add(new DataColumn("Description", typeof(string)));
                exportDataTable.Columns.Add(new DataColumn("ToolVersion Major", typeof(string)));
                exportDataTable.Columns.Add(new DataColumn("ToolVersion Minor", typeof(string)));
                exportDataTable.Columns.Add(new DataColumn("ToolVersion Revision", typeof(string)));
                exportDataTable.Columns.Add(new DataColumn("ToolVersion Patch", typeof(string)));

                var timeStamp = DateTime.Now;
                // The file name uses local time down to 100 ns. FFFFFFF drops trailing zeros, so a
                // fraction of .1200000 gives "12" and a whole second leaves "-.csv" at the end.
                var fileName = $"{timeStamp.ToString("yyyyMMdd-HHmmss-FFFFFFF")}.csv";
                // Values go in column order: the luminaire in "Station id", its version in "Test
                // program ID", the two codes, then the timestamp, so the headers and this row must be
                // changed together.
                exportDataTable.Rows.Add(factoryLinkViewModel.Luminaire.Value, factoryLinkViewModel.LuminaireVersion.Value, twelveDigit, alternativeIdentifier, timeStamp.ToString("yyyyMMddHHmmss"), "DSD", appVersion.Major, appVersion.Minor, appVersion.Micro, appVersion.Update);

                // On failure the content gets an exit code, the failed step with a prefixed
                // localized error, and an unsuccessful result. FinishAsUnsuccessful then replaces
                // InvokeDone, and the return keeps the final success from also being sent.
                if (!CsvHandler.ToCsv(exportDataTable, System.IO.Path.Combine(_activityContent.EcoFactoryLinkOutputLocation, fileName), true))
                {
                    _activityContent.LastExitCode = ExitCode.ErrorCreatingCsvFile;
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(EcoFactorylinkDatabaseInputExporterActivityStep), EcoFactorylinkDatabaseInputExporterActivityStep.EcoFactorylinkExportingDataFailed), Languages.Languages.PrefixWithErrorNumber(Languages.Resources.ComponentStrings.WorkflowCore_Activity_EcoFactorylinkInputExporterActivity_ErrorCreatingExportFile));
                    _activityContent.ConfigurationResult = ConfigurationResult.Unsuccessful;
                    FinishAsUnsuccessful();
                    return;
                }
            }

            // Reached after a successful write or when DeviceFeatures is empty.
            InvokeDone(new SuccessPurpose());
        }
    }
}
