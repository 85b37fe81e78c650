/*
 * Drives the feature activities through StateMachine and WorkflowExecutor over a real
 * WorkflowStorage, with the DALI and NFC protocols initialised on simulated drivers whose state
 * lives in a per-test temporary file. Each test first opens a sample or altered feature file, then
 * identifies the device through the device layer, then runs the remaining activities up to the
 * write. It then checks the exit code, the last step and the raw bytes of the feature memory bank
 * reloaded from that file. The shared CommunicationManager and DeviceLayer let a second, fresh
 * storage read back what the first run wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DaliCommunicationModule;
using DevLayer;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.Activity;
using FileHandler;
using NfcCommunication;
using StateMachineHandler;
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using Xunit;

namespace Tests.Features
{
    /// <summary>
    /// The feature activities in a state machine over the real storage, on the simulated DALI and
    /// NFC drivers of a temporary SIMULATED_DEVICES file.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class FeatureActivityTests : IDisposable
    {
        /// <summary>
        /// Number of the memory bank FeatureBank reads the feature bytes from.
        /// </summary>
        private const int FEATURE_BANK = 3;

        /// <summary>
        /// A new Guid per test instance, so no two tests share a device file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        /// <summary>
        /// Target of the altered file in the failure theory; in the "missing file" case it is never
        /// created, and File.Delete then does nothing.
        /// </summary>
        private readonly string _featureFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        /// <summary>
        /// One manager shared by the device layer and every storage built here, so a later storage
        /// sees the same protocols and drivers.
        /// </summary>
        private readonly CommunicationManager _manager = new CommunicationManager();
        private readonly DeviceLayer _devLayer;
        private readonly WorkflowStorage _storage;

        public FeatureActivityTests()
        {
            // Set before the protocols are initialised, so the simulated drivers use this test's
            // file; Dispose clears it again.
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, _file);
            _manager.InitProtocol(CommType.Dali, DaliCommunicationFactory.CreateDaliCommHandler(), 0);
            _manager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommunicationModule(false));
            _devLayer = new DeviceLayer(_manager);
            // Must follow the DeviceLayer assignment, since NewStorage copies _devLayer.
            _storage = NewStorage();
        }

        public void Dispose()
        {
            // Cleared so that another test in the SIMULATED_DEVICES collection does not inherit
            // this file.
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, null);
            File.Delete(_file);
            File.Delete(_featureFile);
        }

        private static string Sample(string name, [CallerFilePath] string source = "")
        {
            // CallerFilePath supplies this source file's path, for example tests/Features; two
            // levels up gives the folder that holds samples.
            return Path.Combine(Path.GetDirectoryName(source), "..", "..", "samples", name);
        }

        private WorkflowStorage NewStorage()
        {
            // CheckDeviceModel makes the device/file model comparison count, which the "other
            // device" case relies on.
            return new WorkflowStorage
            {
                CommunicationManager = _manager,
                DevLayer = _devLayer,
                FeaturesHandlerInitializers = new FeaturesHandlerInitializers(),
                WorkflowConfiguration = new WorkflowConfiguration { CheckDeviceModel = true, WriteAndVerify = true }
            };
        }

        /// <summary>
        /// Sets the device read and written as identification does: the device layer's device of
        /// the protocol's node.
        /// </summary>
        private void Identify(WorkflowStorage storage, CommType commType)
        {
            // The read is done only for its effect on the device layer; afterwards SelectedDevice
            // serves as both the read and the write device.
            _devLayer.MemBankLoader.DataContainerRead(_manager.GetNetworkLayout(commType).Root, "Identification", "TwelveNc", null, null);
            storage.ReadDevice = storage.WriteDevice = _devLayer.SelectedDevice;
        }

        /// <summary>
        /// Runs the activities one after the other while they succeed.
        /// </summary>
        private static void Run(params ActivitiesInterface.Activity[] activities)
        {
            // Activities get ids "0" to "n-1" and the last id is final; for three activities the
            // chain is 0→1→2 with "2" final.
            var machine = new StateMachine { StartActivityId = "0", FinalActivitiesIds = new List<string> { (activities.Length - 1).ToString() } };
            for (var i = 0; i < activities.Length; i++)
            {
                // Only OnSuccess is set, so the chain goes on only while each activity succeeds,
                // as the summary says.
                machine.AddTransition(i.ToString(), new Transition(activities[i]) { OnSuccess = (i + 1).ToString() });
            }

            new WorkflowExecutor(machine).Execute();
        }

        /// <summary>
        /// Opens the file, identifies the device and runs on up to the write; returns the last step.
        /// </summary>
        private string RunToWrite(WorkflowStorage storage, CommType commType)
        {
            // Opening runs on its own so identification can happen between it and the rest; if it
            // fails, nothing after it runs.
            Run(new OpenFileActivity(storage, false));
            if (storage.LastExitCode == ExitCode.Success)
            {
                Identify(storage, commType);
                Run(new CheckIfDeviceMatchesFileActivity(storage, false),
                    new ConvertFeatureDataActivity(storage, false),
                    new FeatureCompletenessValidationActivity(storage, false),
                    new SetFeatureWriteFlagsActivity(storage, false),
                    new WriteFeatureDataActivity(storage, false));
            }

            // The step name of the last activity run: "WriteFeatureData" when all succeed,
            // otherwise the error step of the one that stopped the chain.
            return storage.StepAndGuiMessage.Item1;
        }

        private static byte[] FeatureBank(CommType commType)
        {
            // Reloaded on each call, so it shows what the drivers persisted at that moment.
            var devices = SimulatedDaliBus.Load();
            // For DALI exactly one driver is expected; Single throws otherwise.
            var driver = commType == CommType.Nfc ? devices.NfcDriver : devices.Drivers.Single();
            // Drops the first three bytes of the bank and returns the rest.
            return driver.MemoryBanks.Single(b => b.Number == FEATURE_BANK).Data.Skip(3).ToArray();
        }

        [Theory]
        [InlineData(CommType.Dali, "features-dali.xml", "01F40F0000000000", "Aoc AocValue 500 mA|MinDimLevelOneToTenVolt LightLevel 15 %")]
        [InlineData(CommType.Nfc, "features-nfc.xml", "015E0A0000126703", "Aoc AocValue 350 mA|MinDimLevelOneToTenVolt LightLevel 10 %|EcoFactoryLink Luminaire 4711, LuminaireVersion 3")]
        public void MatchingFileIsWrittenVerifiedAndReadBackByALaterRun(CommType commType, string sample, string bank, string readBack)
        {
            _storage.FileLocation = Sample(sample);

            Assert.Equal("WriteFeatureData", RunToWrite(_storage, commType));
            Run(new VerifyFeatureDataActivity(_storage, false));

            Assert.Equal(ExitCode.Success, _storage.LastExitCode);
            Assert.Equal("VerifyFeatureData", _storage.StepAndGuiMessage.Item1);
            // Everything converted from the file must have been recorded as written.
            Assert.Equal(_storage.FeatureInfos, _storage.FeaturesWrittenToDevice);
            // BitConverter gives "01-F4-…"; removing dashes makes it comparable with the
            // InlineData hex string.
            Assert.Equal(bank, BitConverter.ToString(FeatureBank(commType)).Replace("-", ""));

            // A later run reads what the first one wrote into its fresh view models.
            var later = NewStorage();
            // No file is opened for this storage, so its FeatureInfos can only come from reading
            // the device.
            Identify(later, commType);
            Run(new ReadFeatureDataActivity(later, false));

            Assert.Equal(ExitCode.Success, later.LastExitCode);
            // Each feature id and its view model text, joined by "|" in the order read.
            Assert.Equal(readBack, string.Join("|", later.FeatureInfos.Select(f => f.Feature.FeatureId + " " + f.ViewModel)));
        }

        [Theory]
        [InlineData("other device", CommType.Dali, "DeviceDoesNotMatchFile", ExitCode.DeviceDoesNotMatchFile)]
        [InlineData("unsupported feature", CommType.Dali, "FeatureCompletenessValidationError", ExitCode.FeatureDataIncomplete)]
        [InlineData("unknown feature", CommType.Dali, "FeatureCompletenessValidationError", ExitCode.FeatureDataIncomplete)]
        [InlineData("value too large", CommType.Dali, "ConvertFeatureDataError", ExitCode.InvalidData)]
        [InlineData("missing file", CommType.Dali, "OpenFileError", ExitCode.FeatureFileCouldNotBeLoaded)]
        [InlineData("not a feature file", CommType.Nfc, "OpenFileError", ExitCode.FeatureFileCouldNotBeLoaded)]
        public void FileThatDoesNotFitTheDeviceWritesNothing(string fault, CommType commType, string step, ExitCode exitCode)
        {
            var fileAccessor = new NonStaticFileAccessor();
            // Every case starts from the DALI sample and alters it; "other device" and
            // "unsupported feature" replace it with the NFC sample.
            var data = (SaveData)fileAccessor.Load(Sample("features-dali.xml"), typeof(SaveData));
            switch (fault)
            {
                case "other device":
                    data = (SaveData)fileAccessor.Load(Sample("features-nfc.xml"), typeof(SaveData));
                    break;
                case "unsupported feature":
                    // Without the model check the NFC file reaches the DALI driver, which lacks EcoFactoryLink.
                    data = (SaveData)fileAccessor.Load(Sample("features-nfc.xml"), typeof(SaveData));
                    data.ProjectDatabase.DeviceInfoFromDataFile.DeviceName = null;
                    break;
                case "unknown feature":
                    // A feature id that the completeness validation does not accept.
                    data.Features.Add(new SaveDataFeature { FeatureId = "Dimming", FeatureVersion = "1" });
                    break;
                case "value too large":
                    // The first parameter of the first feature gets a value that conversion must
                    // reject with InvalidData.
                    data.Features[0].Parameters[0].Value = "65536";
                    break;
            }

            // For "missing file" nothing is saved, so opening _featureFile fails.
            if (fault != "missing file")
            {
                // For "not a feature file" a WorkflowConfiguration is serialised instead, so
                // loading it as SaveData fails at OpenFile.
                fileAccessor.SaveObjectToXml(_featureFile, fault == "not a feature file" ? (object)new WorkflowConfiguration() : data,
                    fault == "not a feature file" ? typeof(WorkflowConfiguration) : typeof(SaveData));
            }

            // Snapshot taken before the run; the final assert requires the bank to be
            // byte-for-byte unchanged.
            var before = FeatureBank(commType);
            _storage.FileLocation = _featureFile;

            Assert.Equal(step, RunToWrite(_storage, commType));
            Assert.Equal(exitCode, _storage.LastExitCode);
            Assert.Equal(before, FeatureBank(commType));
        }

        [Fact]
        public void VerifyFailsWhenTheDriverHoldsOtherBytes()
        {
            _storage.FileLocation = Sample("features-dali.xml");
            // The write succeeds here; its step result is deliberately not checked.
            RunToWrite(_storage, CommType.Dali);
            // Overwrites OutputCurrent directly through the device layer, so the driver no longer
            // holds what the file says and verification has to fail.
            _devLayer.MemBankLoader.DataContainerWriteArray(_manager.GetNetworkLayout(CommType.Dali).Root, "Features", "OutputCurrent", new byte[] { 0x01, 0xF5 });

            Run(new VerifyFeatureDataActivity(_storage, false));

            Assert.Equal(ExitCode.VerifyFeatureDataFailed, _storage.LastExitCode);
            Assert.Equal("VerifyFeatureDataError", _storage.StepAndGuiMessage.Item1);
        }
    }
}
