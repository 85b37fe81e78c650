using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayerInterface;
using DaliCommunicationModule;
using NfcCommunication;
using StateMachineHandler;
using StateMachineHandler.WorkflowGuiStateMachineFactories;
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using Xunit;

namespace Tests.Gui
{
    /// <summary>
    /// The flows the GUI selector picks, run on the real executor and storage over the simulated
    /// devices of a temporary SIMULATED_DEVICES file, driven as the GUI drives them (see Gui).
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class GuiFlowTests : IDisposable
    {
        private const string PRINTER_VARIABLE = "SIMULATED_PRINTER";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public GuiFlowTests()
        {
            Directory.CreateDirectory(_folder);
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, Path.Combine(_folder, "devices.xml"));
            Environment.SetEnvironmentVariable(PRINTER_VARIABLE, Path.Combine(_folder, "labels"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, null);
            Environment.SetEnvironmentVariable(PRINTER_VARIABLE, null);
            Directory.Delete(_folder, true);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FeatureFileSelectionAsksAgainUntilTheFileLoads(bool wait)
        {
            var storage = NewStorage(CommType.Dali, "features-dali.xml");
            var gui = new Gui(storage);
            if (wait)
            {
                // No file picked yet: the user picks it on the error view and confirms.
                storage.FileLocation = "";
                gui.Answer(Step.OpenFileError, UserAction.None, () => storage.FileLocation = Sample("features-dali.xml"));
            }

            gui.Run(CommType.Dali, ExecutionDone.None, DeviceConfigurationMode.Unlimited, wait);

            var retried = wait ? new[] { Step.OpenFileError, Step.OpenFile } : new Step[0];
            Assert.Equal(Expected(Step.PrepareSystem, Step.OpenFile).Concat(retried).Concat(Expected(Step.Stop)).ToList(), gui.Path);
            Assert.Equal("Aoc", storage.FeatureConfigFileData.Features[0].FeatureId);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void StandardPreparesFindsNoProtocolAndStops(bool wait)
        {
            var storage = NewStorage(CommType.Standard, null);
            var gui = new Gui(storage);

            gui.Run(CommType.Standard, ExecutionDone.Sequence, DeviceConfigurationMode.BatchSize, wait);

            Assert.Equal(Expected(Step.PrepareSystem, Step.ProtocolSettings, Step.SystemError, Step.Stop), gui.Path);
            Assert.Equal(ExitCode.NoDeviceDetected, storage.LastExitCode);
        }

        /// <summary>
        /// Two drivers on the bus, configured one after the other in a batch of two; the schedule
        /// runs after each print. In Normal (Unlimited) mode the selector takes
        /// DeviceConfigurationModifier; there the label also asks for its specific data.
        /// </summary>
        [Theory]
        [InlineData(DeviceConfigurationMode.BatchSize, true)]
        [InlineData(DeviceConfigurationMode.BatchSize, false)]
        [InlineData(DeviceConfigurationMode.Unlimited, true)]
        [InlineData(DeviceConfigurationMode.Unlimited, false)]
        public void DaliBatchOfTwoDriversEndsInFinishBatch(DeviceConfigurationMode selectorMode, bool wait)
        {
            var bus = SimulatedDaliBus.Load();
            var second = SimulatedDriver.CreateDefault();
            second.ShortAddress = 1;
            second.UniqueId[7] = 0x09;
            bus.Drivers.Add(second);
            Save(bus);
            var storage = NewStorage(CommType.Dali, "features-dali.xml");
            storage.ConfigurationMode = DeviceConfigurationMode.Configuration;
            storage.WorkflowConfiguration.MultipleDeviceConfiguring = true;
            storage.WorkflowConfiguration.CommissionAll = true;
            storage.SchedulerFileLocation = Sample("schedule.xml");
            storage.BatchSize = 2;
            storage.LabelPrintingSpecificData = selectorMode == DeviceConfigurationMode.Unlimited;
            var gui = new Gui(storage);

            gui.Run(CommType.Dali, ExecutionDone.Sequence, selectorMode, wait, Step.FinishBatch);

            Assert.Equal(Expected(Step.Printing, Step.RunSchedule, Step.AssignConfigurationResult, Step.DataLogging, Step.FinishBatch, Step.Stop),
                gui.Path.Skip(gui.Path.Count - 6).ToList());
            Assert.Equal(2, gui.Path.Count(s => s == Step.IdentifyDevice));
            Assert.Equal(storage.LabelPrintingSpecificData ? 2 : 0, gui.Path.Count(s => s == Step.AddSpecificLabelData));
            Assert.Equal(2, storage.UniqueDeviceIds.Count);
            foreach (var driver in SimulatedDaliBus.Load().Drivers)
            {
                // AOC 500 mA and minimum dim level 15 %; the schedule's max level.
                Assert.Equal(new byte[] { 0x01, 0xF4, 0x0F }, driver.ReadMemory(3, 3, 3));
                Assert.Equal(200, driver.MaxLevel);
            }
        }

        /// <summary>
        /// Outside direct printing the NFC flow has no label image step; in direct printing the
        /// label is printed on the stand-in printer.
        /// </summary>
        [Theory]
        [InlineData(DeviceConfigurationMode.BatchSize, true)]
        [InlineData(DeviceConfigurationMode.DirectPrinting, false)]
        public void NfcBatchWritesTheDriverOnTheReaderAndEndsInFinishBatch(DeviceConfigurationMode mode, bool wait)
        {
            var storage = NewStorage(CommType.Nfc, "features-nfc.xml");
            storage.ConfigurationMode = mode;
            var printing = mode == DeviceConfigurationMode.DirectPrinting;
            if (printing)
            {
                ConnectPrinter(storage, true);
            }

            var gui = new Gui(storage);

            gui.Run(CommType.Nfc, ExecutionDone.Sequence, mode, wait, Step.FinishBatch);

            Assert.Equal(Expected(Step.EnterBatchSize, Step.WaitForDevice, Step.InitializeCommunication, Step.IdentifyDevice),
                gui.Path.SkipWhile(s => s != Step.EnterBatchSize).Take(4).ToList());
            Assert.Equal(printing, gui.Path.Contains(Step.GenerateLabelImage));
            Assert.Equal(Expected(Step.Printing, Step.AssignConfigurationResult, Step.DataLogging, Step.FinishBatch, Step.Stop),
                gui.Path.Skip(gui.Path.Count - 5).ToList());
            // AOC 350 mA and minimum dim level 10 %.
            Assert.Equal(new byte[] { 0x01, 0x5E, 0x0A }, SimulatedDaliBus.Load().NfcDriver.ReadMemory(3, 3, 3));
            if (printing)
            {
                Assert.Single(Directory.GetFiles(Path.Combine(_folder, "labels")));
            }
        }

        /// <summary>
        /// The same driver stays on the reader for the second device of a batch of two: the unique
        /// id check refuses it; the first device's label holds its id.
        /// </summary>
        [Fact]
        public void NfcBatchRefusesTheSameDriverTheSecondTime()
        {
            var storage = NewStorage(CommType.Nfc, "features-nfc.xml");
            storage.BatchSize = 2;
            storage.CheckUniqueId = true;
            storage.LabelPrintingPrintDeviceUniqueId = true;
            SimulatedNfcReader reader = null;
            SimulatedDriver driver = null;
            // The user lifts the driver off the reader after the first device and lays it back.
            var gui = new Gui(storage).Answer(Step.WaitForDevice, UserAction.None)
                .Answer(Step.WaitForDeviceLeave, UserAction.None, () =>
                {
                    var layer = storage.CommunicationManager.GetCurrentCommunicationLayer;
                    reader = (SimulatedNfcReader)layer.GetType().GetProperty("Handler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(layer);
                    driver = reader.Driver;
                    reader.Driver = null;
                })
                .Answer(Step.WaitForDevice, UserAction.None, () => reader.Driver = driver);

            gui.Run(CommType.Nfc, ExecutionDone.Sequence, DeviceConfigurationMode.BatchSize, false, Step.UniqueIdCheckFailure);

            var second = gui.Path.LastIndexOf(Step.UniqueIdCheck);
            Assert.True(second > gui.Path.IndexOf(Step.WaitForDeviceLeave));
            Assert.Equal(Step.UniqueIdCheckFailure, gui.Path[second + 1]);
            Assert.Contains("The device has already been configured.", storage.StepAndGuiMessage.Item2);
            var id = BitConverter.ToString(SimulatedDaliBus.Load().NfcDriver.UniqueId).Replace("-", string.Empty);
            Assert.Equal(new[] { id }, storage.UniqueDeviceIds);
            Assert.Equal(id, Tests.Activities.LabelContent.Of(storage)[LblModule.LabelContentItem.Id]);
        }

        /// <summary>
        /// In Normal (Unlimited) mode the NFC flow is ConfigurationStateMachineModifier's: a cancel
        /// goes back to preparing the system. The user first asks to enter the batch size again
        /// (No), then cancels, then confirms.
        /// </summary>
        [Fact]
        public void NfcCancelThroughTheModifierPreparesTheSystemAgain()
        {
            var storage = NewStorage(CommType.Nfc, "features-nfc.xml");
            var gui = new Gui(storage).Answer(Step.EnterBatchSize, UserAction.No).Answer(Step.EnterBatchSize, UserAction.Cancel);

            gui.Run(CommType.Nfc, ExecutionDone.Sequence, DeviceConfigurationMode.Unlimited, true, Step.FinishBatch);

            Assert.Equal(Expected(Step.PrepareSystem, Step.OpenFile, Step.ValidateDirectPrinter, Step.EnterBatchSize, Step.EnterBatchSize,
                Step.PrepareSystem, Step.OpenFile, Step.ValidateDirectPrinter, Step.EnterBatchSize, Step.WaitForDevice),
                gui.Steps.Take(10).ToList());
            Assert.Equal(Step.FinishBatch, gui.Path[gui.Path.Count - 2]);
        }

        /// <summary>
        /// The printer is not connected when the file is opened: the user connects it and retries,
        /// or skips the check and goes on to the schedule. A cancel at the batch size goes to the
        /// next-device prompt (the DALI flow's cancel target).
        /// </summary>
        [Theory]
        [InlineData(UserAction.Retry)]
        [InlineData(UserAction.Skip)]
        public void DaliPrinterRetryOrSkipAndBatchCancelAnsweredByTheUser(UserAction printerAnswer)
        {
            var storage = NewStorage(CommType.Dali, "features-dali.xml");
            storage.ConfigurationMode = DeviceConfigurationMode.Configuration;
            ConnectPrinter(storage, false);
            var gui = new Gui(storage)
                .Answer(Step.PrinterError, printerAnswer, () => Directory.CreateDirectory(Path.Combine(_folder, "labels")))
                .Answer(Step.EnterBatchSize, UserAction.Cancel);

            gui.Run(CommType.Dali, ExecutionDone.Sequence, DeviceConfigurationMode.BatchSize, true, Step.DoneAndConnectNextDevice);

            var retried = printerAnswer == UserAction.Retry ? new[] { Step.ValidateDirectPrinter } : new Step[0];
            Assert.Equal(Expected(Step.PrepareSystem, Step.OpenFile, Step.ValidateDirectPrinter, Step.PrinterError).Concat(retried)
                .Concat(Expected(Step.LoadSchedule, Step.EnterBatchSize, Step.DoneAndConnectNextDevice, Step.Stop)).ToList(), gui.Path);
        }

        /// <summary>
        /// The data log after a configured device cannot be written and the user skips it: the flow
        /// waits for the device to leave instead of exporting and printing the device again.
        /// </summary>
        [Fact]
        public void NfcSkippedDataLogWaitsForTheDeviceToLeave()
        {
            var storage = NewStorage(CommType.Nfc, "features-nfc.xml");
            // A file stands where the data log folder would be.
            File.WriteAllText(Path.Combine(_folder, "log"), string.Empty);
            storage.DataLoggingEnabled = true;
            storage.DataLoggingFileLocation = Path.Combine(_folder, "log");
            var gui = new Gui(storage).Answer(Step.DataLoggingError, UserAction.Skip);

            gui.Run(CommType.Nfc, ExecutionDone.Sequence, DeviceConfigurationMode.BatchSize, true, Step.WaitForDeviceLeave);

            Assert.Equal(Expected(Step.AssignConfigurationResult, Step.DataLogging, Step.DataLoggingError, Step.WaitForDeviceLeave, Step.Stop),
                gui.Path.Skip(gui.Path.Count - 5).ToList());
        }

        [Theory]
        [InlineData(typeof(WorkflowExecutor), ExecutionDone.None, CommType.Dali, DeviceConfigurationMode.Unlimited, "SelectFeatureFileStateMachineFactory")]
        [InlineData(typeof(WorkflowInitializeExecutor), ExecutionDone.Sequence, CommType.Dali, DeviceConfigurationMode.Unlimited, "DeviceConfigurationModifier")]
        [InlineData(typeof(WorkflowInitializeExecutor), ExecutionDone.Sequence, CommType.Dali, DeviceConfigurationMode.BatchSize, "WorkflowStateMachineFactory")]
        [InlineData(typeof(WorkflowPreSingleShotExecutor), ExecutionDone.PreSingleShot, CommType.Nfc, DeviceConfigurationMode.Unlimited, "ConfigurationStateMachineModifier")]
        [InlineData(typeof(WorkflowSingleShotExecutor), ExecutionDone.SingleShot, CommType.Nfc, DeviceConfigurationMode.SingleShot, "FullWorkflowStateMachineFactory")]
        [InlineData(typeof(WorkflowSingleShotExecutor), ExecutionDone.SingleShot, CommType.Standard, DeviceConfigurationMode.Unlimited, "WorkflowStateMachineFactory2")]
        public void EachExecutorRecordsWhyItsRunEndedAndTheSelectorChoosesFromIt(Type executorType, ExecutionDone done, CommType commType,
            DeviceConfigurationMode mode, string factory)
        {
            var gui = new Gui(NewStorage(CommType.Standard, null));

            var executor = gui.Run(CommType.Standard, ExecutionDone.Sequence, mode, false, Step.None, executorType);

            Assert.Equal(done, executor.ExecutionDone);
            var selector = new WorkflowStateMachineFactory(commType, executor.ExecutionDone, mode);
            var field = typeof(WorkflowStateMachineFactory).GetField("_currentStateMachineFactory", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(factory, field.GetValue(selector).GetType().Name);
        }

        [Fact]
        public void TheSelectorRejectsAnUnsupportedCommunicationType()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new WorkflowStateMachineFactory(CommType.USBCOM, ExecutionDone.Sequence, DeviceConfigurationMode.Unlimited));
        }

        /// <summary>
        /// The storage as the GUI fills it from its preferences: one batch device unless set
        /// otherwise, writing and verifying, nothing logged, exported or printed.
        /// </summary>
        private static WorkflowStorage NewStorage(CommType commType, string featureFile)
        {
            return new WorkflowStorage
            {
                ApplicationProfile = WorkflowProfile.WorkflowGui,
                UseLocalPreferences = true,
                CommunicationType = commType,
                SelectedPort = SimulatedNfcReader.PORT,
                WorkflowConfiguration = new WorkflowConfiguration { IsValid = true, AllMandatoryFieldsProvided = true, WriteAndVerify = true },
                UniqueDeviceIds = new List<string>(),
                FileLocation = featureFile == null ? null : Sample(featureFile),
                ConfigurationMode = DeviceConfigurationMode.BatchSize,
                BatchSize = 1
            };
        }

        /// <summary>
        /// Printing on, with the stand-in printer; its folder exists only when connected.
        /// </summary>
        private void ConnectPrinter(WorkflowStorage storage, bool connected)
        {
            if (connected)
            {
                Directory.CreateDirectory(Path.Combine(_folder, "labels"));
            }

            storage.LabelPrintingEnablePrinter = true;
            storage.LabelPrintingSelectedPrinter = "labels";
            storage.LabelFontSize = 10;
        }

        private static List<Step> Expected(params Step[] steps)
        {
            return steps.ToList();
        }

        private static void Save(SimulatedDaliBus bus)
        {
            using (var stream = File.Create(SimulatedDaliBus.FilePath))
            {
                new XmlSerializer(typeof(SimulatedDaliBus)).Serialize(stream, bus);
            }
        }

        private static string Sample(string name, [CallerFilePath] string source = "")
        {
            return Path.Combine(Path.GetDirectoryName(source), "..", "..", "samples", name);
        }

        /// <summary>
        /// The GUI around a run: it shows each step the storage is given and, as its user, answers
        /// it (a scripted UserAction, else none) and completes the interaction; it counts a device
        /// into the batch when its result is assigned, and closes (terminates the run) at a chosen
        /// step.
        /// </summary>
        private class Gui
        {
            private readonly WorkflowStorage _storage;
            private readonly Dictionary<Step, Queue<Tuple<UserAction, Action>>> _answers = new Dictionary<Step, Queue<Tuple<UserAction, Action>>>();
            private Executor _executor;
            private Step _closeAt;
            private UserAction _userAction;
            private bool _deviceConnected;
            private string _fileLocation;

            public Gui(WorkflowStorage storage)
            {
                _storage = storage;
                _fileLocation = storage.FileLocation;
                _storage.StorageChangedEvent += OnStorageChanged;
            }

            /// <summary>
            /// Every step the storage was given, in order.
            /// </summary>
            public List<Step> Steps { get; } = new List<Step>();

            /// <summary>
            /// The steps without repeats in a row.
            /// </summary>
            public List<Step> Path => Steps.Where((s, i) => i == 0 || Steps[i - 1] != s).ToList();

            public Gui Answer(Step step, UserAction userAction, Action before = null)
            {
                if (!_answers.ContainsKey(step))
                {
                    _answers[step] = new Queue<Tuple<UserAction, Action>>();
                }

                _answers[step].Enqueue(Tuple.Create(userAction, before));
                return this;
            }

            public Executor Run(CommType commType, ExecutionDone executionDone, DeviceConfigurationMode mode, bool wait,
                Step closeAt = Step.None, Type executorType = null)
            {
                var factory = new WorkflowStateMachineFactory(commType, executionDone, mode);
                var stateMachine = factory.GetStateMachine(_storage, wait, false);
                factory.ModifyStateMachine(stateMachine, _storage, wait);
                _closeAt = closeAt;
                _executor = (Executor)Activator.CreateInstance(executorType ?? typeof(WorkflowExecutor), stateMachine);

                Assert.True(Task.Run(() => _executor.Execute()).Wait(60000), string.Join(", ", Path));
                return _executor;
            }

            private void OnStorageChanged(object sender, EventArgs e)
            {
                lock (Steps)
                {
                    // The storage also tells of a user action, a connection or a file picked; only
                    // a step it was given is a view.
                    var notAStep = _storage.UserAction != _userAction || _storage.DeviceConnected != _deviceConnected
                        || _storage.FileLocation != _fileLocation;
                    _userAction = _storage.UserAction;
                    _deviceConnected = _storage.DeviceConnected;
                    _fileLocation = _storage.FileLocation;
                    if (notAStep)
                    {
                        return;
                    }

                    var step = _storage.CurrentStep;
                    Steps.Add(step);
                    if (step == Step.AssignConfigurationResult)
                    {
                        _storage.BatchProgress++;
                    }

                    if (step == _closeAt)
                    {
                        _executor.Terminate();
                        return;
                    }

                    Queue<Tuple<UserAction, Action>> answers;
                    if (_answers.TryGetValue(step, out answers) && answers.Count > 0)
                    {
                        var answer = answers.Dequeue();
                        answer.Item2?.Invoke();
                        _storage.UserAction = answer.Item1;
                    }

                    _executor.CompleteUserInteraction();
                }
            }
        }
    }
}
