/*
 * Rejects every workflow configuration with the invalid-protocol message, whatever its flags; both
 * methods give the same result.
 */
namespace WorkflowDataHandler
{
    using global::Languages.Resources;
    using global::Languages;

    public class NullWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            // Nothing is inspected, so no configuration can pass through this validator.
            workflowConfiguration.IsValid = false;
            workflowConfiguration.ErrorMessage = Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_InvalidProtocolProvided);
        }

        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            this.ValidateWorkflowFile(workflowConfiguration);
            workflowConfiguration.IsValid = false;
            workflowConfiguration.ErrorMessage = Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileValidator_InvalidProtocolProvided);
        }
    }
}
