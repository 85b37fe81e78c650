/*
 * Validates a workflow configuration for NFC: the plain check always passes, while the protocol
 * check requires an existing output directory when EcoFactoryLink is enabled and then forces the
 * DALI-oriented flags to fixed values.
 */
namespace WorkflowDataHandler
{
    using global::Languages.Resources;
    using global::Languages;
    using System.IO;

    public class NfcWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            workflowConfiguration.IsValid = true;
            workflowConfiguration.ErrorMessage = string.Empty;
        }

        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            this.ValidateWorkflowFile(workflowConfiguration);

            if (workflowConfiguration.EcoFactoryLinkEnabled)
            {
                if (!Directory.Exists(workflowConfiguration.EcoFactoryLinkOutputLocation))
                {
                    workflowConfiguration.IsValid = false;
                    workflowConfiguration.ErrorMessage = string.Format(Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_EcoFactoryLinkPathDoesNotExist), workflowConfiguration.EcoFactoryLinkOutputLocation);
                }
            }

            // These assignments run whether or not the directory check failed and override
            // whatever the workflow file set, so later code sees write-and-verify and
            // identify-always on, and multi-device, commission-all, factory-new and presence
            // checks off.
            workflowConfiguration.WriteAndVerify = true;
            workflowConfiguration.IdentifyAlways = true;
            workflowConfiguration.MultipleDeviceConfiguring = false;
            workflowConfiguration.CommissionAll = false;
            workflowConfiguration.DaliFactoryNew = false;
            workflowConfiguration.CheckDevicePresent = false;
        }
    }
}
