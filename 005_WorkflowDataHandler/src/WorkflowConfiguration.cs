/*
 * Holds workflow settings as independent, settable properties with no logic, so flags like IsValid
 * and AllMandatoryFieldsProvided are not computed here and must be set by whoever fills the
 * object.
 */
namespace WorkflowDataHandler
{
    /// <summary>
    /// Configuration of workflow.
    /// </summary>
    public class WorkflowConfiguration
    {
        public bool IdentifyAlways { get; set; }
        public bool MultipleDeviceConfiguring { get; set; }
        public bool WriteAndVerify { get; set; }
        public bool IsValid { get; set; }
        public bool AllMandatoryFieldsProvided { get; set; }
        /// <summary>
        /// Nothing here keeps this message in step with IsValid.
        /// </summary>
        public string ErrorMessage { get; set; }
        public bool IgnoreWarnings { get; set; }
        public bool CommissionAll { get; set; }
        public bool CheckDeviceModel { get; set; }
        public bool DaliFactoryNew { get; set; }
        public string EcoFactoryLinkOutputLocation { get; set; }
        public bool EcoFactoryLinkEnabled { get; set; }
        public bool CheckDevicePresent { get; set; }
    }
}
