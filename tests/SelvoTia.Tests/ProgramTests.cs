/*
 * Runs the built program under mono with each bad command line and checks its trimmed standard
 * output: nothing for no arguments, otherwise a specific ERROR line for an unknown task, an
 * unknown client kind or an empty key id.
 */
using System.Diagnostics;
using Xunit;

namespace SelvoTia.Tests
{
    public class ProgramTests
    {
        static string Start(string arguments)
        {
            var start = new ProcessStartInfo("mono", "SelvoTia.exe " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process program = Process.Start(start))
            {
                // Reading all output before waiting keeps the child from blocking on a full pipe,
                // which would also block WaitForExit.
                string output = program.StandardOutput.ReadToEnd();
                // A false return after 60 seconds fails the test.
                Assert.True(program.WaitForExit(60000));
                return output.Trim();
            }
        }

        [Fact]
        public void TheStartPrintsItsErrorLines()
        {
            Assert.Equal("", Start(""));
            Assert.Equal("ERROR: invalid number of params, no task provided", Start("unknown task"));
            Assert.Equal("ERROR: invalid params, need customer or agent for client task", Start("client nobody"));
            Assert.Equal("ERROR: invalid number of params, need key id for registration task", Start("registration \"\""));
        }
    }
}
