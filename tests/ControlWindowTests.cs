// The control window (FormWp) as the selector opens it, against the simulated controller.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using WattPilot;
using Xunit;

/// <summary>
/// Shares the Gui collection with the dialog tests, so xUnit runs them one at a time. They all go
/// through Application.OpenForms and the same settings folder.
/// </summary>
[Collection("Gui")]
public class ControlWindowTests
{
    /// <summary>Opens the selector, which connects the only controller and opens its FormWp.</summary>
    static FormWp Open()
    {
        SelectorTests.NewSelector();
        FormWp wp = null;
        // The lambda stores each lookup in wp, so after a successful wait wp is the first open
        // control window. If none appears in time, the test fails with the message.
        Assert.True(Gui.WaitUntil(() => (wp = Application.OpenForms.OfType<FormWp>().FirstOrDefault()) != null), "no control window");
        return wp;
    }

    static T Field<T>(FormWp wp, string name) { return Gui.Field<T>(wp, name); }

    /// <summary>The step position for a percentage on this simulator.</summary>
    static int Steps(Simulator sim, double percent, double offset = 0)
    {
        return Simulator.Steps(offset, percent, sim.GetInt("resolution"));
    }

    /// <summary>A settings file for serial as the program writes it: offset in degrees, power 0..200 mW.</summary>
    static void SaveSettings(string serial, double offset, bool absoluteUnits)
    {
        // Presets are stored as fractions of the power range. With MinPower 0 and MaxPower 200,
        // the entry 0.2525 shows as 50.50 on btnP1 in absolute units and drives to 25.25 % in
        // percent mode. AppVersion is the file version of the assembly that holds FormWp.
        var s = new FormWp.Settings_Sw
        {
            AppVersion = FileVersionInfo.GetVersionInfo(typeof(FormWp).Assembly.Location).FileVersion,
            StepsPerUnit = 43.333333333333336, OffsetHighestAttenuation = offset, MaxPower = 200, MinPower = 0,
            MeasurementUnitsText = "mW", UseAbsoluteMeasUnits = absoluteUnits, TrackTickCount = 50,
            ListCalibrationButtonNames = new List<int>(new int[8]), AutoMoveOnEnter = true, AutoMoveOnTrackBarChange = true,
            UseAbsoluteMeasUnitsForPresets = absoluteUnits, ListPresetButtonValues = new List<double> { 0, 0.2525, 0.5, 0.75, 1 }
        };
        // StreamWriter does not create a missing folder, so it is created first.
        Directory.CreateDirectory(Gui.SettingsDir);
        // The file is named after the serial number in Gui.SettingsDir, the same path the
        // first-start test deletes and then expects the window to create.
        using (var w = new StreamWriter(Path.Combine(Gui.SettingsDir, serial + ".xml")))
            new XmlSerializer(typeof(FormWp.Settings_Sw)).Serialize(w, s);
    }

    static bool Arrived(Simulator sim, int position)
    {
        // Both conditions are needed: the position alone could match while the motor is still
        // running through it. The wait gives up after 10 seconds.
        return sim.WaitFor(s => s.GetInt("position") == position && s.GetInt("run_state") == 0, 10000);
    }

    [Fact]
    public void First_start_percent_box_go_stop_and_close()
    {
        using (var sim = new Simulator("5ATT0201", "COM7"))
        {
            // With the settings file gone, the window raises the first-start prompt and writes a
            // new file, as the next assertions check.
            File.Delete(Path.Combine(Gui.SettingsDir, "5ATT0201.xml"));
            Gui.Run(sim.DeviceDir, () =>
            {
                // Queued before Open because the prompt comes up while the window is being opened.
                Gui.Answer("Initial startup", "No");
                FormWp wp = Open();
                Assert.Contains(Gui.Seen, m => m.StartsWith("Initial startup|"));
                Assert.True(File.Exists(Path.Combine(Gui.SettingsDir, "5ATT0201.xml")));

                Gui.Enter(Field<TextBox>(wp, "textBox_SetRatio"), "50");
                Field<Button>(wp, "btn_Go").PerformClick();
                Assert.True(Arrived(sim, Steps(sim, 50)), sim.Get("position"));
                Assert.True(Gui.WaitUntil(() => Field<Label>(wp, "label_Big_Percent").Text == "50.0"), Field<Label>(wp, "label_Big_Percent").Text);

                Gui.Enter(Field<TextBox>(wp, "textBox_SetRatio"), "100");
                // Entering 100 starts a move by itself, without Go. The wait only checks that the
                // move has begun, so Stop lands mid-move.
                Assert.True(sim.WaitFor(s => s.Get("moving") == "move", 3000));
                Field<Button>(wp, "btn_Stop").PerformClick();
                Assert.True(sim.WaitFor(s => s.GetInt("run_state") == 0, 3000));
                // With offset 0, 100 % lies at step 0, which is the forward jog's target below. So
                // a nonzero position means Stop cut the move short.
                Assert.NotEqual(0, sim.GetInt("position"));

                Gui.Enter(Field<TextBox>(wp, "textBox_SetRatio"), "0");
                Assert.True(sim.WaitFor(s => s.Get("moving") == "move", 3000));
                var selector = Application.OpenForms.OfType<FormDeviceSelector.FormDeviceSelector>().Single();
                // Closing while the move to 0 % is under way must stop the motor, disconnect the
                // controller and remove the window from the selector's list.
                wp.Close();
                Assert.True(sim.WaitFor(s => s.GetInt("run_state") == 0, 3000));
                Assert.NotEqual(Steps(sim, 0), sim.GetInt("position"));   // stopped short of the target
                Assert.False(wp.Controller.IsConnected);
                Assert.Empty(Gui.Field<System.Collections.IList>(selector, "List_FormsList"));
            });
        }
    }

    [Fact]
    public void Existing_settings_file_power_box_in_absolute_units()
    {
        using (var sim = new Simulator("5ATT0202", "COM7"))
        {
            SaveSettings("5ATT0202", 2, true);
            Gui.Run(sim.DeviceDir, () =>
            {
                FormWp wp = Open();
                Assert.DoesNotContain(Gui.Seen, m => m.StartsWith("Initial startup|"));
                Assert.Equal("50.50", Field<Button>(wp, "btnP1").Text);                  // preset 0.2525 of 200 mW
                Gui.Enter(Field<TextBox>(wp, "textBox_SetPower"), "100");
                // 100 in a 0..200 mW range is 50 %, which with offset 2 gives Steps(sim, 50, 2).
                Assert.True(Arrived(sim, Steps(sim, 50, 2)), sim.Get("position"));   // 100 of 0..200 mW
                // The power label is expected to read 99.97 rather than the 100 entered, while the
                // percent label reads 50.0.
                Assert.True(Gui.WaitUntil(() => Field<Label>(wp, "label_Big_mW").Text == "99.97"), Field<Label>(wp, "label_Big_mW").Text);
                Assert.Equal("50.0", Field<Label>(wp, "label_Big_Percent").Text);
            });
        }
    }

    [Fact]
    public void Preset_left_click_goes_right_click_edits()
    {
        using (var sim = new Simulator("5ATT0203", "COM7"))
        {
            SaveSettings("5ATT0203", 0, false);
            Gui.Run(sim.DeviceDir, () =>
            {
                FormWp wp = Open();
                Button p1 = Field<Button>(wp, "btnP1");
                // A left-button release on the preset moves to it. The button is driven through
                // its OnMouseUp method rather than a real click.
                Gui.Raise(p1, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.True(Arrived(sim, Steps(sim, 25.25)), sim.Get("position"));

                // Registered before the right click, since the edit dialog is modal and the click
                // does not return until the dialog closes.
                Gui.OnDialog<FormEditPreset>(d =>
                {
                    // Setting the second box to 40 turns btnP1 into 40 and writes 0.4 to the
                    // settings file, so percent entries are saved as fractions.
                    Gui.Field<TextBox[]>(d, "textBoxes")[1].Text = "40";
                    Gui.Field<Button>(d, "btnOk").PerformClick();
                });
                Gui.Raise(p1, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
                Assert.Equal("40", p1.Text);
                Assert.Contains("<double>0.4</double>", File.ReadAllText(Path.Combine(Gui.SettingsDir, "5ATT0203.xml")));
            });
        }
    }

    [Fact]
    public void Trackbar_and_arrow_keys_set_and_go()
    {
        using (var sim = new Simulator("5ATT0204", "COM7"))
        {
            SaveSettings("5ATT0204", 0, false);
            Gui.Run(sim.DeviceDir, () =>
            {
                FormWp wp = Open();
                var bars = Field<D_TRACKBARS.D_ExtendedTrackbars>(wp, "ExtendedTrackbars_ZoomControl");
                TrackBar lower = Gui.Field<TrackBar>(bars, "trackBar_Lower");
                lower.Value = 200;                                  // 0.25 % per tick
                // Scroll followed by mouse up imitates a released drag. At 200 ticks of 0.25 %
                // each, the target is 50 %, and AutoMoveOnTrackBarChange is on in the saved file.
                Gui.Raise(lower, "OnScroll", EventArgs.Empty);
                Gui.Raise(lower, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.True(Arrived(sim, Steps(sim, 50)), sim.Get("position"));
                Assert.Equal("50.00", Field<TextBox>(wp, "textBox_SetRatio").Text);

                // Each Left press takes off 0.25 %, so two presses give 50 − 2 × 0.25 = 49.5.
                Gui.Raise(wp, "OnKeyDown", new KeyEventArgs(Keys.Left));
                Gui.Raise(wp, "OnKeyDown", new KeyEventArgs(Keys.Left));
                Gui.Raise(lower, "OnKeyUp", new KeyEventArgs(Keys.Left));
                Assert.True(Arrived(sim, Steps(sim, 49.5)), sim.Get("position"));
                Assert.Equal("49.50", Field<TextBox>(wp, "textBox_SetRatio").Text);
            });
        }
    }

    [Fact]
    public void Home_runs_and_a_second_click_cancels()
    {
        using (var sim = new Simulator("5ATT0205", "COM7"))
        {
            SaveSettings("5ATT0205", 0, false);
            Gui.Run(sim.DeviceDir, () =>
            {
                FormWp wp = Open();
                Button home = Field<Button>(wp, "btnHomeMotex");
                // The text switches to Cancel at once while homing runs, and back to Home when it
                // finishes.
                home.PerformClick();
                Assert.Equal("Cancel", home.Text);
                Assert.True(Gui.WaitUntil(() => home.Text == "Home"), home.Text);
                Assert.True(sim.GetBool("homed"));
                Assert.Equal(Steps(sim, 0), sim.GetInt("position"));   // HomePosition MinPower: 45 deg

                home.PerformClick();
                // The second click is sent only after the simulator reports a homing move, so it
                // cancels a run instead of starting one.
                Assert.True(Gui.WaitUntil(() => sim.Get("moving") == "home"));
                home.PerformClick();
                Assert.Equal("Home", home.Text);
                // Lets queued messages run for half a second, so any move following the cancel
                // would have begun before the checks.
                Gui.Pump(500);                                       // no offset move follows
                Assert.Equal(0, sim.GetInt("run_state"));
                Assert.False(sim.GetBool("homed"));
                // A cancelled run leaves the controller unhomed, stopped, and not at step 0.
                Assert.True(sim.GetInt("position") > 0);
            });
        }
    }

    [Fact]
    public void Jog_buttons_move_while_pressed()
    {
        using (var sim = new Simulator("5ATT0206", "COM7"))
        {
            SaveSettings("5ATT0206", 0, false);
            Gui.Run(sim.DeviceDir, () =>
            {
                FormWp wp = Open();
                var left = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
                Button back = Field<Button>(wp, "btnBackwards"), fwd = Field<Button>(wp, "btnForward");
                Assert.True(back.Visible && fwd.Visible);
                // Pressing << starts a jog aimed at the 0 % position, and only the release should
                // stop it.
                Gui.Raise(back, "OnMouseDown", left);                    // << towards 0 %: 45 deg
                Assert.True(sim.WaitFor(s => s.Get("moving") == "jog" && s.GetInt("target") == Steps(sim, 0), 3000), sim.Get("target"));
                Gui.Pump(600);
                Gui.Raise(back, "OnMouseUp", left);
                Assert.True(sim.WaitFor(s => s.GetInt("run_state") == 0, 3000));
                int reached = sim.GetInt("position");
                // The release stopped the jog early: the position lies strictly between step 0 and
                // the 0 % position.
                Assert.InRange(reached, 1, Steps(sim, 0) - 1);

                Gui.Raise(fwd, "OnMouseDown", left);                     // >> towards 100 %: 0 deg
                Assert.True(sim.WaitFor(s => s.Get("moving") == "jog" && s.GetInt("target") == 0, 3000), sim.Get("target"));
                // A shorter press in the other direction must move back towards step 0 without
                // reaching it.
                Gui.Pump(200);
                Gui.Raise(fwd, "OnMouseUp", left);
                Assert.True(sim.WaitFor(s => s.GetInt("run_state") == 0, 3000));
                Assert.InRange(sim.GetInt("position"), 1, reached - 1);
            });
        }
    }

    [Fact]
    public void File_menu_shows_the_hidden_device_selector()
    {
        using (var sim = new Simulator("5ATT0207", "COM7"))
        {
            SaveSettings("5ATT0207", 0, false);
            Gui.Run(sim.DeviceDir, () =>
            {
                FormWp wp = Open();
                Form selector = Application.OpenForms.OfType<FormDeviceSelector.FormDeviceSelector>().Single();
                selector.Close();                                    // hides while a control window is open
                Assert.False(selector.Visible);
                Field<ToolStripMenuItem>(wp, "showDeviceSelectorToolStripMenuItem").PerformClick();
                Assert.True(Gui.WaitUntil(() => selector.Visible));
            });
        }
    }
}
