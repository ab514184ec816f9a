/*
 * Runs the job command end to end through StandIn.Run and checks the lines it prints for each
 * stream a script can write to, as well as for failure, cancellation, a discarded pipeline and a
 * module command. Each test writes its script into a fresh temp folder, runs it with command-line
 * options, and matches substrings of the combined text output rather than whole lines.
 */
using System.IO;
using Xunit;

namespace Agents.Tests
{
    public class JobTests
    {
        [Fact]
        public void JobScriptWritesReadsAndReturnsItsOutput()
        {
            // One script writes to the host, progress, warning, input and pipeline streams, so a
            // single run covers every record kind the job reports.
            var script = StandIn.WriteFile("paint.ps1", @"param($Name)
Write-Host ""Starting for $Name""
Write-Progress -Activity 'Painting' -Status 'half' -PercentComplete 50
Write-Warning 'paint is wet'
$colour = Read-Host 'Favourite colour'
[PSCustomObject]@{ Name = $Name; Colour = $colour }");

            // The reader answers Read-Host with blue, and Name=Ada binds the script's Name
            // parameter, so both values surface in the final object.
            var output = StandIn.Run(new StringReader("blue\n"), "job", script, "Name=Ada");

            // Write-Host text is reported as an Information record rather than plain output.
            Assert.Contains("write Information: Starting for Ada", output);
            Assert.Contains("progress Painting: half 50%", output);
            Assert.Contains("write Warning: paint is wet", output);
            Assert.Contains("feedback: Favourite colour", output);
            Assert.Contains("success: True", output);
            // The object is printed with its type name and its default string form, which joins
            // the bound parameter with the typed answer.
            Assert.Contains("output System.Management.Automation.PSCustomObject: @{Name=Ada; Colour=blue}", output);
        }

        [Fact]
        public void TerminatingErrorFailsTheJobWithItsMessage()
        {
            // throw ends the script, so the string on the next line is never emitted.
            var output = StandIn.Run("job", StandIn.WriteFile("fail.ps1", "throw 'disk full'\n'unreached'"));

            Assert.Contains("success: False", output);
            Assert.Contains("error: disk full", output);
            Assert.DoesNotContain("unreached", output);
        }

        [Fact]
        public void CancelStopsALongRunningJob()
        {
            // The cancel option stops the job during its long sleep, so the job reports canceled
            // and never prints woke.
            var output = StandIn.Run("job", StandIn.WriteFile("sleep.ps1", "Start-Sleep -Seconds 60\n'woke'"), "--cancel-after", "2");

            Assert.Contains("canceled: True", output);
            Assert.DoesNotContain("woke", output);
        }

        [Fact]
        public void CancelledFeedbackCancelsTheJob()
        {
            // TextReader.Null leaves Read-Host without an answer, which must end in a canceled job
            // and not in an exception name in the output.
            var output = StandIn.Run(TextReader.Null, "job", StandIn.WriteFile("ask.ps1", "$answer = Read-Host\n\"got $answer\""));

            Assert.Contains("canceled: True", output);
            Assert.DoesNotContain("JobCancelledException", output);
        }

        [Fact]
        public void DiscardedPipelineReturnsNoOutput()
        {
            // Discarding the pipeline still lets the job succeed, but no line starting with
            // "output " may appear.
            var output = StandIn.Run("job", StandIn.WriteFile("out.ps1", "'kept?'"), "--discard-pipeline");

            Assert.Contains("success: True", output);
            Assert.DoesNotContain("output ", output);
        }

        [Fact]
        public void ModuleCommandRunsTheModulesFunction()
        {
            // Get-Random treats an integer Maximum as exclusive, so the range 7 to 8 can only
            // yield 7 and the assertion stays deterministic.
            var output = StandIn.Run("job", "--module", "Microsoft.PowerShell.Utility", "--command", "Get-Random", "Minimum=7", "Maximum=8");

            Assert.Contains("output System.Int32: 7", output);
        }
    }
}
