using System;
using System.Resources;
using CommLayerInterface;
using HWProfile;
using StateMachineHandler;
using StateMachineHandler.WorkflowCliStateMachineFactories;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace Workflow
{
    /// <summary>
    /// The console start: reads the options and the workflow file into a storage, runs the
    /// command-line flow the storage selects, prints what it logs and its last step, and ends with
    /// the exit code of the run.
    /// </summary>
    public static class Program
    {
        public const string Usage = "usage: Workflow.exe [--protocol dali|nfc] [--feature-file FILE] [--workflow-file FILE] "
            + "[--schedule FILE] [--identify] [--datalog DIR] [--label-data DIR] [--citytouch FILE]";

        public static int Main(string[] args)
        {
            var options = Options.Parse(args);
            if (options == null)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            WorkflowConfiguration workflowConfiguration;
            try
            {
                workflowConfiguration = ReadWorkflowConfiguration(options.WorkflowFile, options.Protocol);
            }
            catch (Exception e) when (e is WorkflowFileParserException || e is ArgumentException)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            var workflowStorage = CreateStorage(options, workflowConfiguration);
            HWProfileMaster.ApplicationProfile = ApplicationProfile.Cli_No_Gui;

            var factory = new CliStateMachineFactory(workflowStorage);
            var stateMachine = factory.GetStateMachine(workflowStorage, false, false);
            factory.ModifyStateMachine(stateMachine, workflowStorage, false);

            var executor = new WorkflowExecutor(stateMachine);
            executor.LoggableEvent += (sender, e) => Console.WriteLine("{0}: {1}", e.Level, e.Message);
            executor.Execute();

            var stepAndGuiMessage = workflowStorage.StepAndGuiMessage;
            Console.WriteLine("Last step {0}, exit code {1} ({2}) {3}", stepAndGuiMessage.Item1,
                workflowStorage.PrintableLastExitCode, (int)workflowStorage.LastExitCode, stepAndGuiMessage.Item2);
            return (int)workflowStorage.LastExitCode;
        }

        /// <summary>
        /// Parses the workflow file (none = the parser's defaults) and validates the result for the
        /// protocol. Parse errors are thrown; rule conflicts are left in IsValid and ErrorMessage,
        /// which the prepare step of the flow reports.
        /// </summary>
        public static WorkflowConfiguration ReadWorkflowConfiguration(string workflowFile, CommType protocol)
        {
            var parser = new WorkflowFileParser();
            parser.ParseWorkflowFile(workflowFile, protocol);
            var workflowConfiguration = new WorkflowConfiguration
            {
                WriteAndVerify = parser.WriteAndVerify,
                IdentifyAlways = parser.IdentifyAlways,
                MultipleDeviceConfiguring = parser.MultipleDeviceConfiguring,
                CommissionAll = parser.CommissionAll,
                CheckDeviceModel = parser.CheckDeviceModel,
                DaliFactoryNew = parser.DaliFactoryNew,
                EcoFactoryLinkOutputLocation = parser.EcoFactoryLinkOutputLocation,
                EcoFactoryLinkEnabled = parser.EcoFactoryLinkEnabled,
                CheckDevicePresent = parser.CheckDevicePresent,
                AllMandatoryFieldsProvided = parser.AllMandatoryFieldsProvided
            };
            WorkflowFileValidatorStrategy.GetWorkflowFileValidator(protocol).ValidateWorkflowFileForProtocol(workflowConfiguration);
            return workflowConfiguration;
        }

        /// <summary>
        /// The storage of a command-line run: every field a command-line flow reads that no step
        /// sets.
        /// </summary>
        public static WorkflowStorage CreateStorage(Options options, WorkflowConfiguration workflowConfiguration)
        {
            var workflowStorage = new WorkflowStorage
            {
                ApplicationProfile = WorkflowProfile.WorkflowCli,
                CommunicationType = options.Protocol,
                WorkflowConfiguration = workflowConfiguration,
                WorkflowConfigurationFileLocation = options.WorkflowFile,
                UseWorkflowConfigFile = options.WorkflowFile != null,
                FileLocation = options.FeatureFile,
                SchedulerFileLocation = options.Schedule,
                IdentifyOnly = options.Identify,
                DataLoggingEnabled = options.DataLogFolder != null,
                DataLoggingFileLocation = options.DataLogFolder,
                LabelDataEnabled = options.LabelDataFolder != null,
                LabelDataLocation = options.LabelDataFolder,
                CityTouchClientSerializedViewmodelsLocation = options.CityTouchFile
            };

            // The NFC setup picks the first reader when the selected interface reads "not found"
            // (the activities' own text for it).
            if (options.Protocol == CommType.Nfc)
            {
                workflowStorage.SelectedInterface =
                    new ResourceManager("20568", typeof(WorkflowStorage).Assembly).GetString("NotFound");
            }

            return workflowStorage;
        }
    }
}
