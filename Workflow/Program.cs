using System;
using CommLayerInterface;
using WorkflowDataHandler;

namespace Workflow
{
    /// <summary>
    /// The console start: reads the options, parses and validates the workflow file for the
    /// protocol, and ends with the exit code of the run.
    /// </summary>
    public static class Program
    {
        public const string Usage = "usage: Workflow.exe [--protocol dali|nfc] [--feature-file FILE] [--workflow-file FILE] "
            + "[--schedule FILE] [--identify] [--datalog DIR] [--label-data DIR] [--citytouch DIR]";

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

            if (!workflowConfiguration.IsValid)
            {
                Console.Error.WriteLine(workflowConfiguration.ErrorMessage);
                return 1;
            }
            Console.WriteLine("Workflow configuration is valid.");
            return 0;
        }

        /// <summary>
        /// Parses the workflow file (none = the parser's defaults) and validates the result for the
        /// protocol. Parse errors are thrown; rule conflicts are left in IsValid and ErrorMessage.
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
    }
}
