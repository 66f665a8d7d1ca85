// Tests of the console tool setp, run as its users run it (mono setp.exe ...) against the
// simulated controller (stubs/usc_sim.py).
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class SetpTests
{
    /// <summary>
    /// setp.exe is expected beside the test assembly.
    /// </summary>
    static readonly string SetpExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setp.exe");

    /// <summary>Runs setp with an empty stdin; returns the exit code and the output.</summary>
    static Tuple<int, string> RunSetp(string workDir, string args, string exe = null)
    {
        // Only the exe path is quoted; args are passed through unchanged, so each test writes them
        // as setp's users type them.
        var psi = new ProcessStartInfo("mono", "\"" + (exe ?? SetpExe) + "\" " + args)
        {
            UseShellExecute = false, WorkingDirectory = workDir,
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        // Without stubs/ptyfix.so this throws FileNotFoundException before setp is started.
        Simulator.ConfigureMono(psi);
        using (var p = Process.Start(psi))
        {
            // Closing stdin gives setp end of input at once, so any prompt reads nothing instead
            // of blocking the test.
            p.StandardInput.Close();
            // stderr is drained asynchronously while stdout is read to its end, so neither pipe
            // can fill and stall setp.
            var err = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000), "setp did not exit");
            // The text is stdout followed by stderr, not interleaved.
            return Tuple.Create(p.ExitCode, output + err.Result);
        }
    }

    /// <summary>A copy of setp.exe in its own folder, optionally with a setp.ini beside it.</summary>
    static string SetpCopy(string iniText)
    {
        string dir = Simulator.NewTempDir();
        string exe = Path.Combine(dir, "setp.exe");
        File.Copy(SetpExe, exe);
        // The config is copied too, so the copy runs as the original does.
        if (File.Exists(SetpExe + ".config")) File.Copy(SetpExe + ".config", exe + ".config");
        // setp.ini goes beside the copied exe, while tests run in another working folder, so setp
        // is expected to look for it next to itself.
        if (iniText != null) File.WriteAllText(Path.Combine(dir, "setp.ini"), iniText);
        return exe;
    }

    /// <summary>round((angle(percent) - offset) * 43.33.. * resolution), the cos^2 law.</summary>
    [Fact]
    public void SetsPowerFromArguments()
    {
        using (var sim = new Simulator())
        {
            var r = RunSetp(sim.DeviceDir, "COM7 -10.5 65.3 -e");
            Assert.True(r.Item1 == 0, r.Item2);
            Assert.Contains("Done: 65.3%", r.Item2);
            Assert.Equal(0, sim.GetInt("run_state"));
            // Steps(-10.5, 65.3, r): acos(sqrt(0.653)) is about 36.09°, halved to 18.05, plus 10.5
            // gives 28.55, times 43.33 is about 1237 steps per unit of resolution.
            Assert.Equal(Simulator.Steps(-10.5, 65.3, sim.GetInt("resolution")), sim.GetInt("position"));
        }
    }

    [Fact]
    public void HomesFirstWithHome()
    {
        using (var sim = new Simulator())
        {
            // A move without -home leaves the controller unhomed at a nonzero position, so the
            // second run must home before it moves.
            Assert.Equal(0, RunSetp(sim.DeviceDir, "COM7 0 30 -e").Item1);
            Assert.NotEqual(0, sim.GetInt("position"));
            Assert.False(sim.GetBool("homed"));
            var r = RunSetp(sim.DeviceDir, "COM7 0 65.3 -e -home");
            Assert.True(r.Item1 == 0, r.Item2);
            Assert.Contains("homing..", r.Item2);
            Assert.True(sim.GetBool("homed"));
            Assert.Equal(Simulator.Steps(0, 65.3, sim.GetInt("resolution")), sim.GetInt("position"));
        }
    }

    [Fact]
    public void NoStopLeavesMovingMotor()
    {
        using (var sim = new Simulator())
        {
            Assert.Equal(0, RunSetp(sim.DeviceDir, "COM7 -90 0 -e -nowait").Item1);
            // Steps(-90, 0, r) is (45 + 90) × 43.33 = 5850 steps per unit of resolution.
            int target = Simulator.Steps(-90, 0, sim.GetInt("resolution"));   // several seconds of travel
            // Run while the motor still travels: -nostop must end with code 6 and leave that move
            // running and its target unchanged.
            var r = RunSetp(sim.DeviceDir, "COM7 0 50 -e -nostop");
            Assert.True(r.Item1 == 6, r.Item2);
            Assert.NotEqual(0, sim.GetInt("run_state"));
            Assert.Equal(target, sim.GetInt("target"));
        }
    }

    [Fact]
    public void NoWaitReturnsWhileMoving()
    {
        using (var sim = new Simulator())
        {
            var r = RunSetp(sim.DeviceDir, "COM7 -45 10 -e -nowait");
            Assert.True(r.Item1 == 0, r.Item2);
            Assert.NotEqual(0, sim.GetInt("run_state"));
            int target = Simulator.Steps(-45, 10, sim.GetInt("resolution"));
            // run_state 0 means stopped; the wait polls for up to 20 seconds.
            Assert.True(sim.WaitFor(s => s.GetInt("run_state") == 0, 20000), "motor did not stop");
            Assert.Equal(target, sim.GetInt("position"));
        }
    }

    [Fact]
    public void PortOffsetAndFlagsFromIni()
    {
        // The three ini lines give the port, the offset and an extra flag.
        string exe = SetpCopy("COM7\n-10.5\n-home\n");
        try
        {
            using (var sim = new Simulator())
            {
                // With -f the port and offset come from setp.ini, so only the percentage is
                // passed.
                var r = RunSetp(sim.DeviceDir, "65.3 -f -e", exe);
                Assert.True(r.Item1 == 0, r.Item2);
                Assert.Contains("Done: 65.3%", r.Item2);
                Assert.True(sim.GetBool("homed"));              // -home from line 3
                Assert.Equal(Simulator.Steps(-10.5, 65.3, sim.GetInt("resolution")), sim.GetInt("position"));
            }
        }
        finally { Directory.Delete(Path.GetDirectoryName(exe), true); }
    }

    [Fact]
    public void HelpWithFewerThanTwoArguments()
    {
        string dir = Simulator.NewTempDir();
        try
        {
            var r = RunSetp(dir, "COM7");
            Assert.Equal(2, r.Item1);
            Assert.Contains("Syntax", r.Item2);
        }
        finally { Directory.Delete(dir, true); }
    }

    /// <summary>
    /// A null ini writes no setp.ini; COM9 has no simulator behind it.
    /// </summary>
    [Theory]
    [InlineData("COM7 -e", null, 2)]          // three arguments needed without -f
    [InlineData("COM7 abc 50 -e", null, 3)]   // bad offset
    [InlineData("COM7 0 abc -e", null, 4)]    // percentage not a number
    [InlineData("COM7 0 100.1 -e", null, 4)]  // percentage above 100
    [InlineData("COM9 0 50 -e", null, 5)]     // no device on the port
    [InlineData("50 -f -e", null, 7)]         // setp.ini missing
    [InlineData("50 -f -e", "COM7\n", 8)]     // setp.ini with one line
    public void ErrorExits(string args, string ini, int code)
    {
        string exe = SetpCopy(ini);
        string dir = Path.GetDirectoryName(exe);
        try
        {
            var r = RunSetp(dir, args, exe);
            // The output is the failure message, so a wrong exit code shows setp's own error text.
            Assert.True(r.Item1 == code, r.Item2);
            Assert.Contains("Error", r.Item2);
        }
        finally { Directory.Delete(dir, true); }
    }
}
