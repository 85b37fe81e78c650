/*
 * Reads a workflow settings file of key = value lines into the flags on the base class.
 * ParseWorkflowFileSettings passes each line to ParseLine, which lowercases it, skips blank lines
 * and # comments, and stores each pair in _settings. ParseWorkflowSettings then moves every known
 * key into its property, and any key left over is an error. Bad lines, duplicate keys, non-boolean
 * values and unknown keys raise ArgumentException, while file access failures become
 * WorkflowFileParserException.
 */
using CommLayerInterface;
using Languages;
using Languages.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace WorkflowDataHandler
{
    public partial class WorkflowFileParser : WorkflowFileParserBase
    {
        private const string VERIFY = "daliverify";
        private const string IDENTIFY_ALWAYS = "daliidentifyalways";
        private const string MULTIPLE_DEVICE_CONFIGURING = "dalimultidevice";
        private const string COMMISSION_ALL = "dalicommissionall";
        private const string CHECK_DEVICE_MODEL = "checkdevicemodel";
        private const string DALI_FACTORY_NEW = "dalifactorynew";
        private const string ECO_FACTORYLINK_OUTPUT_LOCATION = "ecofactorylinkoutputlocation";
        private const string CHECK_DEVICE_PRESENT = "dalicheckdevicepresent";

        private const string TRUE = "true";
        private const string FALSE = "false";

        private const string VERSION = "fileversion";

        private const char LINE_DIVIDER = '=';
        private const char COMMENT = '#';

        /// <summary>
        /// Shared state between the steps: ParseLine fills it, the settings pass removes each key
        /// it applies, and whatever remains is the set of unrecognised keys.
        /// </summary>
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();

        /// <summary>
        /// A null or empty location leaves every property at the default the base class just set.
        /// Keep this call order, because the settings pass removes the keys it applies, so anything
        /// run after it would see only the unrecognised ones.
        /// </summary>
        protected override void Parse(string fileLocation, CommType commType)
        {
            if (!String.IsNullOrEmpty(fileLocation))
            {
                // Keys left behind by an earlier parse that failed are dropped first.
                _settings.Clear();
                ParseWorkflowFileSettings(fileLocation);
                CheckMandatoryFields(commType);
                ParseWorkflowSettings();
            }
        }

        /// <summary>
        /// Each loop body runs at most once because it removes its own key. The file version is
        /// accepted and removed without its value being read.
        /// </summary>
        private void ParseWorkflowSettings()
        {
            while (_settings.ContainsKey(VERSION))
            {
                _settings.Remove(VERSION);
            }

            while (_settings.ContainsKey(VERIFY))
            {
                WriteAndVerify = StringToBool(_settings[VERIFY]);
                _settings.Remove(VERIFY);
            }

            while (_settings.ContainsKey(IDENTIFY_ALWAYS))
            {
                IdentifyAlways = StringToBool(_settings[IDENTIFY_ALWAYS]);
                _settings.Remove(IDENTIFY_ALWAYS);
            }

            while (_settings.ContainsKey(MULTIPLE_DEVICE_CONFIGURING))
            {
                MultipleDeviceConfiguring = StringToBool(_settings[MULTIPLE_DEVICE_CONFIGURING]);
                _settings.Remove(MULTIPLE_DEVICE_CONFIGURING);
            }

            while (_settings.ContainsKey(COMMISSION_ALL))
            {
                CommissionAll = StringToBool(_settings[COMMISSION_ALL]);
                _settings.Remove(COMMISSION_ALL);
            }

            while (_settings.ContainsKey(CHECK_DEVICE_MODEL))
            {
                CheckDeviceModel = StringToBool(_settings[CHECK_DEVICE_MODEL]);
                _settings.Remove(CHECK_DEVICE_MODEL);
            }

            while (_settings.ContainsKey(DALI_FACTORY_NEW))
            {
                DaliFactoryNew = StringToBool(_settings[DALI_FACTORY_NEW]);
                _settings.Remove(DALI_FACTORY_NEW);
            }

            while (_settings.ContainsKey(ECO_FACTORYLINK_OUTPUT_LOCATION))
            {
                // The presence of an output location alone turns the link on. The value is stored
                // as written, so it arrives already lowercased by ParseLine.
                EcoFactoryLinkEnabled = Convert.ToBoolean(TRUE);
                EcoFactoryLinkOutputLocation = _settings[ECO_FACTORYLINK_OUTPUT_LOCATION];
                _settings.Remove(ECO_FACTORYLINK_OUTPUT_LOCATION);
            }

            while (_settings.ContainsKey(CHECK_DEVICE_PRESENT))
            {
                CheckDevicePresent = StringToBool(_settings[CHECK_DEVICE_PRESENT]);
                _settings.Remove(CHECK_DEVICE_PRESENT);
            }

            CheckForExtraneousFields();
        }

        /// <summary>
        /// Writes each remaining pair into the error message as a "key = value" line. For example,
        /// a misspelled "daliverfy = true" shows up there and stops the parse.
        /// </summary>
        private void CheckForExtraneousFields()
        {
            if (_settings.Count > 0)
            {
                var sb = new StringBuilder(string.Empty);
                foreach (KeyValuePair<string, string> setting in _settings)
                {
                    sb.Append(string.Format("{0} = {1}{2}", setting.Key, setting.Value, Environment.NewLine));
                }
                throw new ArgumentException(string.Format(WorkflowStrings.WorkflowFileParser_TooManyFieldsInFile, sb));
            }
        }

        /// <summary>
        /// Accepts only the exact strings true and false. Because ParseLine has lowercased the
        /// line, True or TRUE in the file also pass, but values such as yes or 1 throw.
        /// </summary>
        private Boolean StringToBool(string boolean)
        {
            while (boolean == TRUE)
            {
                return Convert.ToBoolean(TRUE);
            }

            while (boolean == FALSE)
            {
                return Convert.ToBoolean(FALSE);
            }

            throw new ArgumentException(string.Format(WorkflowStrings.WorkflowFileParser_InvalidArguments, boolean));
        }

        private void ParseWorkflowFileSettings(string fileLocation)
        {
            // Declared outside the try so that finally can close the reader even when ParseLine
            // throws partway through the file.
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(fileLocation);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    ParseLine(line);
                }
            }
            catch (FileNotFoundException exception)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // they must be caught before the general handler, or they would get its less
                // specific message.
                throw new WorkflowFileParserException(string.Format(Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileParser_WorkflowFileNotFound), fileLocation), exception);
            }
            catch (DirectoryNotFoundException exception)
            {
                throw new WorkflowFileParserException(string.Format(Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowFileParser_WorkflowFilePathNotFound), fileLocation), exception);
            }
            catch (IOException exception)
            {
                // Only I/O failures are wrapped here. An ArgumentException thrown by ParseLine for
                // a bad line passes through unchanged.
                throw new WorkflowFileParserException(string.Format(Languages.Languages.PrefixWithErrorNumber(WorkflowStrings.WorkflowCore_WorkflowFileCouldNotBeParsed), fileLocation), exception);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        private void ParseLine(string line)
        {
            // The whole line is lowercased, value included, so keys match the lowercase constants
            // whatever their case in the file.
            var temp = line.ToLower(CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(temp))
            {
                // Only leading spaces are removed before the comment test. A line of spaces is
                // therefore skipped, but a tab-indented # line is not treated as a comment.
                temp = temp.TrimStart(' ');

                if (string.IsNullOrEmpty(temp))
                {
                    return;
                }

                if (temp[0].Equals(COMMENT))
                {
                    return;
                }

                // The split is on every '=', so a value that contains '=' gives more than two
                // parts and is rejected. For example, "a = b" gives "a " and " b", which trim to
                // key a and value b.
                var field = temp.Split(LINE_DIVIDER);

                if (field.Length != 2)
                {
                    throw new ArgumentException(string.Format(WorkflowStrings.WorkflowFileParser_InvalidLineInFile, temp));
                }

                var fieldKey = field[0].Trim();
                var fieldValue = field[1].Trim();

                if (string.IsNullOrEmpty(fieldKey) || string.IsNullOrEmpty(fieldValue))
                {
                    throw new ArgumentException(string.Format(WorkflowStrings.WorkflowFileParser_InvalidParameterInFile, temp));
                }

                // Dictionary.Add throws ArgumentException if the same key appears twice in the
                // file.
                _settings.Add(fieldKey, fieldValue);
            }
        }
    }

    /// <summary>
    /// Carries a localized message naming the file location, together with the underlying I/O
    /// exception.
    /// </summary>
    public class WorkflowFileParserException : Exception
    {
        public WorkflowFileParserException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
