// The control window's dialogs, opened from its menus against the simulated controller.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using UscCommon;
using WattPilot;
using Xunit;

[Collection("Gui")]
public class DialogTests
{
    /// <summary>Runs body on the control window the selector opens for a first-started controller.</summary>
    static void WithWindow(string serial, Action<Simulator, FormWp> body)
    {
        using (var sim = new Simulator(serial, "COM4"))
        {
            // Deleting the settings file first makes each test start from a first-started
            // controller with the defaults the window writes.
            File.Delete(Xml(serial));
            Gui.Run(sim.DeviceDir, () =>
            {
                // Queued before the selector opens, because the first-start prompt appears while
                // the control window is being opened.
                Gui.Answer("Initial startup", "No");
                SelectorTests.NewSelector();
                FormWp w = null;
                Assert.True(Gui.WaitUntil(() => (w = Application.OpenForms.OfType<FormWp>().FirstOrDefault()) != null));
                body(sim, w);
            });
        }
    }

    static string Xml(string serial) { return Path.Combine(Gui.SettingsDir, serial + ".xml"); }
    /// <summary>
    /// Reads a direct child of the root element by name. A missing element makes Element return
    /// null and Value throw.
    /// </summary>
    static string Saved(string serial, string key) { return XDocument.Load(Xml(serial)).Root.Element(key).Value; }
    static void Menu(FormWp w, string item) { Gui.Field<ToolStripMenuItem>(w, item).PerformClick(); }

    /// <summary>Acts on the next modal dialog T from its own message loop, so message boxes it raises get answered.</summary>
    static void OnDialog<T>(Action<T> act) where T : Form
    {
        // BeginInvoke delays act until the dialog's own message loop runs it, instead of running
        // it inside Gui.OnDialog's callback.
        Gui.OnDialog<T>(f => f.BeginInvoke(new Action(() => act(f))));
    }

    /// <summary>Types into a text box and moves on, as a user does.</summary>
    static void Type(Form f, TextBox box, string text)
    {
        // Focusing the box and then OK makes the box lose focus, so its leave and validation
        // handlers run on the new text as they would for a user.
        f.ActiveControl = box;
        box.Text = text;
        f.ActiveControl = Gui.Find<Button>(f, "OK");
    }

    /// <summary>Answers the next file dialog (mono's own form) by typing path as its file name.</summary>
    static void PickFile(string path)
    {
        // mono's dialog opens in the last folder used, else the Desktop, and refuses every name
        // while that folder is missing (a deleted test folder; no Desktop on a bare machine).
        Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        // The first drop-down combo box is taken as the file-name field, and Save or Open is
        // clicked, whichever the dialog has. This lets one helper serve both menus; call it before
        // the menu item that opens the dialog.
        OnDialog<Form>(f =>
        {
            f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            (Gui.Find<Button>(f, "Save") ?? Gui.Find<Button>(f, "Open")).PerformClick();
        });
    }

    [Fact]
    public void Calibration_ok_saves_the_offset_found_with_the_step_buttons()
    {
        // The 1000-step button moves 1000 / (default steps per unit × 2) degrees at the
        // simulator's resolution of 2.
        double angle = 1000 / (AttConstants.ATT_CONSTANTS.StepsPerUnit_USC_Default * 2);   // resolution 2
        WithWindow("5ATT0301", (sim, w) =>
        {
            // Handlers are queued before the menu click because the dialogs are modal, and the
            // click returns only when they close.
            OnDialog<FormCalibration>(c =>
            {
                Gui.Find<Button>(c, "1000").PerformClick();
                // The wait's result is not asserted here. If the angle never arrives, the offset
                // check below fails instead.
                Gui.WaitUntil(() => Math.Abs(w.angleHw - angle) < 1e-9);
                Gui.Field<RadioButton>(c, "radioButtonMinimum").PerformClick();
                Type(c, Gui.Field<TextBox>(c, "textBoxMax"), "250");
                Gui.Find<Button>(c, "OK").PerformClick();
            });
            Menu(w, "calibrationToolStripMenuItem");
            // Marking the minimum after that move saves 45 degrees minus the angle moved as the
            // offset, checked to 9 decimal places.
            Assert.Equal(45 - angle, double.Parse(Saved("5ATT0301", "OffsetHighestAttenuation")), 9);
            Assert.Equal("250", Saved("5ATT0301", "MaxPower"));
        });
    }

    [Fact]
    public void Calibration_cancel_restores_and_offers_homing()
    {
        WithWindow("5ATT0302", (sim, w) =>
        {
            // Taken before the dialog opens, so the test can check that Cancel leaves the file
            // text unchanged.
            string before = File.ReadAllText(Xml("5ATT0302"));
            OnDialog<FormCalibration>(c =>
            {
                Gui.Field<CheckBox>(c, "checkBoxBigApertureWp").Checked = true;
                Gui.Field<RadioButton>(c, "radioButtonMaximum").PerformClick();
                Gui.Find<Button>(c, "Cancel").PerformClick();
            });
            Gui.Answer("Homing needed", "No");
            Menu(w, "calibrationToolStripMenuItem");
            Assert.Contains(Gui.Seen, m => m.StartsWith("Homing needed|"));
            // The big-aperture choice made in the dialog is undone, and steps per unit is back to
            // the default.
            Assert.Equal(AttConstants.ATT_CONSTANTS.StepsPerUnit_USC_Default, w.settings_Sw.StepsPerUnit);
            Assert.Equal(before, File.ReadAllText(Xml("5ATT0302")));
        });
    }

    [Fact]
    public void Preferences_ok_saves()
    {
        WithWindow("5ATT0303", (sim, w) =>
        {
            OnDialog<FormSettingsMisc>(p =>
            {
                // Index 1 of the home-position list is saved as MaxPower, the first value of the
                // joined string below.
                Gui.Field<ComboBox>(p, "combo_HOME_POSITION").SelectedIndex = 1;
                Gui.Field<CheckBox>(p, "checkBox_ContinousMotion").Checked = true;
                Gui.Field<CheckBox>(p, "checkBox_AutoMoveOnEnter").Checked = false;
                Gui.Field<CheckBox>(p, "checkBoxUseAbsoluteMeasUnits").Checked = true;
                Type(p, Gui.Field<TextBox>(p, "textBoxMeasurementUnits"), "uW");
                Type(p, Gui.Field<TextBox>(p, "textBoxMax"), "40");
                Gui.Field<CheckBox>(p, "checkBoxRecalculatePreset").Checked = true;
                Gui.Find<Button>(p, "OK").PerformClick();
            });
            Menu(w, "preferencesToolStripMenuItem");
            string[] keys = { "HomePosition", "RotateContinuousEnabled", "AutoMoveOnEnter", "UseAbsoluteMeasUnits",
                              "MeasurementUnitsText", "MaxPower", "RacalculatePresetValues" };
            // The seven saved values in key order. 40 and uW come through Type, and the rest come
            // from the check boxes and the list.
            Assert.Equal("MaxPower|true|false|true|uW|40|true", string.Join("|", keys.Select(k => Saved("5ATT0303", k))));
        });
    }

    [Fact]
    public void Save_and_load_calibration_round_trip_and_invalid_file_refused()
    {
        WithWindow("5ATT0304", (sim, w) =>
        {
            string file = Path.Combine(sim.DeviceDir, "cal.xml"), bad = Path.Combine(sim.DeviceDir, "bad.xml");
            PickFile(file);
            Menu(w, "saveCalibrationToolStripMenuItem");
            // Saving the calibration writes the same text as the controller's own settings file.
            Assert.Equal(File.ReadAllText(Xml("5ATT0304")), File.ReadAllText(file));

            // Relies on a first-start file holding MaxPower 100. Without that text the replace
            // changes nothing and the load check fails.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<MaxPower>100</MaxPower>", "<MaxPower>42</MaxPower>"));
            PickFile(file);
            // Loading asks for confirmation. Yes applies the file to the window and also writes it
            // to the settings file.
            Gui.Answer("Confirm configuration change", "Yes");
            Menu(w, "loadCalibrationToolStripMenuItem");
            Assert.Equal(42, w.settings_Sw.MaxPower);
            Assert.Equal("42", Saved("5ATT0304", "MaxPower"));

            // The root element is never closed, so the text is not well-formed XML. The load is
            // refused and MaxPower keeps 42.
            File.WriteAllText(bad, "<Settings_Sw><MaxPower>7</MaxPower>");
            PickFile(bad);
            Gui.Answer("Confirm configuration change", "Yes");
            Menu(w, "loadCalibrationToolStripMenuItem");
            Assert.Contains(Gui.Seen, m => m.Contains("bad.xml is not valid"));
            Assert.Equal(42, w.settings_Sw.MaxPower);
        });
    }

    /// <summary>
    /// Minimum 100 is not below maximum 100, maximum −1 is not above minimum 0, and x is not a
    /// number.
    /// </summary>
    [Theory]
    [InlineData("calibrationToolStripMenuItem", "textBoxMin", "100", "Error|Minimal measurement value must be lower")]
    [InlineData("preferencesToolStripMenuItem", "textBoxMax", "-1", "Error|Maximal measurement value must be higher")]
    [InlineData("preferencesToolStripMenuItem", "textBoxMin", "x", "Input format is wrong..|Enter numeric minimal")]
    public void Power_range_entries_out_of_order_or_not_numbers_are_refused(string menu, string box, string text, string message)
    {
        WithWindow("5ATT0306", (sim, w) =>
        {
            string shown = null;
            OnDialog<Form>(d =>
            {
                Type(d, Gui.Field<TextBox>(d, box), text);
                // Read after leaving the box, when the refused entry has already been reset to the
                // stored value: 0.00 for the minimum, 100.0 for the maximum.
                shown = Gui.Field<TextBox>(d, box).Text;
                Gui.Find<Button>(d, "OK").PerformClick();
            });
            Menu(w, menu);
            Assert.Contains(Gui.Seen, m => m.StartsWith(message));
            Assert.Equal(box == "textBoxMin" ? "0.00" : "100.0", shown);
            Assert.Equal("0|100", Saved("5ATT0306", "MinPower") + "|" + Saved("5ATT0306", "MaxPower"));
        });
    }

    [Fact]
    public void Big_aperture_is_refused_away_from_the_home_position()
    {
        WithWindow("5ATT0307", (sim, w) =>
        {
            // Results are captured inside the dialog and asserted after the menu returns. big
            // starts true, so a handler that never ran fails the check.
            bool away = false, big = true;
            OnDialog<FormCalibration>(c =>
            {
                Gui.Find<Button>(c, "10").PerformClick();
                // The 10-step button moves the motor off the home position, and the label confirms
                // this before the big-aperture box is tried.
                away = Gui.WaitUntil(() => Gui.Field<Label>(c, "labelStepPosition").Text.Contains(" 10 steps"));
                Gui.Field<CheckBox>(c, "checkBoxBigApertureWp").Checked = true;
                // Checking the box is refused away from home: it reads back unchecked, and a
                // message asks to go to zero first.
                big = Gui.Field<CheckBox>(c, "checkBoxBigApertureWp").Checked;
                Gui.Find<Button>(c, "OK").PerformClick();
            });
            Menu(w, "calibrationToolStripMenuItem");
            Assert.True(away && !big);
            Assert.Contains(Gui.Seen, m => m.StartsWith("Please go to zero position first!|"));
            Assert.Equal(AttConstants.ATT_CONSTANTS.StepsPerUnit_USC_Default, double.Parse(Saved("5ATT0307", "StepsPerUnit")));
        });
    }

    [Fact]
    public void Turning_continuous_rotation_off_offers_homing()
    {
        WithWindow("5ATT0308", (sim, w) =>
        {
            Assert.False(sim.GetBool("homed"));
            // The simulator starts unhomed, and Yes is queued for every homing prompt before any
            // dialog opens.
            Gui.Answer("Homing needed", "Yes");
            foreach (bool on in new[] { true, false })
            {
                OnDialog<FormSettingsMisc>(p =>
                {
                    Gui.Field<CheckBox>(p, "checkBox_ContinousMotion").Checked = on;
                    Gui.Find<Button>(p, "OK").PerformClick();
                });
                Menu(w, "preferencesToolStripMenuItem");
                // Gui.Seen accumulates, so the counts 0 then 1 show that only switching continuous
                // rotation off raised the prompt. Yes then homes the simulator within 10 seconds.
                Assert.Equal(on ? 0 : 1, Gui.Seen.Count(m => m.StartsWith("Homing needed|")));
            }
            Assert.True(sim.WaitFor(s => s.GetBool("homed"), 10000));
        });
    }

    [Fact]
    public void Rename_reaches_the_controller_the_title_and_the_selector()
    {
        WithWindow("5ATT0305", (sim, w) =>
        {
            OnDialog<FormRename>(r =>
            {
                r.textBox_Name.Text = "Bench A";
                Gui.Find<Button>(r, "OK").PerformClick();
            });
            Menu(w, "wattPilotNameToolStripMenuItem");
            // TrimEnd allows for trailing padding in the name as the simulator holds it.
            Assert.Equal("Bench A", sim.Get("name").TrimEnd());
            // The title is the new name followed by the serial, and the selector's first row shows
            // the two in its two columns.
            Assert.Equal("Bench A 5ATT0305", w.Text);
            var selector = Application.OpenForms.OfType<FormDeviceSelector.FormDeviceSelector>().Single();
            var row = Gui.Field<ListView>(selector, "listView_ControllerList").Items[0];
            Assert.Equal("Bench A|5ATT0305", row.Text + "|" + row.SubItems[1].Text);
        });
    }
}
