using CommLayerInterface;

namespace WorkflowDataHandler
{
    public static class WorkflowFileValidatorStrategy
    {
        // This factory method contains the strategy that should be followed when determining the appropriate
        // strategy to use for validating a workflow file. This method may evolve through the releases.
        public static IWorkflowFileValidator GetWorkflowFileValidator(CommType commType)
        {
            // Only Dali and Nfc have dedicated validators.
            switch (commType)
            {
                case CommType.Dali:
                    return new DaliWorkflowFileValidatorStrategy();

                case CommType.Nfc:
                    return new NfcWorkflowFileValidatorStrategy();
            }

            // Any other comm type gets a null-object validator instead of null, so callers need no
            // null check.
            return new NullWorkflowFileValidatorStrategy();
        }
    }
}
