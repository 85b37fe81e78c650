/*
 * Tests the workflow validators. The strategy picks a validator by CommType. The Dali validator
 * sets IsValid and ErrorMessage when options conflict. The NFC validator checks the EcoFactoryLink
 * folder and overwrites five options. The null validator always marks the configuration invalid.
 */
using System;
using System.IO;
using CommLayerInterface;
using WorkflowDataHandler;
using Xunit;

namespace Tests.WorkflowDataHandler
{
    public class WorkflowFileValidatorTests
    {
        private const string VerifyWithoutCommissionAll = "Multiple devices conflicts with verify without commission all.";
        private const string SingleIdentify = "Multiple devices conflicts with single identify.";
        private const string FactoryNew = "Commission all conflicts with DALI factory new.";

        [Theory]
        [InlineData(CommType.Dali, typeof(DaliWorkflowFileValidatorStrategy))]
        [InlineData(CommType.Nfc, typeof(NfcWorkflowFileValidatorStrategy))]
        [InlineData(CommType.Util, typeof(NullWorkflowFileValidatorStrategy))]
        public void StrategyPicksTheValidatorOfTheProtocol(CommType commType, Type validatorType)
        {
            Assert.IsType(validatorType, WorkflowFileValidatorStrategy.GetWorkflowFileValidator(commType));
        }

        /// <summary>
        /// Row 1 is valid because neither multi-device nor commission-all is set. Row 4 shows that
        /// factory-new conflicts only together with commission-all. Row 5 meets the condition of
        /// row 2 and also has identify off, and the single-identify message is the one reported.
        /// </summary>
        [Theory]
        [InlineData(false, false, true, true, true, "")]
        [InlineData(false, true, true, true, false, VerifyWithoutCommissionAll)]
        [InlineData(true, true, false, false, false, SingleIdentify)]
        [InlineData(true, false, true, true, true, FactoryNew)]
        [InlineData(false, true, true, false, false, SingleIdentify)]
        public void DaliRejectsConflictingOptions(bool commissionAll, bool multiple, bool verify, bool identify, bool factoryNew, string message)
        {
            var configuration = new WorkflowConfiguration
            {
                CommissionAll = commissionAll,
                MultipleDeviceConfiguring = multiple,
                WriteAndVerify = verify,
                IdentifyAlways = identify,
                DaliFactoryNew = factoryNew
            };

            new DaliWorkflowFileValidatorStrategy().ValidateWorkflowFileForProtocol(configuration);

            Assert.Equal(message.Length == 0, configuration.IsValid);
            Assert.Equal(message, configuration.ErrorMessage);
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void NfcChecksTheOutputFolderAndForcesItsOptions(bool folderExists, bool valid)
        {
            // The temp folder always exists, while a fresh GUID subfolder does not, which gives
            // the valid case and the invalid case.
            string folder = folderExists ? Path.GetTempPath() : Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var configuration = new WorkflowConfiguration
            {
                EcoFactoryLinkEnabled = true,
                EcoFactoryLinkOutputLocation = folder,
                MultipleDeviceConfiguring = true,
                CommissionAll = true,
                DaliFactoryNew = true,
                CheckDevicePresent = true
            };

            new NfcWorkflowFileValidatorStrategy().ValidateWorkflowFileForProtocol(configuration);

            Assert.Equal(valid, configuration.IsValid);
            Assert.Equal(valid ? string.Empty : "EcoFactoryLink path " + folder + " does not exist.", configuration.ErrorMessage);
            // Whatever the input, the NFC validator leaves verify and identify on and turns the
            // multi-device, commission-all, factory-new and device-present options off.
            Assert.True(configuration.WriteAndVerify && configuration.IdentifyAlways);
            Assert.False(configuration.MultipleDeviceConfiguring || configuration.CommissionAll || configuration.DaliFactoryNew || configuration.CheckDevicePresent);
        }

        [Fact]
        public void NullValidatorAlwaysRejects()
        {
            // IsValid starts as true, which shows the null validator actively sets it to false.
            var configuration = new WorkflowConfiguration { IsValid = true };

            new NullWorkflowFileValidatorStrategy().ValidateWorkflowFileForProtocol(configuration);

            Assert.False(configuration.IsValid);
            Assert.Equal("Invalid protocol provided.", configuration.ErrorMessage);
        }
    }
}
