using System.Linq;
using CommLayerInterface;

namespace WorkflowDataHandler
{
    public partial class WorkflowFileParser
    {
        /// <summary>
        /// The options a DALI workflow file must set. The check-present and output-location keys
        /// may be left out; for NFC the validator fixes the DALI options instead.
        /// </summary>
        private static readonly string[] DaliMandatoryFields =
        {
            VERIFY, IDENTIFY_ALWAYS, MULTIPLE_DEVICE_CONFIGURING, COMMISSION_ALL, CHECK_DEVICE_MODEL, DALI_FACTORY_NEW
        };

        private void CheckMandatoryFields(CommType commType)
        {
            if (commType == CommType.Dali && !DaliMandatoryFields.All(_settings.ContainsKey))
            {
                AllMandatoryFieldsProvided = false;
            }
        }
    }
}
