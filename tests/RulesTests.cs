// The rules the control window and its dialogs rest on, through a FormWp opened on a simulated
// controller: ratio/angle/step/power conversions, loading the settings file, the power box's
// one-step correction, the preset dialog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using STEPPER_COMMON;
using WattPilot;
using Xunit;
using Flags = WattPilot.FormWp.INI_FOUND_FLAGS;

[Collection("Gui")]
public class RulesTests
{
    /// <summary>
    /// The default StepsPerUnit, 130/3 as a double. Half a step at resolution r is 0.5 /
    /// (StepsPerDegree × r) degrees.
    /// </summary>
    const double StepsPerDegree = 43.333333333333336;
    /// <summary>
    /// The file version of the assembly holding FormWp. A current settings file carries it as
    /// AppVersion, and loaded settings are stamped with it.
    /// </summary>
    static readonly string Version = System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(FormWp).Assembly.Location).FileVersion;

    /// <summary>Runs body on a FormWp made as the selector makes it, for a first-started controller.</summary>
    static void WithForm(string serial, Action<Simulator, FormWp> body)
    {
        // A fresh simulated controller on COM5.
        using (var sim = new Simulator(serial, "COM5"))
        {
            // Without the settings file the form takes the first-start path, which opens the
            // Initial startup prompt answered below.
            if (File.Exists(Xml(serial))) File.Delete(Xml(serial));
            Gui.Run(sim.DeviceDir, () =>
            {
                Gui.Answer("Initial startup", "No");
                // Made as the selector makes it: port, serial, and the hardware version the
                // connectivity checker derives from the serial.
                var wp = new FormWp(new UsbInfo { portName = "COM5", serialNumber = serial,
                    hardwareVersion = UsbConnectivityChecker.ControllerConnectivityChecker.GetHwInfoFromSerial(serial, false) }, false);
                wp.Show();
                body(sim, wp);
                // Closed here; Gui.Run disposes anything still open.
                wp.Close();
            });
        }
    }

    static string Xml(string serial) { return Path.Combine(Gui.SettingsDir, serial + ".xml"); }

    /// <summary>
    /// The lambda edits its parameter and returns it, and callers assign the result back. The edit
    /// therefore takes effect whether Settings_Sw is copied by value or shared.
    /// </summary>
    static FormWp.Settings_Sw Change(FormWp.Settings_Sw s, Func<FormWp.Settings_Sw, FormWp.Settings_Sw> f) { return f(s); }

    [Fact]
    public void Ratio_angle_step_and_power_conversions()
    {
        const int resolution = 8;
        const double offset = -24.2115385;
        WithForm("5ATT0552", (sim, wp) =>
        {
            // The resolution as the controller holds it, set through the program's own command.
            ((UscController)wp.controller).SetSettings_r_Resolution((RESOLUTIONS)resolution);
            Assert.Equal(resolution, sim.GetInt("resolution"));
            // Power range 10..210 with a negative offset; the ratio and angle pairs below do not
            // depend on the offset.
            wp.settings_Sw = Change(wp.settings_Sw, s => { s.OffsetHighestAttenuation = offset; s.MinPower = 10; s.MaxPower = 210; return s; });

            // The four pairs fit ratio = cos²(2 × angle): 22.5° gives cos²45° = 0.5, 30° gives
            // cos²60° = 0.25, and 45° gives 0.
            Assert.Equal(22.5, wp.GetAngleFromRatio(0.5), 9);
            Assert.Equal(30, wp.GetAngleFromRatio(0.25), 9);
            Assert.Equal(0.25, wp.GetRatioFromAngle(30), 9);
            Assert.Equal(0, wp.GetRatioFromAngle(45), 9);

            // steps = (deg - offset) * StepsPerUnit * resolution, as setp computes them.
            foreach (double percent in new[] { 0, 25, 50, 65.3, 100 })
            {
                int steps = wp.GetStepPositionFromRatio(percent / 100, true);
                Assert.Equal(Simulator.Steps(offset, percent, resolution), steps);
                // Converting steps to degrees and back returns the same step count. The degrees
                // also stay within half a step of the exact angle: 0.5 / (43.333 × 8) ≈ 0.00144°.
                Assert.Equal(steps, wp.GetStepPositionFromDegrees(wp.GetDegreesFromStepPosition(steps, true), true));
                Assert.InRange(wp.GetDegreesFromStepPosition(steps, true) - wp.GetAngleFromRatio(percent / 100),
                    -0.5 / (StepsPerDegree * resolution), 0.5 / (StepsPerDegree * resolution));
            }
            // 10 + 0.25 × (210 − 10) = 60 mW, and 60 mW converts back to 0.25.
            Assert.Equal(60, wp.getPowerFromRatio(0.25), 9);
            Assert.Equal(0.25, wp.getRatioFromPower(60), 9);
        });
    }

    [Fact]
    public void Current_settings_file_loads_with_its_values_and_50_ticks()
    {
        WithForm("5ATT0553", (sim, wp) =>
        {
            // Every field checked below gets a non-default value, and the settings are then saved
            // to the controller's settings file.
            wp.saveIniSettings(Change(wp.settings_Sw, s =>
            {
                s.OffsetHighestAttenuation = 3.25; s.MinPower = 5; s.MaxPower = 250; s.MeasurementUnitsText = "uW";
                s.UseAbsoluteMeasUnits = true; s.TrackTickCount = 7; s.HomePosition = FormWp.HOME_POSITION.MaxPower;
                s.ListPresetButtonValues = new List<double> { 0.1, 0.2, 0.3, 0.4, 0.5 };
                return s;
            }), true);
            FormWp.Settings_Sw loaded;
            // A file stamped with the current version loads as LoadedSuccessfully.
            Assert.Equal(Flags.LoadedSuccessfully, wp.loadIniSettings(Xml("5ATT0553"), out loaded));
            Assert.Equal(3.25, loaded.OffsetHighestAttenuation);
            Assert.Equal(5, loaded.MinPower);
            Assert.Equal(250, loaded.MaxPower);
            Assert.Equal("uW", loaded.MeasurementUnitsText);
            Assert.True(loaded.UseAbsoluteMeasUnits);
            Assert.Equal(FormWp.HOME_POSITION.MaxPower, loaded.HomePosition);
            Assert.Equal(new[] { 0.1, 0.2, 0.3, 0.4, 0.5 }, loaded.ListPresetButtonValues);
            // TrackTickCount was saved as 7 but loads as 50.
            Assert.Equal(50, loaded.TrackTickCount);
        });
    }

    /// <summary>A 2.0.0.0 file: the old struct, serialized as the program serializes, under its old name Settings_Sw.</summary>
    [Theory]
    [InlineData("5ATT0554", "uW", true)]
    [InlineData("5ATT0555", "%", false)]
    public void Version_2_0_0_0_file_is_imported_in_part(string serial, string units, bool absolute)
    {
        WithForm(serial, (sim, wp) =>
        {
            // StepsPerUnit here is twice StepsPerDegree, so an imported value can be told apart
            // from the default.
            var old = new FormWp.Settings_Sw_v2_0_0_0
            {
                AppVersion = "2.0.0.0", StepsPerUnit = 86.666666666666671, OffsetHighestAttenuation = -24.2115385,
                MinPower = 5, MaxPower = 250, MeasurementUnitsText = units, ListMeasurementUnits = new List<string> { "mW", "%" },
                TrackTickCount = 7, HomePosition = FormWp.HOME_POSITION.MaxPower, RotateContinuousEnabled = true, QuarterNum = 2,
                ListCalibrationButtonNames = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8 }, AutoMoveOnPreset = false,
                ListPresetButtonNames = new List<double> { 0.1, 0.2, 0.3, 0.4, 0.5 }, Dummy6 = "", Dummy7 = ""
            };
            string path = Xml(serial);
            // D_FILESYSTEM.SerializeFile is reached by reflection on FormWp's assembly, so the
            // file is written as the program writes it. The arguments are path, object and false.
            typeof(FormWp).Assembly.GetType("D_FUNCTIONS.D_FILESYSTEM").GetMethod("SerializeFile").Invoke(null, new object[] { path, old, false });
            // Renaming the root element makes the file look like one an old program wrote for its
            // struct of the same name.
            File.WriteAllText(path, File.ReadAllText(path).Replace("Settings_Sw_v2_0_0_0", "Settings_Sw"));
            // Checks that the file's third line carries the old version stamp before loading.
            Assert.StartsWith("  <AppVersion>2.0.0.0<", File.ReadAllLines(path)[2]);

            FormWp.Settings_Sw loaded;
            // The old version is recognised and imported, not refused.
            Assert.Equal(Flags.ImportedPrevious, wp.loadIniSettings(path, out loaded));
            Assert.Equal(86.666666666666671, loaded.StepsPerUnit);
            Assert.Equal(-24.2115385, loaded.OffsetHighestAttenuation);
            Assert.Equal(5, loaded.MinPower);
            Assert.Equal(250, loaded.MaxPower);
            Assert.Equal(FormWp.HOME_POSITION.MaxPower, loaded.HomePosition);
            Assert.True(loaded.RotateContinuousEnabled);
            // With uW, the absolute units and their text carry over. With %, absolute units end up
            // off and the text falls back to mW.
            Assert.Equal(absolute, loaded.UseAbsoluteMeasUnits);
            Assert.Equal(absolute ? units : "mW", loaded.MeasurementUnitsText);
            // Not carried over: defaults.
            Assert.Equal(50, loaded.TrackTickCount);
            // QuarterNum 2, AutoMoveOnPreset false and the old calibration and preset lists are
            // not taken over.
            Assert.Equal(0, loaded.QuarterNum);
            Assert.True(loaded.AutoMoveOnEnter);
            Assert.Equal(new[] { -1000, -100, -10, -1, 1, 10, 100, 1000 }, loaded.ListCalibrationButtonNames);
            Assert.Equal(new[] { 0, 0.25, 0.5, 0.75, 1 }, loaded.ListPresetButtonValues);
            // AppVersion is restamped with the running version, not kept at 2.0.0.0.
            Assert.Equal(Version, loaded.AppVersion);
        });
    }

    /// <summary>A truncated file and a whole file of an unknown version: refused, defaults given.</summary>
    [Theory]
    [InlineData("5ATT0556", "truncated")]
    [InlineData("5ATT0557", "1.0.0.0")]
    public void Corrupt_or_unknown_settings_file_gives_defaults(string serial, string variant)
    {
        WithForm(serial, (sim, wp) =>
        {
            string path = Xml(serial);
            // The offset and MaxPower are set to non-default values, so getting 0 and 100 back
            // shows the defaults were used, not the file.
            wp.saveIniSettings(Change(wp.settings_Sw, s => { s.OffsetHighestAttenuation = 3.25; s.MaxPower = 250; return s; }), true);
            string text = File.ReadAllText(path);
            // The file becomes either the first half of its text, which cuts the XML, or the whole
            // file with AppVersion set to 1.0.0.0.
            File.WriteAllText(path, variant == "truncated" ? text.Substring(0, text.Length / 2)
                : text.Replace("<AppVersion>" + Version + "<", "<AppVersion>1.0.0.0<"));

            FormWp.Settings_Sw loaded;
            // Both variants are refused with the same flag, and loaded still holds a full default
            // set.
            Assert.Equal(Flags.FileNotFoundOrCorrupted, wp.loadIniSettings(path, out loaded));
            Assert.Equal(0, loaded.OffsetHighestAttenuation);
            Assert.Equal(100, loaded.MaxPower);
            // The default StepsPerUnit equals the StepsPerDegree constant.
            Assert.Equal(StepsPerDegree, loaded.StepsPerUnit);
            Assert.Equal(Version, loaded.AppVersion);
            Assert.Equal(new[] { 0, 0.25, 0.5, 0.75, 1 }, loaded.ListPresetButtonValues);
        });
    }

    /// <summary>
    /// A typed power maps to the nearest step; when that step's power shows above the typed value,
    /// the target moves one step on (lower power). Range 0..100 mW, offset 0, resolution 2.
    /// </summary>
    [Theory]
    [InlineData("5ATT0558", "70", 1, "69.97", "69.97")]   // nearest step shows 70.01
    [InlineData("5ATT0559", "33", 0, "32.99", "33.00")]   // nearest step shows 32.99
    public void Power_box_steps_on_when_the_nearest_step_shows_more(string serial, string typed, int extraStep, string shownPower, string shownPercent)
    {
        WithForm(serial, (sim, wp) =>
        {
            // Absolute units are turned on. With the default range of 0..100 mW, mW and percent
            // are equal, so typed is passed to Simulator.Steps as a percent.
            wp.settings_Sw = Change(wp.settings_Sw, s => { s.UseAbsoluteMeasUnits = true; return s; });
            // extraStep is 1 where the nearest step shows above the typed value, moving the target
            // one step further.
            int target = Simulator.Steps(0, double.Parse(typed), sim.GetInt("resolution")) + extraStep;

            // Gui.Enter sets the text and raises Return, as a user pressing Enter would.
            Gui.Enter(Gui.Field<TextBox>(wp, "textBox_SetPower"), typed);

            // Waits up to 10 seconds for the simulator to stop at the target; on failure the
            // assert message is the actual position.
            Assert.True(sim.WaitFor(s => s.GetInt("position") == target && s.GetInt("run_state") == 0, 10000), sim.Get("position"));
            // Both boxes are rewritten with the power and the percent of the step reached, to two
            // decimals.
            Assert.Equal(shownPower, Gui.Field<TextBox>(wp, "textBox_SetPower").Text);
            Assert.Equal(shownPercent, Gui.Field<TextBox>(wp, "textBox_SetRatio").Text);
        });
    }

    /// <summary>Presets 0, 25, 50, 75, 100 %; power range 10..110 mW. Box 1 is edited, the others kept.</summary>
    [Theory]
    [InlineData("5ATT0560", false, "40", "75", 0.40)]
    [InlineData("5ATT0561", true, "60", "85.00", 0.50)]
    public void Preset_dialog_OK_hands_back_ratios(string serial, bool powerUnits, string typed, string shownThird, double ratio)
    {
        WithForm(serial, (sim, wp) =>
        {
            // The range is 10..110 mW, so a percent p shows as 10 + p mW.
            wp.settings_Sw = Change(wp.settings_Sw, s => { s.UseAbsoluteMeasUnits = powerUnits; s.MinPower = 10; s.MaxPower = 110; return s; });
            string shown = null;
            Gui.OnDialog<FormEditPreset>(d =>
            {
                // textBoxes[3] holds the 75 % preset, shown as "75" in percent or as 10 + 75 =
                // "85.00" in mW.
                var boxes = Gui.Field<TextBox[]>(d, "textBoxes");
                shown = boxes[3].Text;
                // Box 1 replaces the 25 % preset: "40" % is ratio 0.40, and "60" mW is (60 − 10) /
                // 100 = 0.50.
                boxes[1].Text = typed;
                Gui.Field<Button>(d, "btnOk").PerformClick();
            });
            using (var dialog = new FormEditPreset(wp))
            {
                // ShowDialog blocks here while Gui's timer runs the action above, whose OK click
                // closes the dialog with OK.
                Assert.Equal(DialogResult.OK, dialog.ShowDialog(wp));
                Assert.Equal(shownThird, shown);
                // listPresetsUpdated holds ratios in order, with boxes 0, 2, 3 and 4 unchanged.
                Assert.Equal(new[] { 0, ratio, 0.5, 0.75, 1 }, dialog.listPresetsUpdated);
            }
        });
    }

    [Theory]
    [InlineData("5ATT0562", false, "abc", "25", "Input format is wrong..|Enter numeric preset value")]
    [InlineData("5ATT0563", false, "150", "25", "Error|Value should be in range 0 .. 100 (%)!")]
    [InlineData("5ATT0564", true, "5", "35.00", "Error|Value should be in range 10.00 .. 110.0 (mW)!")]
    public void Preset_dialog_refuses_an_invalid_entry_and_stays_open(string serial, bool powerUnits, string typed, string restored, string message)
    {
        WithForm(serial, (sim, wp) =>
        {
            // The same 10..110 mW range; in the third row, the typed 5 mW lies below it.
            wp.settings_Sw = Change(wp.settings_Sw, s => { s.UseAbsoluteMeasUnits = powerUnits; s.MinPower = 10; s.MaxPower = 110; return s; });
            bool stayedOpen = false;
            string afterOk = null;
            Gui.OnDialog<FormEditPreset>(d =>
            {
                var boxes = Gui.Field<TextBox[]>(d, "textBoxes");
                // Set before the posted click runs.
                boxes[1].Text = typed;
                // Clicked from the message loop, where the message box it opens gets answered.
                d.BeginInvoke((Action)(() =>
                {
                    Gui.Field<Button>(d, "btnOk").PerformClick();
                    // Read right after the click: the dialog must still be visible with no result
                    // set.
                    stayedOpen = d.Visible && d.DialogResult == DialogResult.None;
                    // After the refusal, box 1 shows the old preset again: "25" in percent or 10 +
                    // 25 = "35.00" in mW.
                    afterOk = boxes[1].Text;
                    // Cancel then closes the dialog, so ShowDialog returns Cancel.
                    Gui.Field<Button>(d, "btnCancel").PerformClick();
                }));
            });
            using (var dialog = new FormEditPreset(wp))
            {
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog(wp));
                // The caption|text of the refusal: a format error for a non-number, and a range
                // error for a value outside 0..100 % or 10..110 mW.
                Assert.Contains(message, Gui.Seen);
                Assert.True(stayedOpen);
                Assert.Equal(restored, afterOk);
                // Cancel leaves listPresetsUpdated null.
                Assert.Null(dialog.listPresetsUpdated);
            }
        });
    }
}
