/*
 * Exercises the export activities that follow a write. Each test identifies a simulated DALI or
 * NFC driver, sets the storage options its export reads, runs one activity through the base Run
 * and reads back the CSV or XML left under the temporary Folder. Failure cases point an output at
 * a folder that was never created, or at a path beneath the devices file, and then check the exit
 * code and step name that the activity puts in storage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using ActivitiesInterface;
using CommLayerInterface;
using FeatureGenerics.FileHandler;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;
using WorkflowDataHandler;
using Xunit;

namespace Tests.Activities
{
    /// <summary>
    /// The files a flow leaves about a configured simulated driver: label data, the data-log
    /// record, the EcoFactoryLink row and the CityTouch view models.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class ExportTests : ActivityTestBase
    {
        /// <summary>
        /// Device name of the simulated DALI driver; the label file name is expected to start with
        /// it, and the data row to contain it.
        /// </summary>
        private const string DALI_DRIVER = "LED driver 40 W programmable";

        [Fact]
        public void LabelDataOfTheWrittenDeviceIsExportedAsCsv()
        {
            Identify(CommType.Dali);
            Storage.LabelDataEnabled = true;
            Storage.LabelDataLocation = Folder;
            // The feature file location is expected to show up in the row as two separate values:
            // its folder and its file name.
            Storage.FileLocation = Path.Combine(Folder, "features", "hall-7.xml");
            Storage.LabelPrintingIncludeUniqueIdOfDevice = true;
            Storage.LabelPrintingSpecificData = true;
            Storage.SpecificLabelDataValue1 = "Order 7";
            // In BatchSize mode with BatchProgress 4, the row is expected to hold 5, one more than
            // the stored progress.
            Storage.ConfigurationMode = DeviceConfigurationMode.BatchSize;
            Storage.BatchProgress = 4;
            // Written sets the Aoc feature to 350 and lists it as written, so the label data gains
            // a column whose name starts with AocValue.
            Written(FileFeature("Aoc", "AocValue", "350"));

            Assert.Equal("OnSuccess", Run(new GenerateAndExportLabelDataActivity(Storage, false)));

            var file = Directory.GetFiles(Folder, "*.csv").Single();
            Assert.StartsWith(DALI_DRIVER, Path.GetFileName(file));
            var lines = File.ReadAllLines(file);
            // The data row is the third line, and it must have exactly as many comma-separated
            // values as the header line.
            Assert.Equal(3, lines.Length);
            var values = lines[2].Split(',');
            Assert.Equal(lines[0].Split(',').Length, values.Length);
            Assert.Contains(Path.Combine(Folder, "features"), values);
            Assert.Contains("hall-7.xml", values);
            Assert.Contains("00172A3B4C5D6E01", values);
            Assert.Contains(values, value => value.Contains("Order 7"));
            Assert.Contains("5", values);
            Assert.Contains(DALI_DRIVER, values);
            // The Aoc value is looked up through the header column whose name starts with
            // AocValue, not by a fixed position, so the test does not depend on column order.
            Assert.Equal("350", values[lines[0].Split(',').ToList().FindIndex(name => name.StartsWith("AocValue"))]);
            Assert.Equal(ExitCode.Success, Storage.LastExitCode);
        }

        [Fact]
        public void LabelDataThatCannotBeWrittenSetsTheExportError()
        {
            Identify(CommType.Dali);
            Storage.LabelDataEnabled = true;
            // LabelDataLocation names a folder that is never created, so writing the CSV cannot
            // succeed and the activity is expected to end with InvalidData.
            Storage.LabelDataLocation = Path.Combine(Folder, "missing");

            Assert.Equal("OnFailure", Run(new GenerateAndExportLabelDataActivity(Storage, false)));

            Assert.Equal(ExitCode.InvalidData, Storage.LastExitCode);
            Assert.Equal("ExportLabelDataError", Storage.StepAndGuiMessage.Item1);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DataLogRecordIsAddedToTheFileOfTheDayOrSkippedWhenOff(bool enabled)
        {
            // NFC is used here, so the record is expected to carry the NFC driver's name,
            // identifier and code.
            Identify(CommType.Nfc);
            Storage.DataLoggingEnabled = enabled;
            Storage.DataLoggingFileLocation = Folder;
            Storage.DataLoggingFileGenerationFrequency = DataLoggingFileGenerationFrequency.PerDay;
            Storage.FileLocation = "hall-7.xml";
            Storage.BatchSize = 10;
            Storage.BatchProgress = 3;
            Storage.DataLoggingSpecificData = true;
            Storage.SpecificLabelDataValue2 = "Line B";
            Storage.DataLoggingReadDevicePropertiesEnabled = true;

            // The activity runs twice on the same storage. With logging on, the day's file must
            // end up holding two records; with it off, no file may exist at all.
            Assert.Equal("OnSuccess", Run(new DataLoggingActivity(Storage, false)));
            Assert.Equal("OnSuccess", Run(new DataLoggingActivity(Storage, false)));

            // With PerDay, the file name is built from the local date in yyyyMMdd form under the
            // invariant culture.
            var file = Path.Combine(Folder, "Datalogging_" + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".xml");
            Assert.Equal(enabled, File.Exists(file));
            if (enabled)
            {
                List<Datalogging> records;
                using (var stream = File.OpenRead(file))
                {
                    records = (List<Datalogging>)new XmlSerializer(typeof(List<Datalogging>)).Deserialize(stream);
                }

                Assert.Equal(2, records.Count);
                // records[1] is the record from the second run.
                var info = records[1].Device.DeviceInfo;
                Assert.Equal("LED driver 25 W NFC programmable", info.DeviceName);
                Assert.Equal("00172A3B4C5D6E02", info.DeviceIdentifier);
                Assert.Equal("100200300500", info.TwelveNc);
                var data = records[1].Device.ConfigurationData;
                Assert.Equal(CommType.Nfc, data.Protocol);
                Assert.Equal("hall-7.xml", data.FeatureFileLocation);
                Assert.Equal(3u, data.BatchInfo.BatchProgress);
                Assert.Equal("Line B", data.CustomFields.CustomField2);
                // Expected feature names and order for the NFC driver, including EcoFactoryLink.
                Assert.Equal(new[] { "Aoc", "MinDimLevelOneToTenVolt", "EcoFactoryLink" }, records[1].Device.Features.Select(f => f.Name));
            }
        }
    
        [Theory]
        [InlineData("Written", "OnSuccess")]
        [InlineData("NotInFeatureFile", "OnSuccess")]
        [InlineData("FolderMissing", "OnFailure")]
        public void EcoFactoryLinkRowIsExportedForTheLuminaireOfTheFeatureFile(string situation, string expected)
        {
            Identify(CommType.Nfc);
            // Only the factorylink folder is ever created. For FolderMissing the output points at
            // missing, so the counted folder stays empty.
            var output = Path.Combine(Folder, situation == "FolderMissing" ? "missing" : "factorylink");
            Directory.CreateDirectory(Path.Combine(Folder, "factorylink"));
            Storage.WorkflowConfiguration.EcoFactoryLinkOutputLocation = output;
            Storage.FeatureConfigFileData = new SaveData();
            // NotInFeatureFile leaves out the EcoFactoryLink feature; the activity is still
            // expected to succeed, but it writes no file.
            if (situation != "NotInFeatureFile")
            {
                Storage.FeatureConfigFileData.Features.Add(FileFeature("EcoFactoryLink", "Luminaire", "4711", "LuminaireVersion", "3"));
            }

            Assert.Equal(expected, Run(new EcoFactorylinkInputExporterActivity(Storage, false)));

            var files = Directory.GetFiles(Path.Combine(Folder, "factorylink"));
            Assert.Equal(situation == "Written" ? 1 : 0, files.Length);
            if (situation == "Written")
            {
                var lines = File.ReadAllLines(files[0]);
                Assert.StartsWith("Station id,Test program ID,Code STEP 1,Code STEP 2,", lines[0]);
                // The first four values are the luminaire and its version from the feature file,
                // followed by the device's TwelveNc and identifier, the same values the data-log
                // test reads.
                Assert.Equal(new[] { "4711", "3", "100200300500", "00172A3B4C5D6E02" }, lines[1].Split(',').Take(4));
                // After those four values, the rest of the row is expected to start with a
                // 14-digit value followed by DSD.
                Assert.Matches("^[0-9]{14},DSD,", string.Join(",", lines[1].Split(',').Skip(4)));
            }
            else if (situation == "FolderMissing")
            {
                // A missing output folder is expected to be reported as a CSV creation error and
                // to mark the whole configuration Unsuccessful.
                Assert.Equal(ExitCode.ErrorCreatingCsvFile, Storage.LastExitCode);
                Assert.Equal(DevLayer.Activity.ConfigurationResult.Unsuccessful, Storage.ConfigurationResult);
            }
        }

        [Theory]
        [InlineData("citytouch.xml", "OnSuccess")]
        [InlineData(null, "OnSuccess")]
        // The folder of the last one is taken by the simulated devices file.
        [InlineData("devices.xml/citytouch.xml", "OnFailure")]
        public void CityTouchGetsTheViewModelsOfTheDeviceFeaturesAsXml(string location, string expected)
        {
            Identify(CommType.Dali);
            Written(FileFeature("Aoc", "AocValue", "350"));
            // With a null location, the activity is expected to log that none is specified and
            // still succeed. The third row fails because the path would need a folder where the
            // devices file already is.
            Storage.CityTouchClientSerializedViewmodelsLocation = location == null ? null : Path.Combine(Folder, location);

            Assert.Equal(expected, Run(new CityTouchClientSerializeViewmodelsActivity(Storage, false)));

            if (location == "citytouch.xml")
            {
                var root = XDocument.Load(Storage.CityTouchClientSerializedViewmodelsLocation).Root;
                // The root is expected to hold one element per device feature, named by its
                // feature id and in this order; the Aoc element must contain the written 350.
                Assert.Equal(new[] { "Aoc", "MinDimLevelOneToTenVolt" }, root.Elements().Select(e => e.Name.LocalName));
                Assert.Contains("350", root.Element("Aoc").Value);
            }
            else if (location == null)
            {
                Assert.Contains("No CityTouch export location is specified.", Log);
            }
            else
            {
                Assert.Equal(ExitCode.CityTouchClientSerializeViewmodelsError, Storage.LastExitCode);
                Assert.Equal("CityTouchClientSerializationError", Storage.StepAndGuiMessage.Item1);
            }
        }
    }
}
