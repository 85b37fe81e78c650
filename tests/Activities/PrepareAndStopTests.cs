/*
 * Runs PrepareSystemActivity on storage set up as a CLI flow starts. The runs vary the protocol,
 * the chosen interface and port, and one configuration defect at a time, then check the exit code
 * and step left in storage. The database test runs the preparation inside a separate application
 * domain and passes the result back as a string through domain data. StopActivity is checked last,
 * and Environment.ExitCode is reset afterwards because the activity sets it for the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using WorkflowActivities;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.Activities
{
    /// <summary>
    /// PrepareSystemActivity on the simulated DALI interface and NFC reader, its error exits, and
    /// StopActivity.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class PrepareAndStopTests : ActivityTestBase
    {
        /// <summary>
        /// DALI with nothing chosen is expected to pick the simulated USB interface on COM3. An NFC
        /// interface name that is not found is replaced by the simulated reader with no port. The
        /// lower-case port com4 is expected back as COM4.
        /// </summary>
        [Theory]
        [InlineData(CommType.Dali, null, null, "Simulated DALI USB interface", "COM3")]
        [InlineData(CommType.Nfc, "Not found", null, "Simulated NFC reader", null)]
        [InlineData(CommType.Nfc, null, "com4", "Simulated NFC reader", "COM4")]
        public void PreparationSetsUpTheProtocolAndPicksTheInterface(CommType commType, string selectedInterface,
            string selectedPort, string expectedInterface, string expectedPort)
        {
            Storage.CommunicationType = commType;
            Storage.SelectedInterface = selectedInterface;
            Storage.SelectedPort = selectedPort;

            Assert.Equal("OnSuccess", Run(new PrepareSystemActivity(Storage, false)));

            Assert.Equal(ExitCode.Success, Storage.LastExitCode);
            Assert.Equal(expectedInterface, Storage.SelectedInterface);
            Assert.Equal(expectedPort, Storage.SelectedPort);
            // Preparation is expected to use the process-wide CommunicationManager.Instance, not a
            // new manager like the one Identify creates.
            Assert.Same(CommunicationManager.Instance, Storage.CommunicationManager);
            Assert.Equal(commType, Storage.CommunicationManager.CurrentCommType);
            Assert.NotNull(Storage.DevLayer);
            Assert.NotNull(Storage.FeaturesHandlerInitializers);
        }

        [Theory]
        [InlineData("NoReaderAtPort", ExitCode.NoDeviceDetected, "SystemError")]
        [InlineData("ConfigFileNotProvided", ExitCode.WorkflowConfigIsNotProvided, "ConfigFileError")]
        [InlineData("ConfigFileMissing", ExitCode.WorkflowConfigurationFileNotFound, "ConfigFileError")]
        [InlineData("MandatoryFieldsMissing", ExitCode.WorkflowConfigMandatoryFieldsMissing, "ConfigFileError")]
        [InlineData("InvalidConfiguration", ExitCode.WorkflowInvalidConfiguration, "ConfigFileError")]
        [InlineData("DataLoggingWithMultiDevice", ExitCode.DataLoggingNotSupportedWithMultiDeviceCfg, "ConfigFileError")]
        [InlineData("GuiWithoutConfigurationChoice", (ExitCode)POSTCODE.POST_GENERIC_ERROR_PRODUCTION_FLOW, "ConfigFileError")]
        public void PreparationFailsWithTheExitCodeOfItsCheck(string check, ExitCode expected, string step)
        {
            // DALI with a valid CLI configuration is the passing base; each case changes one
            // setting, so only that check should fail.
            Storage.CommunicationType = CommType.Dali;
            switch (check)
            {
                case "NoReaderAtPort":
                    Storage.CommunicationType = CommType.Nfc;
                    // No reader is expected at COM9, which gives NoDeviceDetected.
                    Storage.SelectedPort = "COM9";
                    break;
                case "ConfigFileNotProvided":
                    // Asking for a config file without giving a location is expected to fail as
                    // not provided; a location that does not exist fails as not found.
                    Storage.UseWorkflowConfigFile = true;
                    break;
                case "ConfigFileMissing":
                    Storage.UseWorkflowConfigFile = true;
                    Storage.WorkflowConfigurationFileLocation = Path.Combine(Folder, "missing.txt");
                    break;
                case "MandatoryFieldsMissing":
                    Storage.WorkflowConfiguration.AllMandatoryFieldsProvided = false;
                    break;
                case "InvalidConfiguration":
                    Storage.WorkflowConfiguration.IsValid = false;
                    // For this check only, the configuration's error message is expected to become
                    // the GUI message.
                    Storage.WorkflowConfiguration.ErrorMessage = "batch size out of range";
                    break;
                case "DataLoggingWithMultiDevice":
                    Storage.DataLoggingEnabled = true;
                    Storage.WorkflowConfiguration.MultipleDeviceConfiguring = true;
                    break;
                case "GuiWithoutConfigurationChoice":
                    // The GUI profile is expected to fail with the generic production-flow code
                    // from POSTCODE, cast to ExitCode.
                    Storage.ApplicationProfile = WorkflowProfile.WorkflowGui;
                    break;
            }

            Assert.Equal("OnFailure", Run(new PrepareSystemActivity(Storage, false)));
            Assert.Equal(expected, Storage.LastExitCode);
            Assert.Equal(step, Storage.StepAndGuiMessage.Item1);
            if (check == "InvalidConfiguration")
            {
                Assert.Equal("batch size out of range", Storage.StepAndGuiMessage.Item2);
            }
        }

        /// <summary>
        /// The device database is looked for beside the program, so the preparation runs in an
        /// application domain whose base folder holds the program's assemblies but no database.
        /// </summary>
        [Fact]
        public void PreparationWithoutDeviceDatabaseFailsWithItsExitCode()
        {
            var programFolder = Path.Combine(Folder, "program");
            Directory.CreateDirectory(programFolder);
            // Copying only the DLLs gives the new domain the program's code without a database
            // file beside it.
            foreach (var assembly in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(assembly, Path.Combine(programFolder, Path.GetFileName(assembly)));
            }

            var domain = AppDomain.CreateDomain("no database", null, new AppDomainSetup { ApplicationBase = programFolder });
            try
            {
                // DoCallBack runs a static method in the other domain, so no test instance has to
                // cross the boundary. The outcome, exit code and step come back joined into one
                // string.
                domain.DoCallBack(PrepareWithoutDatabase.Run);
                Assert.Equal("OnFailure DatabaseFileMissing DatabaseError", (string)domain.GetData(PrepareWithoutDatabase.RESULT));
            }
            finally
            {
                // Unloading in finally releases the domain even when the assertion fails.
                AppDomain.Unload(domain);
            }
        }

        private static class PrepareWithoutDatabase
        {
            public const string RESULT = "result";

            public static void Run()
            {
                var storage = NewStorage();
                // Uses a fresh storage created inside the new domain, because the test's Storage
                // belongs to the default domain.
                var outcome = ActivityTestBase.Run(new PrepareSystemActivity(storage, false), storage, new List<string>());
                AppDomain.CurrentDomain.SetData(RESULT, $"{outcome} {storage.LastExitCode} {storage.StepAndGuiMessage.Item1}");
            }
        }

        [Theory]
        [InlineData(ExitCode.NoDeviceDetected, true)]
        [InlineData(ExitCode.Success, false)]
        public void StopEndsTheCommunicationAndSetsTheProcessExitCode(ExitCode lastExitCode, bool communicationSetUp)
        {
            // With communication set up, Stop is expected to end it, leaving no current
            // communication layer. Without it, CommunicationManager is null and the ?. yields null
            // anyway.
            if (communicationSetUp)
            {
                Identify(CommType.Dali, false);
            }

            Storage.LastExitCode = lastExitCode;
            try
            {
                Assert.Equal("OnSuccess", Run(new StopActivity(Storage, false)));

                // The activity is expected to pass the stored exit code on to the process.
                Assert.Equal((int)lastExitCode, Environment.ExitCode);
                Assert.Equal("Stop", Storage.StepAndGuiMessage.Item1);
                Assert.Null(Storage.CommunicationManager?.GetCurrentCommunicationLayer);
            }
            finally
            {
                // Reset so that a nonzero code from this test does not become the exit code of the
                // test run.
                Environment.ExitCode = 0;
            }
        }
    }
}
