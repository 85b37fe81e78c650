using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayer;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using DaliCommunicationModule;
using DeviceLayerInterface;
using DevLayer;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using NfcCommunication;
using StateMachineHandler;
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using Xunit;

namespace Tests.Activities
{
    /// <summary>
    /// A WorkflowStorage as a CLI flow starts with it, a temporary folder holding the simulated
    /// devices (SIMULATED_DEVICES) and the outputs, and a run of one activity through a
    /// StateMachine and an Executor in which every outcome leads to a step named after it.
    /// </summary>
    public abstract class ActivityTestBase : IDisposable
    {
        protected const string PRINTER_VARIABLE = "SIMULATED_PRINTER";

        protected ActivityTestBase()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, Path.Combine(Folder, "devices.xml"));
            Storage = NewStorage();
        }

        protected string Folder { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        protected WorkflowStorage Storage { get; }

        protected List<string> Log { get; } = new List<string>();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(SimulatedDaliBus.PATH_VARIABLE, null);
            Environment.SetEnvironmentVariable(PRINTER_VARIABLE, null);
            Directory.Delete(Folder, true);
        }

        internal static WorkflowStorage NewStorage()
        {
            return new WorkflowStorage
            {
                ApplicationProfile = WorkflowProfile.WorkflowCli,
                WorkflowConfiguration = new WorkflowConfiguration { IsValid = true, AllMandatoryFieldsProvided = true },
                UniqueDeviceIds = new List<string>(),
                DeviceFeatures = new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>>(),
                FeaturesWrittenToDevice = new List<IFeatureInfo>()
            };
        }

        protected string Run(Activity activity)
        {
            return Run(activity, Storage, Log);
        }

        /// <summary>
        /// Runs the activity and returns the transition its purpose took ("OnSuccess",
        /// "OnFailure", ...), or null when the run ended at the activity.
        /// </summary>
        internal static string Run(Activity activity, IActivityContent content, List<string> log)
        {
            var reached = new List<string>();
            var machine = new StateMachine { StartActivityId = "Activity" };
            machine.AddTransition("Activity", new Transition(activity));
            foreach (TransitionType type in Enum.GetValues(typeof(TransitionType)))
            {
                machine.AddTransition(type.ToString(), new Transition(new Outcome(content, type.ToString(), reached)));
                machine.ModifyTransition("Activity", type, type.ToString());
            }

            var executor = new WorkflowExecutor(machine);
            executor.LoggableEvent += (s, e) => { lock (log) { log.Add(e.Message); } };

            Assert.True(Task.Run(() => executor.Execute()).Wait(30000));
            return reached.SingleOrDefault();
        }

        /// <summary>
        /// Fills the storage as the preparation and identification of a flow do: a communication
        /// manager over the simulated DALI bus and NFC reader, the device layer, the device of the
        /// given protocol identified by it as read and write device with its feature handlers; with
        /// readProperties also its node info, as GetDeviceProperties reads it.
        /// </summary>
        protected IDevice Identify(CommType commType, bool readProperties = true)
        {
            var manager = new CommunicationManager();
            manager.InitProtocol(CommType.Dali, DaliCommunicationFactory.CreateDaliCommHandler());
            manager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommunicationModule(false));
            manager.SwitchToProtocol(commType);
            var devLayer = new DeviceLayer(manager);
            var root = manager.GetNetworkLayout(commType).Root;
            devLayer.MemBankLoader.DataContainerRead(root, "Luminaire", "Gtin", null, null);
            if (readProperties)
            {
                new NodePropertiesProxy(manager).ReadNodeProperties(root);
                Storage.NodeInfo = root.NodeInfo;
            }

            Storage.CommunicationType = commType;
            Storage.CommunicationManager = manager;
            Storage.DevLayer = devLayer;
            var device = devLayer.SelectedDevice;
            Storage.ReadDevice = Storage.WriteDevice = device;
            Storage.FeaturesHandlerInitializers = new FeaturesHandlerInitializers();
            Storage.DeviceFeatures[device] = Storage.FeaturesHandlerInitializers.CreateFeatureHandlers(devLayer, device);
            return device;
        }

        /// <summary>
        /// A feature as a feature file holds it, with parameter names and values in pairs.
        /// </summary>
        protected static SaveDataFeature FileFeature(string featureId, params string[] namesAndValues)
        {
            var feature = new SaveDataFeature { FeatureId = featureId, FeatureVersion = "1" };
            for (var i = 0; i < namesAndValues.Length; i += 2)
            {
                feature.Parameters.Add(new SaveDataParameter { Name = namesAndValues[i], Value = namesAndValues[i + 1] });
            }

            return feature;
        }

        /// <summary>
        /// Sets the feature of the identified device from the feature file data and lists it as
        /// written, as writing the feature file leaves it.
        /// </summary>
        protected void Written(SaveDataFeature data)
        {
            var feature = Storage.FeatureInfos.Single(f => f.Feature.FeatureId == data.FeatureId);
            Assert.True(feature.DataHandlerFacade.SetFeatureData(data, true));
            Storage.FeaturesWrittenToDevice.Add(feature);
        }

        /// <summary>
        /// The step a run reaches through the outcome it is named after; it only records that.
        /// </summary>
        internal class Outcome : Activity
        {
            private readonly string _name;
            private readonly List<string> _reached;

            public Outcome(IActivityContent content, string name, List<string> reached) : base(content, false)
            {
                _name = name;
                _reached = reached;
            }

            public override string Name => _name;

            protected override void ResetActivity()
            {
            }

            protected override void RunActivity()
            {
                _reached.Add(_name);
                InvokeDone(new SuccessPurpose());
            }
        }
    }
}
