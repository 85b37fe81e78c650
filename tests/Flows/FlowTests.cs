/*
 * Starts Workflow.Program.Main with command-line arguments, as the program is started, against
 * simulated devices kept in devices.xml inside a per-test temporary folder. Afterwards each test
 * reloads that file to check driver memory, levels and short address, or compares its bytes to
 * show nothing changed, and inspects the log, label and export files the flow wrote. Run places
 * Main on a background task with a one-minute limit, and Sample resolves input files relative to
 * this source file. The last tests build CliStateMachineFactory directly and read its private
 * _currentStateMachineFactory field by reflection to see which flow it picked.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ActivitiesInterface;
using CommLayerInterface;
using DaliCommunicationModule;
using NfcCommunication;
using StateMachineHandler.WorkflowCliStateMachineFactories;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.Flows
{
    /// <summary>
    /// Each command-line flow started as the program starts it, on the simulated devices of a
    /// temporary SIMULATED_DEVICES file, checked on the drivers and the files it wrote.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class FlowTests : IDisposable
    {
        /// <summary>
        /// One folder per test instance; Dispose deletes it with all its contents.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public FlowTests()
        {
            Directory.CreateDirectory(_folder);
            // Set before the NFC module is created in the next step, so the default drivers land
            // in this folder's devices.xml.
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, Path.Combine(_folder, "devices.xml"));
            // The file with its default DALI driver and NFC driver, as a run leaves it.
            NfcCommunicationFactory.CreateNfcCommunicationModule(false);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, null);
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void DaliFlowWritesTheFeaturesResetsTheDriverAndWritesItsFiles()
        {
            var bus = SimulatedDaliBus.Load();
            // Lowered from the default and saved, so the later check of 254 shows the flow reset
            // it.
            bus.Drivers[0].MaxLevel = 200;
            Save(bus);

            // Exit code 0 is the program's success result; each output option points into the test
            // folder.
            Assert.Equal(0, Run("--feature-file", Sample("features-dali.xml"), "--workflow-file", Sample("workflow.txt"),
                "--datalog", Folder("log"), "--label-data", Folder("label"), "--citytouch", Path.Combine(_folder, "ctc.xml")));

            var driver = SimulatedDaliBus.Load().Drivers.Single();
            // AOC 500 mA and minimum dim level 15 %, then the short address and the levels reset.
            Assert.Equal(new byte[] { 0x01, 0xF4, 0x0F }, driver.ReadMemory(3, 3, 3));
            // The reset leaves the driver without a short address.
            Assert.Equal(SimulatedDriver.NO_SHORT_ADDRESS, driver.ShortAddress);
            Assert.Equal(254, driver.MaxLevel);
            // Each output folder must contain exactly one file.
            Assert.Single(Directory.GetFiles(Folder("log")));
            Assert.Single(Directory.GetFiles(Folder("label")));
            Assert.Contains("<AocValue>", File.ReadAllText(Path.Combine(_folder, "ctc.xml")));
        }

        [Fact]
        public void NfcFlowWritesTheFeaturesAndTheEcoFactorylinkFile()
        {
            var eco = Folder("eco");
            var workflowFile = Path.Combine(_folder, "workflow.txt");
            // A workflow file with just one setting, the EcoFactoryLink output folder.
            File.WriteAllText(workflowFile, "ecofactorylinkoutputlocation = " + eco + "\n");

            Assert.Equal(0, Run("--protocol", "nfc", "--feature-file", Sample("features-nfc.xml"), "--workflow-file", workflowFile));

            var bus = SimulatedDaliBus.Load();
            // AOC 350 mA, minimum dim level 10 %, luminaire 4711 version 3; the DALI driver untouched.
            Assert.Equal(new byte[] { 0x01, 0x5E, 0x0A, 0x00, 0x00, 0x12, 0x67, 0x03 }, bus.NfcDriver.ReadMemory(3, 3, 8));
            Assert.Equal(new byte[] { 0x02, 0xBC, 0x0A }, bus.Drivers.Single().ReadMemory(3, 3, 3));
            // The single file written to the EcoFactoryLink folder must contain this id string.
            Assert.Contains("00172A3B4C5D6E02", File.ReadAllText(Directory.GetFiles(eco).Single()));
        }

        [Fact]
        public void ScheduleFlowResetsTheDriverOnceThenRunsTheSchedule()
        {
            // Without a workflow file factory-new is on: the reset goes on to the schedule.
            Assert.Equal(0, Run("--schedule", Sample("schedule.xml")));

            var driver = SimulatedDaliBus.Load().Drivers.Single();
            // The three levels set by the schedule.
            Assert.Equal(new byte[] { 200, 20, 150 }, new[] { driver.MaxLevel, driver.MinLevel, driver.PowerOnLevel });
            Assert.Equal(new byte[] { 0x00, 0x00, 0x07, 0x5B, 0xCD, 0x15 }, driver.ReadMemory(1, 3, 6));
        }

        [Fact]
        public void IdentifyFlowLogsTheDriverAndChangesNothing()
        {
            var before = File.ReadAllBytes(Path.Combine(_folder, "devices.xml"));
            var output = new StringWriter();
            // The original writer is kept so the finally block restores it even if the assert
            // throws; otherwise later tests would write into this StringWriter.
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, Run("--identify"));
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("unique id 00172A3B4C5D6E01, 12NC 100200300400", output.ToString());
            // Identification only reads, so the device file is byte-identical.
            Assert.Equal(before, File.ReadAllBytes(Path.Combine(_folder, "devices.xml")));
        }

        [Theory]
        [InlineData("missing.xml", null, ExitCode.FeatureFileCouldNotBeLoaded)]
        [InlineData("features-nfc.xml", "checkdevicemodel = true\n", ExitCode.DeviceDoesNotMatchFile)]
        [InlineData("features-dali.xml", "dalicommissionall = true\n", ExitCode.WorkflowInvalidConfiguration)]
        public void AMistakeEndsTheFlowWithItsExitCodeAndLeavesTheDriver(string featureFile, string change, ExitCode exitCode)
        {
            var workflowFile = Path.Combine(_folder, "workflow.txt");
            var lines = File.ReadAllLines(Sample("workflow.txt"));
            // Copies the sample workflow, dropping lines that start with the change's key (the
            // text before the first space, for example "checkdevicemodel") and appending the
            // change; with null the copy is unchanged.
            File.WriteAllLines(workflowFile, change == null ? lines
                : lines.Where(l => !l.StartsWith(change.Split(' ')[0], StringComparison.Ordinal)).Concat(new[] { change }));
            var before = File.ReadAllBytes(Path.Combine(_folder, "devices.xml"));

            // Main returns the ExitCode as an int, so the cast makes the comparison with the
            // expected code.
            Assert.Equal((int)exitCode, Run("--feature-file", Sample(featureFile), "--workflow-file", workflowFile));
            // A failed flow must not have written to any driver.
            Assert.Equal(before, File.ReadAllBytes(Path.Combine(_folder, "devices.xml")));
        }

        [Theory]
        [InlineData(true, CommType.Nfc, "schedule.xml", "DeviceStateMachineFactory")]
        [InlineData(false, CommType.Dali, "", "DaliCliStateMachineFactory")]
        [InlineData(false, CommType.Dali, "schedule.xml", "SchedulerStateMachineFactory")]
        [InlineData(false, CommType.Nfc, "schedule.xml", "NfcCliStateMachineFactory")]
        public void TheSelectorPicksTheFlowFromTheStorage(bool identifyOnly, CommType commType, string schedule, string factory)
        {
            var storage = new WorkflowStorage { IdentifyOnly = identifyOnly, CommunicationType = commType, SchedulerFileLocation = schedule };

            var selector = new CliStateMachineFactory(storage);

            // Depends on the private field's name; if it is renamed, GetField returns null and the
            // test throws.
            var field = typeof(CliStateMachineFactory).GetField("_currentStateMachineFactory", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(factory, field.GetValue(selector).GetType().Name);
        }

        [Theory]
        [InlineData(CommType.Standard)]
        public void TheSelectorRejectsAnUnsupportedCommunicationType(CommType commType)
        {
            var storage = new WorkflowStorage { CommunicationType = commType };

            // Construction itself throws for a communication type that has no CLI flow.
            Assert.Throws<InvalidEnumArgumentException>(() => new CliStateMachineFactory(storage));
        }

        /// <summary>
        /// Runs the program; a flow that does not end within a minute fails the test.
        /// </summary>
        private static int Run(params string[] args)
        {
            // Main runs on the thread pool so a hung flow can be cut off: Wait returns false after
            // 60000 ms and the assert fails, while the task itself keeps running.
            var run = Task.Run(() => Workflow.Program.Main(args));
            Assert.True(run.Wait(60000));
            return run.Result;
        }

        private string Folder(string name)
        {
            // CreateDirectory also returns an existing folder, so calling it twice with the same
            // name is harmless.
            return Directory.CreateDirectory(Path.Combine(_folder, name)).FullName;
        }

        private static void Save(SimulatedDaliBus bus)
        {
            // File.Create replaces any existing file, so the modified bus fully overwrites what
            // was there.
            using (var stream = File.Create(SimulatedDaliBus.FilePath))
            {
                new XmlSerializer(typeof(SimulatedDaliBus)).Serialize(stream, bus);
            }
        }

        private static string Sample(string name, [CallerFilePath] string source = "")
        {
            // The same resolution as in the feature tests: two levels above this file's folder,
            // then samples.
            return Path.Combine(Path.GetDirectoryName(source), "..", "..", "samples", name);
        }
    }
}
