/*
 * Tests WorkflowFileParser. It reads "key = value" lines into flags and a folder path, and
 * AllMandatoryFieldsProvided depends on the CommType. The tests cover defaults for an empty path,
 * the message for each malformed line, the exception types for missing files, and that each parse
 * starts from fresh state.
 */
using System;
using System.IO;
using CommLayerInterface;
using WorkflowDataHandler;
using Xunit;

namespace Tests.WorkflowDataHandler
{
    public class WorkflowFileParserTests : IDisposable
    {
        /// <summary>
        /// The text includes a comment line, a blank line, leading spaces, a key in mixed case and
        /// a FALSE in upper case. The parser accepts all of these, and it lowercases the output
        /// location, so "C:\Out" reads back as "c:\out".
        /// </summary>
        private const string AllKeys = "# production flow\n\n  fileversion = 1\nDaliVerify = FALSE\ndaliidentifyalways = false\n"
            + "dalimultidevice = true\ndalicommissionall = true\ncheckdevicemodel = true\ndalifactorynew = false\n"
            + "dalicheckdevicepresent = true\necofactorylinkoutputlocation = C:\\Out\n";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly WorkflowFileParser _parser = new WorkflowFileParser();

        public WorkflowFileParserTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Each call writes to a new file in the per-test folder, so a test can parse several files
        /// without clashes.
        /// </summary>
        private string Write(string content)
        {
            string path = Path.Combine(_folder, Guid.NewGuid() + ".txt");
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void ParseReadsEveryKeyAndSkipsComments()
        {
            _parser.ParseWorkflowFile(Write(AllKeys), CommType.Dali);

            Assert.False(_parser.WriteAndVerify);
            Assert.False(_parser.IdentifyAlways);
            Assert.True(_parser.MultipleDeviceConfiguring);
            Assert.True(_parser.CommissionAll);
            Assert.True(_parser.CheckDeviceModel);
            Assert.False(_parser.DaliFactoryNew);
            Assert.True(_parser.CheckDevicePresent);
            Assert.True(_parser.EcoFactoryLinkEnabled);
            Assert.Equal("c:\\out", _parser.EcoFactoryLinkOutputLocation);
            Assert.True(_parser.AllMandatoryFieldsProvided);
        }

        [Fact]
        public void NoFileGivesTheDefaultsEvenAfterAnEarlierParse()
        {
            _parser.ParseWorkflowFile(Write(AllKeys), CommType.Dali);
            // An empty path means no file: the parser falls back to its defaults instead of
            // keeping the values from the parse above. WriteAndVerify, IdentifyAlways and
            // DaliFactoryNew default to true.
            _parser.ParseWorkflowFile(string.Empty, CommType.Dali);

            Assert.True(_parser.WriteAndVerify);
            Assert.True(_parser.IdentifyAlways);
            Assert.True(_parser.DaliFactoryNew);
            Assert.False(_parser.MultipleDeviceConfiguring);
            Assert.False(_parser.CommissionAll);
            Assert.False(_parser.CheckDeviceModel);
            Assert.False(_parser.CheckDevicePresent);
            Assert.False(_parser.EcoFactoryLinkEnabled);
            Assert.Equal(string.Empty, _parser.EcoFactoryLinkOutputLocation);
            Assert.True(_parser.AllMandatoryFieldsProvided);
        }

        /// <summary>
        /// Rows in order: a value that is not a boolean, a line with no "=", a line with two "=",
        /// an empty value, and an unknown key. The unknown key is reported after a newline.
        /// </summary>
        [Theory]
        [InlineData("daliverify = yes", "Invalid argument in workflow file: yes")]
        [InlineData("daliverify true", "Invalid line in workflow file: daliverify true")]
        [InlineData("daliverify = a = b", "Invalid line in workflow file: daliverify = a = b")]
        [InlineData("daliverify =", "Invalid parameter in workflow file: daliverify =")]
        [InlineData("daliverify = true\nunknown = x", "Too many fields in workflow file:\nunknown = x")]
        public void BadContentThrowsWithItsMessage(string content, string message)
        {
            var exception = Assert.Throws<ArgumentException>(() => _parser.ParseWorkflowFile(Write(content), CommType.Dali));

            Assert.StartsWith(message, exception.Message);
        }

        [Fact]
        public void RepeatedKeyThrows()
        {
            Assert.Throws<ArgumentException>(() => _parser.ParseWorkflowFile(Write("daliverify = true\ndaliverify = false"), CommType.Dali));
        }

        [Theory]
        [InlineData("missing.txt", "Workflow file {0} not found.")]
        [InlineData("missing/missing.txt", "Path of workflow file {0} not found.")]
        public void MissingFileThrowsParserException(string name, string message)
        {
            string path = Path.Combine(_folder, name);

            // A missing file and a missing directory give different messages, and both use
            // WorkflowFileParserException rather than ArgumentException.
            var exception = Assert.Throws<WorkflowFileParserException>(() => _parser.ParseWorkflowFile(path, CommType.Dali));

            Assert.Equal(string.Format(message, path), exception.Message);
        }

        [Fact]
        public void ParseAfterAFailedParseSeesOnlyTheNewFile()
        {
            // The first line is valid but the second throws. The next parse still reads
            // MultipleDeviceConfiguring as false, so nothing from the failed parse is kept.
            Assert.Throws<ArgumentException>(() => _parser.ParseWorkflowFile(Write("dalimultidevice = true\ndaliverify = yes"), CommType.Dali));

            _parser.ParseWorkflowFile(Write("daliverify = false"), CommType.Nfc);

            Assert.False(_parser.WriteAndVerify);
            Assert.False(_parser.MultipleDeviceConfiguring);
        }

        [Theory]
        [InlineData(CommType.Dali, false)]
        [InlineData(CommType.Nfc, true)]
        public void DaliNeedsEveryDaliOption(CommType commType, bool provided)
        {
            // The Replace only removes the key if the text matches AllKeys exactly. Without
            // dalifactorynew, a Dali parse reports missing mandatory fields, but an Nfc parse does
            // not.
            _parser.ParseWorkflowFile(Write(AllKeys.Replace("dalifactorynew = false\n", string.Empty)), commType);

            Assert.Equal(provided, _parser.AllMandatoryFieldsProvided);
        }
    }
}
