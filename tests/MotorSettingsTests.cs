// Motor settings (menu, FormSettings_v26, connect-time prompt) and debug tools (info panel,
// script test), from the control window the selector opens, against the simulated controller.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WattPilot;
using Xunit;
using Selector = FormDeviceSelector.FormDeviceSelector;

[Collection("Gui")]
public class MotorSettingsTests
{
    /// <summary>The selector as Program.Main makes it (debug: as started with -verDebug); returns its control window.</summary>
    static FormWp Open(bool debug, out Selector s)
    {
        // Set before the selector is made, as Program.Main does. The event is named by the
        // selector's own constant, so a later test run opens the same named event again instead of
        // a new one.
        Selector.waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, Selector.const_WindowRestoreEvent);
        s = new Selector("Watt Pilot Selector");
        // The flag is private, so it is written by reflection after construction and before Show.
        // The selector is therefore shown either as a debug (-verDebug) start or as a normal
        // start.
        typeof(Selector).GetField("isVersionForDebug", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, debug);
        s.Show();
        // The list is read live while the selector connects to the single simulated controller.
        // The wait needs exactly one entry, within WaitUntil's default 15 seconds.
        var forms = Gui.Field<List<IUscForm>>(s, "List_FormsList");
        Assert.True(Gui.WaitUntil(() => forms.Count == 1), "no control window");
        return (FormWp)forms[0];
    }

    static void Run(string serial, bool debug, System.Action<Simulator, FormWp> body)
    {
        // Deleting the controller's settings file makes the connection a first start. Each test
        // then begins from the simulator's own parameters, not from a file left by an earlier run.
        File.Delete(Path.Combine(Gui.SettingsDir, serial + ".xml"));
        // One simulated controller on COM5. Gui.Run works in its device folder and disposes the
        // forms still open after body returns.
        using (var sim = new Simulator(serial, "COM5"))
            Gui.Run(sim.DeviceDir, () =>
            {
                Selector s;
                FormWp wp = Open(debug, out s);
                body(sim, wp);
                // Closes the control window through the selector's own menu, before Gui.Run
                // disposes whatever is left.
                Gui.Field<ToolStripMenuItem>(s, "closeAllWindowsToolStripMenuItem").PerformClick();
            });
    }

    /// <summary>speed;accel;decel;resolution;motion;standby;ttl;enable of the simulator's live or saved parameters.</summary>
    static string Params(Simulator sim, bool saved = false)
    {
        // With saved, the child "saved" of the simulator's state is read, holding the parameters
        // the controller saved; otherwise the live values are read.
        var p = saved ? sim.State().Element("saved") : sim.State();
        string r = "";
        // The key order matches the Safe and Optimized constants, so a whole set is compared as
        // one string.
        foreach (string k in new[] { "speed", "accel", "decel", "resolution", "pwm_motion", "pwm_standby", "pwm_ttl", "enable_motor" })
            r += (r == "" ? "" : ";") + p.Element(k).Value;
        return r;
    }

    static bool Checked(FormWp wp, string item) { return Gui.Field<ToolStripMenuItem>(wp, item).Checked; }

    /// <summary>
    /// In Params order, Safe is speed 55000, accel and decel 232, resolution 2, currents 114/36/114
    /// and motor enabled. Optimized differs only in speed 59000 and accel and decel 0.
    /// </summary>
    const string Safe = "55000;232;232;2;114;36;114;1", Optimized = "59000;0;0;2;114;36;114;1";

    [Theory]
    [InlineData("loadSafeSettingsMenuItem", "Safe settings set", Safe)]
    [InlineData("loadOptimizedSettingsToolStripMenuItem", "Optimal settings are set", Optimized)]
    public void Menu_loads_saves_and_marks_the_settings_then_homes(string item, string prompt, string expected)
    {
        Run("5ATT0491", false, (sim, wp) =>
        {
            // The simulator starts at speed 60535 with currents 100/20/100, which match neither
            // set, so neither item is checked yet.
            Assert.False(Checked(wp, "loadSafeSettingsMenuItem") || Checked(wp, "loadOptimizedSettingsToolStripMenuItem"));
            // The info checkbox stays hidden on a non-debug start.
            Assert.False(Gui.Field<CheckBox>(wp, "checkBox_ShowInfo").Visible);
            // The menu item asks for confirmation first; answering Yes lets it load the set.
            Gui.Answer(prompt, "Yes");
            Gui.Field<ToolStripMenuItem>(wp, item).PerformClick();

            Assert.Equal(expected, Params(sim));
            // Both the live and the saved parameters hold the set, so the menu item also saved it.
            Assert.Equal(expected, Params(sim, true));
            Assert.True(Checked(wp, item));
            // Exactly one of the two items ends up checked.
            Assert.NotEqual(Checked(wp, "loadSafeSettingsMenuItem"), Checked(wp, "loadOptimizedSettingsToolStripMenuItem"));
            // 45 degrees at 43.333 steps per degree and resolution 2 is 45 × 43.333 × 2 = 3900
            // steps.
            Assert.True(Gui.WaitUntil(() => sim.GetBool("homed") && sim.GetInt("position") == 3900), "not homed to 45 degrees");
        });
    }

    /// <summary>Which set the controller holds: "valid;safe;optimized" (valid = currents 114/36/114, motor enabled, zp flags off).</summary>
    [Theory]
    [InlineData(55000, 232, 2, 114, true, "True;True;False")]
    [InlineData(59000, 0, 2, 114, true, "True;False;True")]
    [InlineData(59000, 0, 4, 114, true, "True;False;False")]
    [InlineData(59000, 0, 2, 100, true, "False;False;True")]
    [InlineData(55000, 232, 2, 114, false, "False;True;False")]
    public void Settings_checks_mark_the_set_the_controller_holds(int speed, int acc, int res, int pwm, bool enabled, string expected)
    {
        // The controller is never connected. Its hardware parameters are written directly, so the
        // three checks below read only these values.
        var c = new WPController(new STEPPER_COMMON.UsbInfo { serialNumber = "5ATT0495", portName = "COM5" });
        ((UscController)c).settings_Hw.mainSett = new UscController.UscParameters_Main
        {
            speed = (ushort)speed, accel = (byte)acc, decel = (byte)acc, resolution = (STEPPER_COMMON.RESOLUTIONS)res,
            pwm_motion = (byte)pwm, pwm_standby = 36, pwm_ttl = 114, enableMotor = enabled
        };
        // Following the rows: resolution 4 clears optimized; motion current 100 clears valid but
        // keeps optimized; a disabled motor clears valid but keeps safe.
        Assert.Equal(expected, c.checkIfValidMotorSettings(true, 0, 0) + ";" + c.checkIfDefaultNotOptimizedMotorSettings() + ";" + c.checkIfOptimizedMotorSettings());
    }

    [Fact]
    public void Advanced_reads_writes_saves_and_loads_defaults()
    {
        Run("5ATT0492", false, (sim, wp) =>
        {
            // The dialog is modal. Gui's timer runs this action on it once it is shown, and the
            // menu click below returns only after f.Close.
            Gui.OnDialog<FormSettings_v26>(f =>
            {
                // read: the simulator starts at speed 60535 (1600 Hz), accel/decel 232, half steps, currents 100/20/100
                Assert.Equal(1600m, Gui.Field<NumericUpDown>(f, "numeric_Frequency").Value);
                // 65535 − 8 000 000 / 1600 = 65535 − 5000 = 60535.
                Assert.Equal(60535m, Gui.Field<NumericUpDown>(f, "numeric_Speed").Value);
                Assert.Equal(232m, Gui.Field<NumericUpDown>(f, "numericAcceleration").Value);
                // Index 1 is resolution 2 (half steps). Index 2, set below, saves as resolution 4.
                Assert.Equal(1, Gui.Field<ComboBox>(f, "comboBox_Resolution").SelectedIndex);
                Assert.Equal(100, Gui.Field<TrackBar>(f, "trackBar_Wm").Value);
                Assert.True(Gui.Field<CheckBox>(f, "checkBox_En").Checked);

                Gui.Field<NumericUpDown>(f, "numeric_Frequency").Value = 2000;      // speed 65535 - 8 MHz / 2000 Hz
                Gui.Field<NumericUpDown>(f, "numericAcceleration").Value = 100;
                Gui.Field<NumericUpDown>(f, "numericDeceleration").Value = 7;
                Gui.Field<ComboBox>(f, "comboBox_Resolution").SelectedIndex = 2;
                Gui.Field<CheckBox>(f, "checkBox_En").Checked = false;
                // Lets the value-changed handlers and timers run, so the speed box follows the new
                // frequency before saving.
                Gui.Pump(300);
                Gui.Field<Button>(f, "btn_SaveSettings").PerformClick();
                // Saved values: speed 65535 − 4000 = 61535, accel 100, decel 7, resolution 4,
                // currents untouched at 100/20/100, motor disabled.
                Assert.Equal("61535;100;7;4;100;20;100;0", Params(sim, true));
                Assert.Equal(61535m, Gui.Field<NumericUpDown>(f, "numeric_Speed").Value);

                // Loading defaults sets the live parameters to the Safe set; only the live ones
                // are checked after it.
                Gui.Field<Button>(f, "btnLoadDefaultSettings").PerformClick();
                Gui.Pump(300);
                Assert.Equal(Safe, Params(sim));
                f.Close();
            });
            // The Homing needed prompt comes after the dialog closes; answering Yes starts homing.
            Gui.Answer("Homing needed", "Yes");
            Gui.Field<ToolStripMenuItem>(wp, "advancedToolStripMenuItem").PerformClick();

            Assert.Contains(Gui.Seen, m => m.StartsWith("Homing needed|"));
            // The live values now equal Safe, so the safe item is checked.
            Assert.True(Checked(wp, "loadSafeSettingsMenuItem"));
            Assert.True(Gui.WaitUntil(() => sim.GetBool("homed") && sim.GetInt("position") == 3900), "not homed");
        });
    }

    [Fact]
    public void Debug_start_loads_optimized_settings_when_asked_and_shows_the_info_panel()
    {
        // Gui.Run clears Seen when it starts but clears answers only when it ends. An answer added
        // before Run therefore serves the connect-time prompt inside it.
        Gui.Answer("Motor's settings", "Yes");   // the connect-time prompt (debug start only)
        Run("6ATT0493", true, (sim, wp) =>
        {
            // Only the saved values are checked; answering Yes both loaded and saved the Optimized
            // set.
            Assert.Equal(Optimized, Params(sim, true));
            Assert.True(Checked(wp, "loadOptimizedSettingsToolStripMenuItem"));

            var info = Gui.Field<CheckBox>(wp, "checkBox_ShowInfo");
            var status = Gui.Field<Label>(wp, "labelStatus");
            info.Checked = true;
            // The window widens to 497 pixels with the panel shown and narrows back to 287 without
            // it.
            Assert.Equal(497, wp.Width);
            // On a fresh controller the status label shows a run state and position of 0. On
            // failure, the assert message is the label's text.
            Assert.True(Gui.WaitUntil(() => status.Visible && status.Text.StartsWith("Run: 0\r\nPos: 0\r\n")), status.Text);
            info.Checked = false;
            Assert.Equal(287, wp.Width);
            Assert.False(status.Visible);
        });
    }

    [Fact]
    public void Script_test_runs_the_lines_the_given_number_of_times()
    {
        Run("6ATT0494", true, (sim, wp) =>
        {
            // a line whose number does not parse is skipped; "m" truncates to whole steps
            Gui.Field<TextBox>(wp, "textBoxScript").Text = "home\r\np 50\r\np x\r\nm 100.7\r\npause 10";
            var count = Gui.Field<NumericUpDown>(wp, "numericTestCount");
            count.Value = 2;
            var start = Gui.Field<Button>(wp, "btnTest");
            start.PerformClick();
            // While the script runs the button reads Cancel, and it returns to Start Test when the
            // script ends.
            Assert.Equal("Cancel", start.Text);
            Assert.True(Gui.WaitUntil(() => start.Text == "Start Test", 60000), "the test did not finish");

            // When the test finishes, a message box with an empty caption and the text Done is
            // shown.
            Assert.Contains("|Done", Gui.Seen);
            // After the two runs the count reads 1, not the 2 that was set.
            Assert.Equal(1m, count.Value);
            Assert.True(sim.GetBool("homed"));
            // Each run starts with home, so the final position is that of one pass: 22.5 × 43.333
            // × 2 = 1950, plus 100.
            Assert.Equal(1950 + 100, sim.GetInt("position"));     // 50 % = 22.5 degrees = 1950 half steps, then 100 more
        });
    }
}
