/*
 * Checks the exit codes of Workflow.Program.Main: 1 when the workflow file is missing or fails to
 * parse, and 2 when the command-line options are bad.
 */
using System;
using System.IO;
using Xunit;

namespace Tests.Start
{
    public class ProgramTests
    {
        [Theory]
        [InlineData("daliverify = maybe\n")]
        public void EndsOnAWorkflowFileThatDoesNotParseBeforeAnythingRuns(string workflowFile)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(path, workflowFile);
            try
            {
                Assert.Equal(1, Workflow.Program.Main(new[] { "--workflow-file", path }));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void EndsOnAMissingWorkflowFile()
        {
            Assert.Equal(1, Workflow.Program.Main(new[] { "--workflow-file", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt") }));
        }

        /// <summary>
        /// Covers three kinds of bad option: an unknown protocol value, --workflow-file with no
        /// path after it, and an option that Main does not know.
        /// </summary>
        [Theory]
        [InlineData("--protocol", "zigbee")]
        [InlineData("--workflow-file")]
        [InlineData("--colour", "red")]
        public void AnswersABadOptionWithTheUsage(params string[] args)
        {
            Assert.Equal(2, Workflow.Program.Main(args));
        }
    }
}
