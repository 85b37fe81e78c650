/*
 * Holds the settings a workflow file can set and resets them to defaults before each parse.
 * ParseWorkflowFile calls ResetSettingsToDefaults and then the derived Parse. Any setting the file
 * omits keeps its default, and so does every setting when Parse skips the file. By default
 * write-and-verify, identify-always and factory-new are on, the other flags are off, and the
 * strings are empty.
 */
using CommLayerInterface;

namespace WorkflowDataHandler
{
    public abstract class WorkflowFileParserBase
    {
        public bool WriteAndVerify { get; protected set; }
        public bool IdentifyAlways { get; protected set; }
        public bool MultipleDeviceConfiguring { get; protected set; }
        public bool CommissionAll { get; protected set; }
        public bool CheckDeviceModel { get; protected set; }
        public bool DaliFactoryNew { get; protected set; }
        public string EcoFactoryLinkOutputLocation { get; protected set; }
        public bool EcoFactoryLinkEnabled { get; protected set; }
        public bool CheckDevicePresent { get; protected set; }

        /// <summary>
        /// Reset to true on every parse. Unlike the file-driven flags, which only derived parsers
        /// can set, its setter is public.
        /// </summary>
        public bool AllMandatoryFieldsProvided { get; set; }

        public bool LabelDataPrinterEnable { get; set; }
        public string LabelDataPrinter { get; set; }
        public string LabelDataLabel { get; set; }

        public void ParseWorkflowFile(string fileLocation, CommType commType)
        {
            ResetSettingsToDefaults();
            Parse(fileLocation, commType);
        }

        protected abstract void Parse(string fileLocation, CommType commType);

        private void ResetSettingsToDefaults()
        {
            AllMandatoryFieldsProvided = true;
            WriteAndVerify = true;
            IdentifyAlways = true;
            MultipleDeviceConfiguring = false;
            CommissionAll = false;
            CheckDeviceModel = false;
            DaliFactoryNew = true;
            EcoFactoryLinkEnabled = false;
            EcoFactoryLinkOutputLocation = string.Empty;
            CheckDevicePresent = false;
            LabelDataPrinterEnable = false;
            LabelDataPrinter = string.Empty;
            LabelDataLabel = string.Empty;
        }
    }
}
