using System;
using System.IO;
using Xunit;

namespace Tests.Start
{
    public class ProgramTests
    {
        [Theory]
        [InlineData("daliverify = true\ndaliidentifyalways = true\ndalimultidevice = false\ndalicommissionall = false\ncheckdevicemodel = true\ndalifactorynew = false\n", 0)]
        [InlineData("dalicommissionall = true\ndalifactorynew = true\n", 1)]
        [InlineData("daliverify = maybe\n", 1)]
        public void ValidatesTheWorkflowFileBeforeAnythingRuns(string workflowFile, int exitCode)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(path, workflowFile);
            try
            {
                Assert.Equal(exitCode, Workflow.Program.Main(new[] { "--workflow-file", path }));
            }
            finally
            {
                File.Delete(path);
            }
        }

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
