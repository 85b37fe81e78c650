/*
 * Builds one data-log record for the device just handled and appends it to an XML file in the data
 * logging folder. RunActivity takes a single timestamp and uses it for both the file name from
 * GetFileName and the record time in CreateRecord. WriteRecord then loads the file's existing
 * record list, adds the new record and saves the whole list back. With logging disabled the
 * activity succeeds at once; any exception becomes the DataLoggingError step with the exception
 * message and an unsuccessful finish.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;
using FeaturesHandler;
using FileHandler;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Writes the data-log record of the device just handled into the data logging folder, one file
    /// per period of the file generation frequency; with data logging off it does nothing.
    /// </summary>
    public class DataLoggingActivity : Activity
    {
        private const string FILE_NAME_PREFIX = "Datalogging_";
        private const string FILE_EXTENSION = ".xml";
        /// <summary>
        /// Written into the Version field of every record.
        /// </summary>
        private const byte RECORD_VERSION = 1;

        private readonly IDataLoggingActivityContent _activityContent;

        public DataLoggingActivity(IDataLoggingActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.DataLoggingActivityName;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(DataLoggingActivityStep), DataLoggingActivityStep.DataLogging));
        }

        protected override void RunActivity()
        {
            // Disabled logging still ends with success, so the success transition is taken and no
            // file is touched.
            if (!_activityContent.DataLoggingEnabled)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            try
            {
                // The clock is read once, so the file period and the record's DateTime describe
                // the same moment; a second read could put a record made just before midnight into
                // the next day's file.
                DateTime now = DateTime.Now;
                WriteRecord(CreateRecord(now), Path.Combine(_activityContent.DataLoggingFileLocation, GetFileName(now) + FILE_EXTENSION));
            }
            catch (Exception ex)
            {
                // Failures from naming, building or writing the record all end here, and the GUI
                // is shown the raw exception message.
                InvokeLoggableEvent(ex.Message, LoggableEventArgs.Levels.Error);
                _activityContent.LastExitCode = ExitCode.ActivityFailed;
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(DataLoggingActivityStep), DataLoggingActivityStep.DataLoggingError), ex.Message);
                FinishAsUnsuccessful();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// The file of the period the time falls in. PerBatch keeps its file name in the content, so
        /// every device logged until the name is cleared goes into the same file.
        /// </summary>
        private string GetFileName(DateTime now)
        {
            switch (_activityContent.DataLoggingFileGenerationFrequency)
            {
                case DataLoggingFileGenerationFrequency.PerBatch:
                    // The first device of a batch fixes the name from its own time, to the second;
                    // later devices reuse that name even if their own time falls on another day.
                    if (string.IsNullOrEmpty(_activityContent.DataLoggingBatchFileName))
                    {
                        _activityContent.DataLoggingBatchFileName = FILE_NAME_PREFIX + now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture);
                    }

                    return _activityContent.DataLoggingBatchFileName;
                case DataLoggingFileGenerationFrequency.PerDay:
                    return FILE_NAME_PREFIX + now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                case DataLoggingFileGenerationFrequency.PerWeek:
                    // Weeks start on Monday, and week 1 is the first week with four days in the
                    // new year. now.Year is the calendar year, so days near New Year can pair the
                    // new year with the previous year's last week number, giving a name ending in
                    // -W53.
                    int week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                    // {2:00} pads single-digit weeks, so week 5 gives -W05 and names sort in week
                    // order within a year.
                    return string.Format(CultureInfo.InvariantCulture, "{0}{1}-W{2:00}", FILE_NAME_PREFIX, now.Year, week);
                case DataLoggingFileGenerationFrequency.PerMonth:
                    return FILE_NAME_PREFIX + now.ToString("yyyyMM", CultureInfo.InvariantCulture);
                default:
                    // Any other frequency gives a new file per device, named down to seven
                    // fractional-second digits.
                    return FILE_NAME_PREFIX + now.ToString("yyyyMMdd-HHmmss-fffffff", CultureInfo.InvariantCulture);
            }
        }

        private Datalogging CreateRecord(DateTime now)
        {
            var record = new Datalogging { Version = RECORD_VERSION };

            // The written device is logged; before anything is written only the read device is known.
            IDevice device = _activityContent.WriteDevice ?? _activityContent.ReadDevice;
            // With neither device set, the device info stays as the new record leaves it.
            if (device != null)
            {
                record.Device.DeviceInfo.DeviceName = device.DisplayName;
                record.Device.DeviceInfo.DeviceVersion = device.Version;

                var nodeInfo = device.Node?.NodeInfo;
                if (nodeInfo != null)
                {
                    record.Device.DeviceInfo.DeviceIdentifier = nodeInfo.GetDisplayableDeviceIdentifier();
                    record.Device.DeviceInfo.TwelveNc = nodeInfo.GetDisplayableTwelveNumberedCode();
                    record.Device.DeviceInfo.FirmwareRevision = nodeInfo.GetDisplayableFirmwareVersion();
                    record.Device.DeviceInfo.HardwareVersion = nodeInfo.GetDisplayableHardwareVersion();
                }
            }

            // The features written in this run, or the whole feature set read from the device.
            List<IFeatureInfo> features = _activityContent.DataLoggingReadDevicePropertiesEnabled
                ? _activityContent.FeatureInfos
                : _activityContent.FeaturesWrittenToDevice ?? new List<IFeatureInfo>();
            // Each feature's view model serializes to items; all items are flattened into one list
            // and exported as XML nodes for the record.
            List<SerializedFeatureItemData> featureItems = features.SelectMany(feature => feature.ViewModel.Serialize()).ToList();
            record.Device.Features = new SerializedFeatureItemDataXmlExporter().Export(featureItems).Cast<XmlNode>().ToArray();

            var configurationData = record.Device.ConfigurationData;
            configurationData.DateTime = now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // The primary schedule file is logged when it is set, otherwise the single-shot one,
            // which may itself be empty.
            configurationData.SchedulerFile = string.IsNullOrEmpty(_activityContent.SchedulerFileLocation)
                ? _activityContent.SingleShotSchedulerFileLocation
                : _activityContent.SchedulerFileLocation;
            configurationData.FeatureFileLocation = _activityContent.FileLocation;
            configurationData.ConfigurationResult = _activityContent.ConfigurationResult;
            configurationData.Protocol = _activityContent.CommunicationType;
            configurationData.BatchInfo = new DataloggingBatchInfo
            {
                BatchSize = _activityContent.BatchSize,
                BatchProgress = _activityContent.BatchProgress
            };

            // Custom fields are written only when the data log asks for the specific values; a
            // null value is written as an empty string.
            if (_activityContent.DataLoggingSpecificData)
            {
                configurationData.CustomFields = new DataloggingCustomFields
                {
                    CustomField1 = _activityContent.SpecificLabelDataValue1 ?? string.Empty,
                    CustomField2 = _activityContent.SpecificLabelDataValue2 ?? string.Empty
                };
            }

            WorkflowConfiguration workflowConfiguration = _activityContent.WorkflowConfiguration;
            // WorkflowConfiguration is read without a null check, so it must be set. Its settings
            // are logged as their ToString text, and a null workflow file location becomes an
            // empty string.
            configurationData.WorkflowConfiguration = new DataloggingWorkflowConfiguration
            {
                WorkflowType = _activityContent.ConfigurationType.ToString(),
                FileLocation = _activityContent.WorkflowConfigurationFileLocation ?? string.Empty,
                Verify = workflowConfiguration.WriteAndVerify.ToString(),
                IdentifyAlways = workflowConfiguration.IdentifyAlways.ToString(),
                MultiDevice = workflowConfiguration.MultipleDeviceConfiguring.ToString(),
                CommissionAll = workflowConfiguration.CommissionAll.ToString(),
                CheckDevicemodel = workflowConfiguration.CheckDeviceModel.ToString(),
                DaliFactoryNew = workflowConfiguration.DaliFactoryNew.ToString(),
                CheckDevicePresent = workflowConfiguration.CheckDevicePresent.ToString()
            };

            return record;
        }

        /// <summary>
        /// Adds the record to the records already in the file, or starts the file with it.
        /// </summary>
        private static void WriteRecord(Datalogging record, string path)
        {
            var accessor = new NonStaticFileAccessor();
            var records = new List<Datalogging>();

            // Every call loads the whole list and saves it back, so the file grows by one record
            // per device and each write gets larger with it.
            if (File.Exists(path))
            {
                records = (List<Datalogging>)accessor.Load(path, typeof(List<Datalogging>));
            }
            else
            {
                // GetFullPath comes first so that a bare file name resolves against the current
                // directory; otherwise GetDirectoryName would give an empty string, which
                // CreateDirectory rejects.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            }

            records.Add(record);
            // The file is rewritten with the full list; an exception here reaches RunActivity and
            // is reported as DataLoggingError.
            accessor.SaveObjectToXml(path, records, typeof(List<Datalogging>));
        }
    }
}
