// Test helper: runs stubs/usc_sim.py, the stand-in for the serial stepper controller (written
// from the callers in this repository), in a device folder, and reads its state file.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

public sealed class Simulator : IDisposable
{
    public static readonly string RepoRoot = FindRepoRoot();
    public static string PtyFix { get { return Path.Combine(RepoRoot, "stubs", "ptyfix.so"); } }

    public string DeviceDir { get; private set; }
    public string PortName { get; private set; }
    public string StatePath { get { return Path.Combine(DeviceDir, PortName + ".state"); } }

    private readonly Process proc;
    private readonly bool ownsDir;

    /// <summary>Starts a simulated controller; with deviceDir null it gets a fresh temp folder.</summary>
    public Simulator(string serial = "5ATT0001", string port = "COM7", int fw = 13, string deviceDir = null)
    {
        ownsDir = deviceDir == null;
        DeviceDir = deviceDir ?? NewTempDir();
        PortName = port;
        var psi = new ProcessStartInfo("python3",
            string.Format("\"{0}\" {1} {2} --fw {3} --dir \"{4}\"",
                Path.Combine(RepoRoot, "stubs", "usc_sim.py"), serial, port, fw, DeviceDir))
        { UseShellExecute = false, RedirectStandardOutput = true };
        proc = Process.Start(psi);
        var ready = Task.Run(() => proc.StandardOutput.ReadLine());
        if (!ready.Wait(10000) || ready.Result != "ready")
        {
            Dispose();
            throw new Exception("usc_sim.py did not report ready");
        }
    }

    /// <summary>Environment for a mono program that opens the simulated port.</summary>
    public static void ConfigureMono(ProcessStartInfo psi)
    {
        if (!File.Exists(PtyFix))
            throw new FileNotFoundException("build it: gcc -shared -fPIC -O2 -o stubs/ptyfix.so stubs/ptyfix.c -ldl", PtyFix);
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        psi.EnvironmentVariables["LD_PRELOAD"] = PtyFix;
    }

    public static string NewTempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "usc_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>The state file as XML (JsonReaderWriterFactory form): one element per key.</summary>
    public XElement State()
    {
        byte[] json = File.ReadAllBytes(StatePath);   // replaced atomically by the simulator
        using (var reader = JsonReaderWriterFactory.CreateJsonReader(json, XmlDictionaryReaderQuotas.Max))
            return XElement.Load(reader);
    }

    public string Get(string key) { return State().Element(key).Value; }
    public int GetInt(string key) { return int.Parse(Get(key)); }
    public bool GetBool(string key) { return Get(key) == "true"; }

    /// <summary>Polls the state until the condition holds; false on timeout.</summary>
    public bool WaitFor(Func<Simulator, bool> condition, int timeoutMs)
    {
        var sw = Stopwatch.StartNew();
        while (!condition(this))
        {
            if (sw.ElapsedMilliseconds > timeoutMs) return false;
            Thread.Sleep(50);
        }
        return true;
    }

    /// <summary>The step position for a percentage: cos^2 law, offset in degrees, 43.33.. steps per
    /// degree times the controller's resolution.</summary>
    public static int Steps(double offset, double percent, int resolution)
    {
        double angle = Math.Acos(Math.Sqrt(percent / 100)) * 180.0 / (2.0 * Math.PI);
        return (int)Math.Round((angle - offset) * 43.333333333333336 * resolution, 0);
    }

    [DllImport("libc")]
    private static extern int kill(int pid, int sig);

    public void Dispose()
    {
        try
        {
            if (!proc.HasExited)
            {
                kill(proc.Id, 15);               // SIGTERM: the simulator removes its files
                if (!proc.WaitForExit(3000)) proc.Kill();
            }
        }
        catch { }
        if (ownsDir)
            try { Directory.Delete(DeviceDir, true); } catch { }
    }

    /// <summary>The repository folder, recorded by Tests.csproj at build time.</summary>
    private static string FindRepoRoot()
    {
        foreach (System.Reflection.AssemblyMetadataAttribute m in typeof(Simulator).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false))
            if (m.Key == "RepoRoot")
                return Path.GetFullPath(m.Value);
        throw new DirectoryNotFoundException("repository root");
    }
}
