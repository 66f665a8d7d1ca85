// The firmware upgrade (FormFwUpgrade + FirmwareUpgrader) against the simulator's bootloader.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FIRMWARE;
using Xunit;

[Collection("Gui")]
public class FirmwareTests
{
    /// <summary>The folder FormFwUpgrade reads: Application.StartupPath + "\Firmware\".</summary>
    static readonly string FirmwareDir = Path.Combine(Application.StartupPath, "Firmware");

    static readonly byte[] Image = Enumerable.Range(0, 300).Select(i => (byte)(i * 7 + 1)).ToArray();

    static string Hex(byte[] data) { return new IntelHexEncoder().Encode(data); }

    /// <summary>Runs body with the Firmware folder holding exactly these files (name, text); removes it after.</summary>
    static void WithFirmware(Action body, params string[] files)
    {
        Directory.CreateDirectory(FirmwareDir);
        for (int i = 0; i < files.Length; i += 2)
            File.WriteAllText(Path.Combine(FirmwareDir, files[i]), files[i + 1]);
        try { body(); }
        finally { Directory.Delete(FirmwareDir, true); }
    }

    /// <summary>The firmware tool as the selector's Firmware Tool button makes it, shown (not modal, so the
    /// test can answer the message boxes its clicks open).</summary>
    static FormFwUpgrade Tool()
    {
        var f = new FormFwUpgrade();
        f.Show();
        return f;
    }

    static void Upgrade(FormFwUpgrade f)
    {
        Gui.Field<Button>(f, "btnEnterFW").PerformClick();
        Assert.True(Gui.WaitUntil(() => f.IsDisposed || Gui.Field<Button>(f, "btnEnterFW").Text == "Upgrade Firmware", 60000));
    }

    static string Label(FormFwUpgrade f) { return Gui.Field<Label>(f, "labelProgress").Text; }

    static byte[] Flash(Simulator sim) { return File.ReadAllBytes(Path.Combine(sim.DeviceDir, sim.PortName + ".flash")); }

    /// <summary>The flash holds data from address 0 and is erased (0xFF) above it.</summary>
    static void AssertFlash(Simulator sim, byte[] data)
    {
        byte[] flash = Flash(sim);
        Assert.Equal(data, flash.Take(data.Length).ToArray());
        Assert.All(flash.Skip(data.Length), b => Assert.Equal(0xFF, b));
    }

    [Fact]
    public void Tool_writes_the_hex_for_the_serial_prefix_and_leaves_the_bootloader()
    {
        string dir = Simulator.NewTempDir();
        using (var sim = new Simulator("5ATT0601", "COM7", deviceDir: dir))
        using (new Simulator("6ATT0604", "COM3", deviceDir: dir))    // two: the selector connects neither by itself
            WithFirmware(() => Gui.Run(dir, () =>
            {
                string[] ports = null;
                Gui.OnDialog<FormFwUpgrade>(f =>
                {
                    var list = Gui.Field<ComboBox>(f, "comboBoxComPorts");
                    ports = list.Items.Cast<string>().ToArray();
                    list.SelectedIndex = 1;
                    // The help picture, from the instructions' link.
                    typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(Gui.Field<LinkLabel>(f, "linkLabelMain"), new object[] { new LinkLabelLinkClickedEventArgs(null) });
                    var button = Gui.Field<Button>(f, "btnEnterFW");
                    button.PerformClick();
                    // The dialog stays open after the upgrade: the user closes it.
                    var closer = new Timer { Interval = 100, Enabled = true };
                    closer.Tick += delegate
                    {
                        if (button.Text != "Upgrade Firmware" || Gui.Field<ProgressBar>(f, "progressBar").Value < 1000) return;
                        closer.Dispose();
                        f.Close();
                    };
                });
                var selector = SelectorTests.NewSelector();
                var toolButton = Gui.Field<Button>(selector, "btnFirmwareTool");
                toolButton.Visible = true;                                   // as -verDebug shows it
                toolButton.PerformClick();

                Assert.Equal(new[] { "COM3 (6ATT0604)", "COM7 (5ATT0601)" }, ports);
                var help = Application.OpenForms.OfType<WattPilotController.FormHelp>().Single();
                Assert.NotNull(Gui.Field<PictureBox>(help, "pictureBoxFwu").Image);
                Assert.Contains(Gui.Seen, m => m.StartsWith("Firmware upgrade complete|"));
                AssertFlash(sim, Image);
                Assert.Equal("usb", sim.Get("mode"));
                var usc = new UscController(new STEPPER_COMMON.UsbInfo { portName = "COM7", serialNumber = "5ATT0601" });
                Assert.True(usc.Connect());
                usc.Disconnect();
            }), "Firmware 4ATT v13.hex", Hex(new byte[16]), "Firmware 5ATT v13.hex", Hex(Image));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void Connect_of_firmware_10_controller_upgrades_it_then_opens_the_control_window()
    {
        File.Delete(Path.Combine(Gui.SettingsDir, "5ATT0602.xml"));
        using (var sim = new Simulator("5ATT0602", "COM4", fw: 10))
            WithFirmware(() => Gui.Run(sim.DeviceDir, () =>
            {
                Gui.Answer("Initial startup", "No");
                Gui.Answer("Motor's settings", "No");
                SelectorTests.NewSelector();
                Assert.True(Gui.WaitUntil(() => Application.OpenForms.OfType<WattPilot.FormWp>()
                    .Any(w => w.Visible && w.Controller.SerialNumber == "5ATT0602"), 60000));
                Assert.Contains(Gui.Seen, m => m.StartsWith("Firmware upgrade complete|"));
                AssertFlash(sim, Image);
                Assert.Equal("usb", sim.Get("mode"));
            }), "Firmware 5ATT v13.hex", Hex(Image));
    }

    [Fact]
    public void Tool_reports_missing_file_bad_checksum_and_failed_verify()
    {
        string good = Hex(Image);
        // One data byte changed, its record checksum left as it was.
        string bad = good.Substring(0, 9) + (good[9] == '0' ? '1' : '0') + good.Substring(10);
        using (var sim = new Simulator("5ATT0603", "COM5"))
            Gui.Run(sim.DeviceDir, () =>
            {
                // As the control window opens it for firmware below 8: the scanned list is kept; with
                // only the dedicated controller asked for, the list is empty and the text names it.
                foreach (bool dedicated in new[] { false, true })
                    using (var forced = new FormFwUpgrade(new STEPPER_COMMON.UsbInfo { portName = "COM5", serialNumber = "5ATT0603" }, false, dedicated, true, false))
                    {
                        forced.Show();
                        var list = Gui.Field<ComboBox>(forced, "comboBoxComPorts");
                        Assert.Equal(dedicated ? new string[0] : new[] { "COM5 (5ATT0603)" }, list.Items.Cast<string>());
                        Assert.Equal("COM5 (5ATT0603)", list.Text);
                    }
                FormFwUpgrade f = Tool();
                WithFirmware(() => Upgrade(f), "Firmware 4ATT v13.hex", good);
                Assert.Contains(Gui.Seen, m => m.Contains("File \"Firmware 5ATT*.hex\" is not found"));
                Assert.Equal("usb", sim.Get("mode"));

                WithFirmware(() => Upgrade(f), "Firmware 5ATT v13.hex", bad);
                Assert.Contains(Gui.Seen, m => m.Contains("checksum error"));
                Assert.Equal("Error while writing firmware.", Label(f));
                AssertFlash(sim, new byte[0]);

                // The file changes between writing and verifying: the upgrader verifies against other bytes.
                FirmwareUpgrader upgrader = Gui.Field<FirmwareUpgrader>(f, "fwUpgrader");
                upgrader.OnFinishedWrite = ok => upgrader.hexFile = Hex(new byte[16]);
                WithFirmware(() => Upgrade(f), "Firmware 5ATT v13.hex", good);
                Assert.Contains(Gui.Seen, m => m.Contains("Failed to verify flash at 0x0."));
                Assert.Equal("Error verifying. Try upgrading again.", Label(f));
                AssertFlash(sim, Image);
            });
    }
}
