// The device selector as Program.Main creates it, against simulated controllers.
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Selector = FormDeviceSelector.FormDeviceSelector;

/// <summary>
/// Tests in the "Gui" collection are not run in parallel with one another by xunit, so only one of
/// them drives forms at a time.
/// </summary>
[Collection("Gui")]
public class SelectorTests
{
    /// <summary>The selector as Program.Main makes it, shown.</summary>
    public static Selector NewSelector()
    {
        // Each selector closes the shared restore event when it is disposed; the program makes one.
        Selector.waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, Selector.const_WindowRestoreEvent);
        var selector = new Selector("Watt Pilot Selector");
        selector.Show();
        return selector;
    }

    static ListView List(Selector s) { return Gui.Field<ListView>(s, "listView_ControllerList"); }

    static void Rescan(Selector s)
    {
        Gui.Field<ToolStripMenuItem>(s, "searchForDevicesToolStripMenuItem").PerformClick();
    }

    /// <summary>
    /// Row joins each sub-item's text with "|", so cells "", "6ATT0103", "COM3" give
    /// "|6ATT0103|COM3…"; the leading "|" means the name column is empty.
    /// </summary>
    static string Row(Selector s, int i)
    {
        var cells = List(s).Items[i].SubItems;
        string row = "";
        for (int c = 0; c < cells.Count; c++) row += (c > 0 ? "|" : "") + cells[c].Text;
        return row;
    }

    [Fact]
    public void Lists_controllers_in_port_order_and_rescans()
    {
        string dir = Simulator.NewTempDir();
        // Both simulators share one device folder, and COM7 is started first, so the expected
        // COM3-then-COM7 order comes from the port and not from start order.
        using (var com7 = new Simulator("5ATT0107", "COM7", deviceDir: dir))
        using (var com3 = new Simulator("6ATT0103", "COM3", deviceDir: dir))
        {
            Gui.Run(dir, () =>
            {
                Selector s = NewSelector();
                Assert.True(Gui.WaitUntil(() => List(s).Items.Count == 2));
                Assert.StartsWith("|6ATT0103|COM3", Row(s, 0));
                Assert.StartsWith("|5ATT0107|COM7", Row(s, 1));
                bool about = false;
                // The handler is registered before the click so it is in place when the About form
                // appears; it records the form and closes it.
                Gui.OnDialog<FORM_ABOUT.FormAbout>(f => { about = true; f.Close(); });
                Gui.Field<ToolStripMenuItem>(s, "aboutToolStripMenuItem1").PerformClick();
                Assert.True(about);

                // Disposing sends the simulator SIGTERM and it removes its files, so the next
                // rescan finds only COM3.
                com7.Dispose();
                Rescan(s);
                Assert.Equal(1, List(s).Items.Count);
                Assert.StartsWith("|6ATT0103|COM3", Row(s, 0));

                com3.Dispose();
                Rescan(s);
                Assert.Equal(0, List(s).Items.Count);
                // With no rows left, the rescan must also raise a message whose text begins "No
                // devices found|".
                Assert.Contains(Gui.Seen, m => m.StartsWith("No devices found|"));
            });
        }
        // The folder was passed in, so neither simulator owns it and it is removed here.
        Directory.Delete(dir, true);
    }

    [Fact]
    public void Connects_the_only_controller_and_stores_its_name()
    {
        using (var sim = new Simulator("5ATT0101", "COM4"))
        {
            // Removing the serial's settings file makes the run a first startup; its two questions
            // are answered "No" before the selector exists.
            File.Delete(Path.Combine(Gui.SettingsDir, "5ATT0101.xml"));
            Gui.Run(sim.DeviceDir, () =>
            {
                Gui.Answer("Initial startup", "No");
                Gui.Answer("Motor's settings", "No");
                Selector s = NewSelector();
                // Row(s, 0) is the failure message, so a row that never reaches "Connected" is
                // shown.
                Assert.True(Gui.WaitUntil(() => List(s).Items.Count == 1 && Row(s, 0).EndsWith("|Connected")), Row(s, 0));
                Assert.Contains("<serialNumber>5ATT0101</serialNumber>", File.ReadAllText(Path.Combine(Gui.SettingsDir, "Names.xml")));

                Rescan(s);
                // After the connection stores a name, the first column is filled in.
                Assert.Equal("Watt Pilot|5ATT0101|COM4|Connected", Row(s, 0));
                Gui.Field<ToolStripMenuItem>(s, "closeAllWindowsToolStripMenuItem").PerformClick();
            });
        }
    }
}
