/*
 * Checks a DALI workflow configuration for flag combinations that conflict and records the outcome
 * on the configuration itself, in IsValid and ErrorMessage, rather than returning or throwing. The
 * protocol-level entry point only delegates, so both methods give the same result.
 */
namespace WorkflowDataHandler
{
    using global::Languages.Resources;
    using global::Languages;

    public class DaliWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            // Resetting first lets a configuration that was rejected before pass once its flags no
            // longer conflict. The three checks below are independent, and each failing one
            // overwrites ErrorMessage, so when several fail the last one (CommissionAll with
            // DaliFactoryNew) is the message kept.
            workflowConfiguration.IsValid = true;
            workflowConfiguration.ErrorMessage = string.Empty;

            if (workflowConfiguration.CommissionAll == false)
            {
                if (workflowConfiguration.MultipleDeviceConfiguring == true)
                {
                    if (workflowConfiguration.WriteAndVerify == true)
                    {
                        workflowConfiguration.IsValid = false;
                        workflowConfiguration.ErrorMessage = Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithVerifyWithoutCommissionAll);
                    }
                }
            }

            if (workflowConfiguration.MultipleDeviceConfiguring == true)
            {
                if (workflowConfiguration.IdentifyAlways == false)
                {
                    workflowConfiguration.IsValid = false;
                    workflowConfiguration.ErrorMessage = Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify);
                }
            }

            if (workflowConfiguration.CommissionAll == true)
            {
                if (workflowConfiguration.DaliFactoryNew == true)
                {
                    workflowConfiguration.IsValid = false;
                    workflowConfiguration.ErrorMessage = Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew);
                }
            }
        }

        /// <summary>
        /// No further rules are added at protocol level for DALI.
        /// </summary>
        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            this.ValidateWorkflowFile(workflowConfiguration);
        }
    }
}
