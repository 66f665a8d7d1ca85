using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Xml.Schema;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using UscCommon;
using System.Globalization;

namespace WattPilot
{
    /// <summary>
    /// One window per opened controller. The constructor opens the device and builds the GUI;
    /// afterwards the refresh timer, the user's handlers and the homing and test threads all work
    /// on the same controller object and on settings_Sw.
    /// </summary>
    public class FormWp : Form, IUscForm
    {
        /// <summary>
        /// Signatures of the three callbacks this window raises: closing is raised from FormClosed
        /// with port name and serial number, renaming after a new name has been written to the
        /// controller, and coordinate refresh after each successful status poll with the raw step
        /// position.
        /// </summary>
        public delegate void MoTexIsClosingEventHandler(string serialPort, string serialNumber);

        public delegate void MoTexRenamedEventHandler(string serialNumber, string name);

        public delegate void CoordinateRefreshedEventHandler(int stepPosition);

        /// <summary>
        /// Live software settings for this device. Because Settings_Sw is a struct, assigning it to
        /// sBack, or taking it from a dialog, copies its value fields, while the two List
        /// properties inside still point to the same list objects.
        /// </summary>
        public Settings_Sw settings_Sw = new Settings_Sw();

        #region STRUCTURES ENUMS CONSTANTS

        public enum MEAS_UNITS : byte
        {
            PERCENTAGE,
            ABSOLUTE
        }

        /// <summary>
        /// Software settings saved per device. loadIniSettings treats a null value of any property
        /// as a corrupt file, so the string and list properties must be set before the struct is
        /// saved.
        /// </summary>
        public struct Settings_Sw
        {
            public string AppVersion { get; set; }

            /// <summary>
            /// UnitsPerStep and StepsPerUnit are kept reciprocal: setting either writes both
            /// backing fields, e.g. StepsPerUnit = 200 stores UnitsPerStep = 0.005. Setting 0
            /// stores positive infinity in the other one by double division, and a freshly created
            /// struct holds 0 in both.
            /// </summary>
            public double UnitsPerStep
            {
                get { return unitsPerStep; }
                set { unitsPerStep = value; stepsPerUnit = 1 / value; }
            }
            public double StepsPerUnit
            {
                get { return stepsPerUnit; }
                set { stepsPerUnit = value; unitsPerStep = 1 / value; }
            }

            double stepsPerUnit;

            double unitsPerStep;
            /// <summary>
            /// Calibrated offset in degrees: GetDegreesFromStepPosition adds it and
            /// GetStepPositionFromDegrees subtracts it whenever includeOffset is true, so all
            /// angles called angleSw, and the 0°/45° limits, are measured after this shift.
            /// </summary>
            public double OffsetHighestAttenuation { get; set; }

            /// <summary>
            /// Power at ratio 1 (MaxPower) and at ratio 0 (MinPower). getPowerFromRatio
            /// interpolates linearly between them, and every inverse conversion divides by MaxPower
            /// − MinPower, so the two values must differ.
            /// </summary>
            public double MaxPower { get; set; }

            public double MinPower { get; set; }

            /// <summary>
            /// Unit label printed beside power values and in the tooltip of the preset buttons; the
            /// import of old settings treats the text "%" as meaning absolute units are off.
            /// </summary>
            public string MeasurementUnitsText { get; set; }

            /// <summary>
            /// When false, InitGui shows "---.-" as power, disables the power text box, and
            /// updateDisplay leaves the big power label unchanged; only percent is then used for
            /// entry.
            /// </summary>
            public bool UseAbsoluteMeasUnits { get; set; }

            /// <summary>
            /// Overwritten with CONST_TMP_TICK_COUNT on every load and import, so a value stored in
            /// the file never takes effect.
            /// </summary>
            public int TrackTickCount { get; set; }

            public HOME_POSITION HomePosition { get; set; }

            /// <summary>
            /// Step sizes for the eight calibration buttons; loadIniSettings rejects a file whose
            /// list holds fewer than 8 entries.
            /// </summary>
            public List<int> ListCalibrationButtonNames { get; set; }

            /// <summary>
            /// When false, jogging stays between the step positions of ratio 0 and ratio 1 (or
            /// stops near the angle limits on older firmware) and checkMotorSettings passes true to
            /// the controller's check; when true the jog buttons rotate freely.
            /// </summary>
            public bool RotateContinuousEnabled { get; set; }

            public int QuarterNum { get; set; }

            /// <summary>
            /// AutoMoveOnEnter makes Enter or leaving a text box issue Go at once; a slider release
            /// also needs AutoMoveOnTrackBarChange to be true before it moves the motor.
            /// </summary>
            public bool AutoMoveOnEnter { get; set; }

            public bool AutoMoveOnTrackBarChange { get; set; }

            /// <summary>
            /// Presets are always stored as ratios 0..1; this flag, together with
            /// UseAbsoluteMeasUnits, only decides whether they are shown and applied as power or as
            /// percent.
            /// </summary>
            public bool UseAbsoluteMeasUnitsForPresets { get; set; }

            public bool RacalculatePresetValues { get; set; }

            /// <summary>
            /// Five ratios for btnP0..btnP4 in that order; fewer than five entries makes
            /// loadIniSettings reject the file.
            /// </summary>
            public List<double> ListPresetButtonValues { get; set; }
        }

        //OBSOLETE USING IT! used only for import from previous version
        public struct Settings_Sw_v2_0_0_0
        {
            public string AppVersion { get; set; }

            /// <summary>
            /// Same reciprocal pair as in Settings_Sw, so copying StepsPerUnit during import also
            /// gives the new settings a matching UnitsPerStep.
            /// </summary>
            public double UnitsPerStep
            {
                get { return unitsPerStep; }
                set { unitsPerStep = value; stepsPerUnit = 1 / value; }
            }
            public double StepsPerUnit
            {
                get { return stepsPerUnit; }
                set { stepsPerUnit = value; unitsPerStep = 1 / value; }
            }

            double stepsPerUnit;

            double unitsPerStep;
            public double OffsetHighestAttenuation { get; set; }

            public double MaxPower { get; set; }

            public double MinPower { get; set; }

            public string MeasurementUnitsText { get; set; }

            /// <summary>
            /// Of this struct, loadIniSettingsFromPreviousVersions copies only HomePosition,
            /// MaxPower, MinPower, OffsetHighestAttenuation, RotateContinuousEnabled, StepsPerUnit
            /// and MeasurementUnitsText; the other properties are only read for the null check, so
            /// their values are dropped.
            /// </summary>
            public List<string> ListMeasurementUnits { get; set; }

            public int TrackTickCount { get; set; }

            public HOME_POSITION HomePosition { get; set; }

            public List<int> ListCalibrationButtonNames { get; set; }
            public bool RotateContinuousEnabled { get; set; }

            public int QuarterNum { get; set; }

            /// <summary>
            /// AutoMoveOnPreset and ListPresetButtonNames are not carried over by the import, so
            /// imported settings keep the default presets 0, 25, 50, 75 and 100 %.
            /// </summary>
            public bool AutoMoveOnPreset { get; set; }

            public List<double> ListPresetButtonNames { get; set; }



            public double Dummy1 { get; set; }
            public double Dummy2 { get; set; }
            public double Dummy3 { get; set; }
            public double Dummy4 { get; set; }
            public double Dummy5 { get; set; }
            public string Dummy6 { get; set; }
            public string Dummy7 { get; set; }
        }



        /// <summary>
        /// Holds the number of settings saves in this window's lifetime; saveIniSettings increments
        /// it and prints it in labelDbg.
        /// </summary>
        private struct DebugStruct
        {
            public int count;
        }

        public enum OPERATING_MODE : byte
        {
            WP_CONTROL,
            MOTOR_CONTROL
        }

        /// <summary>
        /// Waveplate angles, after offset, of the two ends of the range: cos²(2·0°) = 1 gives full
        /// ratio and cos²(2·45°) = 0 gives none. Jog limits, homing targets and the
        /// post-calibration range check all use these two values.
        /// </summary>
        public const double CONST_DEGREES_AT_LOWEST_ATTENUATION = 0.0;
        public const double CONST_DEGREES_AT_HIGHEST_ATTENUATION = 45.0;

        /// <summary>
        /// Written into TrackTickCount by defaults, by every successful load and by the old-version
        /// import, which fixes the slider to 50 ticks.
        /// </summary>
        const int CONST_TMP_TICK_COUNT = 50;

        /// <summary>
        /// MinPower homes to 45° and MaxPower to 0°.
        /// </summary>
        public enum HOME_POSITION
        {
            MinPower,
            MaxPower

        }

        /// <summary>
        /// Set to true together with making the jog buttons visible in InitGui when the controller
        /// reports seek support; nothing here sets it back to false.
        /// </summary>
        public bool isJogButtonsVisible;

        /// <summary>
        /// Outcome of loadIniSettings. InitGui saves the settings file again for any outcome other
        /// than LoadedSuccessfully, which is how defaults and imported settings get written under
        /// the current version.
        /// </summary>
        public enum INI_FOUND_FLAGS : byte
        {
            FileNotFoundOrCorrupted,
            LoadedSuccessfully,
            ImportedPrevious
        }
        /// <summary>
        /// Copy of settings_Sw taken just before the calibration dialog opens and restored when
        /// that dialog is cancelled.
        /// </summary>
        public Settings_Sw sBack = new Settings_Sw();

        /// <summary>
        /// Public delegate fields filled by the owner of this window; each is invoked only when it
        /// is non-null.
        /// </summary>
        public MoTexIsClosingEventHandler OnMoTexClosing;

        public CoordinateRefreshedEventHandler OnCoordinateRefreshed;

        public MoTexRenamedEventHandler OnMoTexRenamed;

        OPERATING_MODE OperatingMode;

        #endregion

        #region STATIC VARIABLES

        /// <summary>
        /// Copied from the constructor argument; when true it shows the ShowInfo check box and
        /// motor settings menu, fills labelStatus on each refresh, and lets checkMotorSettings
        /// offer to load optimized settings.
        /// </summary>
        private bool isVersionForDebug;

        /// <summary>
        /// While true updateDisplay returns at once, so the big labels and the upper slider freeze;
        /// it is set during homing, testing and while the calibration or preferences dialog is
        /// open. All these static fields are shared by every FormWp window in the process.
        /// </summary>
        static bool bDoNotUpdateDisplay = false;
        /// <summary>
        /// Re-entrancy guard: set while the code itself writes the slider or text boxes, so the
        /// Leave, KeyDown, Scrolled and mouse/key-up handlers ignore those changes instead of
        /// moving the motor again.
        /// </summary>
        static bool bDoNotRunHandler = false;
        /// <summary>
        /// Target ratio 0..1 that btn_Go_Click moves to. It is written by the slider timer, both
        /// Leave handlers and InitGui, and stays unchanged by the refresh timer, which only stores
        /// the measured ratio in currentRatio.
        /// </summary>
        static double dBackup_RatioRequired;
        /// <summary>
        /// Lower slider value last turned into a target; timer_Trackbars_Tick does nothing when the
        /// slider still shows this value.
        /// </summary>
        static int s32_Backup_trackBar_Zoom;
        static int s32_Backup_trackBar_Out;
        /// <summary>
        /// Last accepted text of the ratio and power boxes. The Leave handlers put it back when
        /// entry fails to parse or is out of range, and compare against it to detect that nothing
        /// was changed.
        /// </summary>
        static string sBackRatioText;
        static string sBackPowerText;
        /// <summary>
        /// True from the start of a jog until a mouse-up, a limit stop in the refresh timer or the
        /// window message in WndProc stops it; while true the refresh timer calls Download_y_Status
        /// instead of Download_O_Status and checks the jog restriction.
        /// </summary>
        static bool b_IsActivatedJog = false;
        static bool b_IsLiveMotionStopping = false;
        #endregion

        /// <summary>
        /// Folder for per-device settings; the file is this path plus serial number plus ".xml",
        /// e.g. serial ABC gives "...\Settings\ABC.xml".
        /// </summary>
        string PATH_SETTINGS_DIRECTORY = D_FUNCTIONS.D_APPINFO.GetAllUsersAppDataPath + "\\Settings\\";

        #region GLOBAL VARIABLES

        /// <summary>
        /// True while the script test thread runs; btnTest_Click clears it to cancel, and thDoTest
        /// checks it before each script line and in its wait loop.
        /// </summary>
        bool __IO_isTesting;
        /// <summary>
        /// Last step reached by thDoTest, printed in the debug status text.
        /// </summary>
        testStates _IO_testState;


        /// <summary>
        /// Stages of homing: GOING_TO_HW_ZP while the controller runs to its zero position,
        /// GOING_OFFSET while it moves to OffsetStepsThread, then NOT_HOMING.
        /// </summary>
        public enum HOMING_STATUS_WP : byte
        {
            NOT_HOMING,
            GOING_TO_HW_ZP,
            GOING_OFFSET

        }
        /// <summary>
        /// Current homing stage. The debug text prints its first 8 characters, and every name of
        /// the enum has at least that many, so Substring(0, 8) always succeeds.
        /// </summary>
        public HOMING_STATUS_WP u8GoHomeStatus;

        public enum JOG_MODE
        {
            NO_RESTRICTIONS,
            STOP_IF_HIGHER,
            STOP_IF_LOWER
        }

        /// <summary>
        /// RestrictionValue is an angle in degrees including offset. The refresh timer ends a jog
        /// 7° before it: STOP_IF_HIGHER stops at RestrictionValue − 7 or above, STOP_IF_LOWER at
        /// RestrictionValue + 7 or below.
        /// </summary>
        public struct JogRestriction
        {
            public JOG_MODE JogMode;
            public double RestrictionValue;

        }
        public JogRestriction jogRestriction;

        /// <summary>
        /// Absolute step target of the second homing stage, computed on the UI thread before the
        /// homing thread starts and read by that thread once the controller reaches zero.
        /// </summary>
        int OffsetStepsThread;

        /// <summary>
        /// Either a USC or a Standa controller; code that needs type-specific members checks
        /// IsStanda or the firmware version and then casts.
        /// </summary>
        public WPController controller;

        /// <summary>
        /// True from a Home click until thDoHome finishes or homing is cancelled. It is written by
        /// the UI thread and the homing thread and also polled by the test thread and
        /// FormWp_FormClosing.
        /// </summary>
        public bool __IO_bIsHoming = false;
         public bool __IO_bIsRunnigAsync = false;

        /// <summary>
        /// Use this on purpose of stopping checking thread.
        /// </summary>
        bool __IO_isAppRunning = true;

        /// <summary>
        /// Angles computed on each successful refresh from the measured step position: angleHw
        /// without the calibration offset, angleSw with it. Jog limits and the calibration check
        /// use angleSw.
        /// </summary>
        public double angleHw;
        public double angleSw;

        /// <summary>
        /// Measured ratio from the last successful refresh; the Leave handlers compare the entered
        /// ratio with it to skip a move to where the motor already is.
        /// </summary>
        double currentRatio;

        bool isOptimizedSettings = false;
        DebugStruct debugVar;
 
        #endregion

        /// <summary>
        /// Last script command run by thDoTest, printed in the debug status text.
        /// </summary>
        string __IO_lastCommand = "";
        D_FUNCTIONS.D_LOGGER_fake logger;
        /// <summary>
        /// Opens the controller, downloads all its settings and only then builds controls and runs
        /// InitGui, because InitGui reads settings_Hw and writes to the controls. Any exception
        /// shows a message, logs it, disconnects and disposes this form.
        /// </summary>
        public FormWp(STEPPER_COMMON.UsbInfo controllerUsbInfo, bool isVerForDebug)
        {
            isVersionForDebug = isVerForDebug;
            logger = new D_FUNCTIONS.D_LOGGER_fake();
            logger.Path = D_FUNCTIONS.D_APPINFO.GetAllUsersAppDataPath + "\\Logs\\";
            // Each device logs to its own file, named from its serial number plus "-f.log", in the
            // Logs folder.
            logger.filename = controllerUsbInfo.serialNumber + "-f.log";
            logger.log("\r\n----------------MoTexFormOpened.----------------\r\n", true);
            
            this.controller = new WPController(controllerUsbInfo);
            try
            {
                // If Open returns false the constructor returns here, so no settings are
                // downloaded, no controls are built and InitGui never runs.
                if (!controller.Open(isVersionForDebug))
                    return;

                controller.DownloadSettings_ALL();

                InitializeComponent();

                D_FUNCTIONS.D_APPINFO.setCultureInfoForThread();

                this.Icon = ResourcesGlobal.ResourcesGlobal.IcoMain;

                // Title is controller name followed by serial number; checkMotorSettings and the
                // rename handler rebuild it the same way.
                this.Text = controller.settings_Hw.ControllerName + " " + controllerUsbInfo.serialNumber;

                InitGui(false);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Error:");
                logger.log("\r\nError on connect:\r\n" + ex.Message + "\r\n", true);
                controller.Disconnect();
                this.Dispose();
            }
            
            
        }


        /// <summary>
        /// Rebuilds the whole display from settings_Sw. With forceUse_Settings_Sw false it first
        /// loads the device's XML file into settings_Sw; with true it keeps the settings already in
        /// memory. In both cases it then shows presets, units and the required value derived from
        /// the current motor position, and re-enables handlers at the end.
        /// </summary>
        private void InitGui(bool forceUse_Settings_Sw)
        {
            // Held true until the end so that writing the slider and text boxes below fires none
            // of the move handlers.
            FormWp.bDoNotRunHandler = true;

            // KeyPreview lets OnKeyDown see arrow keys before the focused control, so they step
            // the lower slider.
            this.KeyPreview = true;
            INI_FOUND_FLAGS iniOk = INI_FOUND_FLAGS.FileNotFoundOrCorrupted;

            if (controller.IsSeekAvailable)
            {
                this.btnBackwards.Visible = true;
                this.btnForward.Visible = true;
                this.isJogButtonsVisible = true;
            }

            // When forced, loading is skipped and iniOk stays FileNotFoundOrCorrupted, so the save
            // below always runs: this is how settings changed by calibration, preferences or
            // presets get written to the file.
            if (!forceUse_Settings_Sw)
            {
                iniOk = loadIniSettings(PATH_SETTINGS_DIRECTORY + controller.SerialNumber + ".xml", out settings_Sw);
            }

            /*TRACKBARS BEGIN*/
            ExtendedTrackbars_ZoomControl.TrackbarLowerMin = ExtendedTrackbars_ZoomControl.TrackbarUpperMin = 0;
            // Sets both sliders to 0..400, replacing the designer range; every ratio ↔ slider
            // conversion divides or multiplies by TrackbarLowerMax, so one slider step is 0.25 %.
            ExtendedTrackbars_ZoomControl.TrackbarLowerMax = ExtendedTrackbars_ZoomControl.TrackbarUpperMax = 400;

            ExtendedTrackbars_ZoomControl.SetTickCount(settings_Sw.TrackTickCount);

            ExtendedTrackbars_ZoomControl.TextLeftLimit =
            ExtendedTrackbars_ZoomControl.TextRightLimit =
            ExtendedTrackbars_ZoomControl.TextStatus = "";


            /*TRACKBARS END*/

            if (iniOk != INI_FOUND_FLAGS.LoadedSuccessfully)
            {
                // Saves defaults, imported settings or, when forced, the in-memory settings under
                // the device's file name; the messages that follow appear only at start-up, not
                // when forced.
                saveIniSettings(settings_Sw, true);
                if (!forceUse_Settings_Sw)
                {
                    if (iniOk == INI_FOUND_FLAGS.ImportedPrevious)
                    {
                        MessageBox.Show("Settings from previous version loaded successfully.", "Previous version settings found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else if (MessageBox.Show("Settings file not found. Please calibrate waveplate offset before using attenuator.\r\nDo you want to calibrate it now?", "Initial startup", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // Starts polling before the calibration dialog opens, because InitGui,
                        // which normally enables the timer, has not reached that point yet.
                        timerCoordinateRefresh.Enabled = true;
                        calibrationToolStripMenuItem_Click(this, new EventArgs()); //Show configuration window
                    }
                }
            }

            string tTip = "Left click will \"GO\" to preset value.\r\nRight click to change preset values.\r\nMeasured in [";

            // Presets are shown as power only when both absolute-unit flags are set; otherwise as
            // percent with two decimals. Each button is filled in its own try block, so a missing
            // list entry shows "0" for that button alone.
            if (settings_Sw.UseAbsoluteMeasUnits == true && settings_Sw.UseAbsoluteMeasUnitsForPresets == true)
            {
                tTip += settings_Sw.MeasurementUnitsText + "].";

                try{
                    btnP0.Text = printDouble(getPowerFromRatio(settings_Sw.ListPresetButtonValues[0]));
                }
                catch
                {
                    btnP0.Text = "0";
                }

                try{
                btnP1.Text = printDouble(getPowerFromRatio(settings_Sw.ListPresetButtonValues[1]));
                }
                catch
                {
                    btnP1.Text = "0";
                }


                try{
                    btnP2.Text = printDouble(getPowerFromRatio(settings_Sw.ListPresetButtonValues[2]));
                }
                catch
                {
                    btnP2.Text = "0";
                }


                try{
                    btnP3.Text = printDouble(getPowerFromRatio(settings_Sw.ListPresetButtonValues[3]));
                }
                catch
                {
                    btnP3.Text = "0";
                }


                try
                {
                btnP4.Text = printDouble(getPowerFromRatio(settings_Sw.ListPresetButtonValues[4]));
                }
                catch
                {
                    btnP4.Text = "0";
                }

            }
            else
            {
                tTip += "%].";

                try{
                    // Stored ratio times 100, e.g. 0.25 gives "25" because the two-argument
                    // printDouble uses plain ToString and drops trailing zeros.
                    btnP0.Text = printDouble(settings_Sw.ListPresetButtonValues[0] * 100, 2);
                }
                catch
                {
                    btnP0.Text = "0";
                }

                try{
                    btnP1.Text = printDouble(settings_Sw.ListPresetButtonValues[1] * 100,2);
                }
                catch
                {
                    btnP1.Text = "0";
                }


                try{
                btnP2.Text = printDouble(settings_Sw.ListPresetButtonValues[2] * 100, 2);
                }
                catch
                {
                    btnP2.Text = "0";
                }

                try{
                    btnP3.Text = printDouble(settings_Sw.ListPresetButtonValues[3] * 100, 2);
                }
                catch
                {
                    btnP3.Text = "0";
                }

                try
                {
                btnP4.Text = printDouble(settings_Sw.ListPresetButtonValues[4] * 100, 2);
                }
                catch
                {
                    btnP4.Text = "0";
                }
            }

            toolTipFormMotex.SetToolTip(btnP0, tTip);
            toolTipFormMotex.SetToolTip(btnP1, tTip);
            toolTipFormMotex.SetToolTip(btnP2, tTip);
            toolTipFormMotex.SetToolTip(btnP3, tTip);
            toolTipFormMotex.SetToolTip(btnP4, tTip);

            labelText_RequiredPower.Text = "(" + settings_Sw.MeasurementUnitsText + "):";

            // Power entry is only possible with absolute units; the same flag decides whether the
            // power box is filled below.
            labelText_RequiredPower.Enabled = textBox_SetPower.Enabled = settings_Sw.UseAbsoluteMeasUnits;

            // The required ratio starts as the ratio of the motor's current step position, so Go
            // right after opening does not move the motor.
            dBackup_RatioRequired = GetRatioFromStepPosition(controller.settings_Hw.Position,true);

            ExtendedTrackbars_ZoomControl.TrackbarLowerValue = getTrackbarValueFromRatio(dBackup_RatioRequired);

            // Recording the slider value just set keeps timer_Trackbars_Tick from treating it as a
            // user change.
            s32_Backup_trackBar_Zoom = ExtendedTrackbars_ZoomControl.TrackbarLowerValue;

            if (settings_Sw.UseAbsoluteMeasUnits == false)
            {
                textBox_SetPower.Text = FormWp.sBackPowerText = label_Big_mW.Text = "---.-";
                textBox_SetPower.Enabled = false;
                
            }
            else
            {
                textBox_SetPower.Enabled = true;
                // Power shown is converted ratio → step → ratio → power, so it is the power at the
                // nearest reachable step rather than the exact required value.
                textBox_SetPower.Text = printDouble(getPowerFromRatio(GetRatioFromStepPosition(GetStepPositionFromRatio(dBackup_RatioRequired, true), true)));
            }

            // Ratio is shown as percent with two fixed decimals, e.g. 0.3425 gives "34.25"; the
            // text is also stored as the last accepted value.
            textBox_SetRatio.Text = printDouble(dBackup_RatioRequired * 100, 2,"0.00");
            FormWp.sBackRatioText = textBox_SetRatio.Text;
            FormWp.sBackPowerText = textBox_SetPower.Text;
            labelMeasUnits.Text = settings_Sw.MeasurementUnitsText;

            ExtendedTrackbars_ZoomControl.EnableControls();
            timerCoordinateRefresh.Enabled = true;
            // Re-reads hardware settings and updates the motor-settings menu checks; with a debug
            // build it may offer to load optimized settings.
            checkMotorSettings();
            FormWp.bDoNotRunHandler = false;
            // Ends with a stop command, so any motion still running when settings change or the
            // window opens is halted.
            this.controller.Stop();
        }

        /// <summary>
        /// Should not exceed 5 digits?
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        int getDecimalPlaces(double value)
        {
            // Decimal places used by printDouble(value): values below 100, negatives included, get
            // 2, 100 up to below 1000 get 1, and 1000 or more get 0. For example 37.456 shows as
            // 37.46, 456.78 as 456.8 and 1500.4 as 1,500 under a culture that groups with commas.
            if (value < 1)
                return 2;
            else if (value < 10)
                return 2;
            else if (value < 100)
                return 2;
            else if (value < 1000)
                return 1;
            return 0;
        }
        /// <summary>
        /// Rounds to the places from getDecimalPlaces and formats with "N", which adds the
        /// culture's group separators; power text boxes and labels are printed this way.
        /// </summary>
        public string printDouble(double value)
        {
            int decimalPlaces = getDecimalPlaces(value);
            return Math.Round(value, decimalPlaces).ToString("N" + decimalPlaces);
        }
     
        /// <summary>
        /// Rounds first, then applies the given format such as "0.00", which always shows exactly
        /// two decimals, e.g. 34.2 becomes "34.20".
        /// </summary>
        public string printDouble(double value, int decimalPlaces,string format)
        {

            return Math.Round(value, decimalPlaces).ToString(format);

        }
        /// <summary>
        /// Rounds and uses plain ToString, so trailing zeros vanish: 25.50 becomes "25.5" and
        /// 100.00 becomes "100".
        /// </summary>
        public string printDouble(double value, int decimalPlaces)
        {
            return  Math.Round(value, decimalPlaces).ToString();
        }

        /// <summary>
        /// Shows a measured ratio: the upper slider follows the actual position, the big percent
        /// label shows it with two decimals for Standa and one otherwise, and the big power label
        /// is updated only with absolute units on.
        /// </summary>
        void updateDisplay(double ratio)
        {
            if (bDoNotUpdateDisplay)
                return;

            ExtendedTrackbars_ZoomControl.TrackbarUpperValue = getTrackbarValueFromRatio(ratio);

            if (controller.IsStanda)
            {
                label_Big_Percent.Text = printDouble((ratio * 100), 2, "0.00");
            }
            else
            {
                label_Big_Percent.Text = printDouble((ratio * 100),1,"0.0");
            }

            if (settings_Sw.UseAbsoluteMeasUnits)
            {
                label_Big_mW.Text = printDouble(getPowerFromRatio(ratio));
            }
        }



        /// <summary>
        /// Shows the ShowInfo check box for debug builds and the motor settings menu for debug
        /// builds or any non-Standa controller; the designer hides both by default.
        /// </summary>
        private void FormMoTex_Load(object sender, EventArgs e)
        {
            if (isVersionForDebug)
            {
                this.checkBox_ShowInfo.Visible = true;

                //Advanced menu:
                motorSettingsToolStripMenuItem.Visible = true;
            }

            if (!controller.IsStanda)
            {
                //Advanced menu:
                motorSettingsToolStripMenuItem.Visible = true;
            }
        }


        #region INIfile

        bool saveAndCheckSettings(UscController.Settings_Hw s, int retrycnt)
        {
            Trace.Assert(true);
            return false;
        }

        void junk()
        {
            int x;
            System.EventHandler eh;
            for (x = 0; x < 2; x++)
            {
                eh = new EventHandler((object o, EventArgs e) =>
                {
                    btnHomeWp_Click(this, new EventArgs());
                });
                this.Invoke(eh);
                Thread.Sleep(45);
                while (controller.settings_Hw.RunState != UscController.RUN_STATES.STOP  ||__IO_bIsHoming == true)
                    Thread.Sleep(45);
            }
        }

        /// <summary>
        /// Moves to the step position of dBackup_RatioRequired, with offset, so whatever set the
        /// required ratio last decides where Go goes; controller errors are shown in a message box.
        /// </summary>
        private void btn_Go_Click(object sender, EventArgs e)
        {
            try
            {
                controller.MoveXAbs(GetStepPositionFromRatio(dBackup_RatioRequired, true));
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            

        }


        private void btn_Stop_Click(object sender, EventArgs e)
        {
            this.controller.Stop();
        }

        #endregion

        /// <summary>
        /// Loads settings from .xml file.
        /// </summary>
        /// <param name="iniSettings">Output parameter. Loaded settings are written to this.</param>
        /// <param name="fileName">The name of the file from where the object to deserialize.</param>
        public INI_FOUND_FLAGS loadIniSettings(string fileName, out Settings_Sw iniSettings)
        {

            // Deserialization result comes back as object. On success the file's AppVersion is
            // compared with the running file version; any mismatch goes to the old-version import,
            // which overwrites iniSettings starting from defaults.
            Object obj = new Object();

            if (D_FUNCTIONS.D_FILESYSTEM.deserializeFile(fileName, typeof(Settings_Sw), out obj))
            {
                iniSettings = (Settings_Sw)obj;
                if (iniSettings.AppVersion != D_FUNCTIONS.D_APPINFO.FileVersionString)
                {
                    if(loadIniSettingsFromPreviousVersions(fileName, out iniSettings))
                        return INI_FOUND_FLAGS.ImportedPrevious;
                    else
                        return INI_FOUND_FLAGS.FileNotFoundOrCorrupted;
                }

                // Reflection over the public properties: value-type properties box to non-null
                // objects, so only the string and list properties can trigger the null rejection.
                // The list length checks run in the same loop and return defaults on the first
                // failing pass.
                PropertyInfo[] properties = iniSettings.GetType().GetProperties();

                foreach (PropertyInfo info in properties)
                {
                    if (info.GetValue(iniSettings, null) == null)
                    {
                        iniSettings = defaultIniSettings();
                        return INI_FOUND_FLAGS.FileNotFoundOrCorrupted;
                    }
                    if (iniSettings.ListCalibrationButtonNames.Count < 8)
                    {
                        iniSettings = defaultIniSettings();
                        return INI_FOUND_FLAGS.FileNotFoundOrCorrupted;
                    }

                    if (iniSettings.ListPresetButtonValues.Count < 5)
                    {
                        iniSettings = defaultIniSettings();
                        return INI_FOUND_FLAGS.FileNotFoundOrCorrupted;
                    }
                    
                }
                // Tick count is forced to 50 even for a successfully loaded file.
                iniSettings.TrackTickCount = CONST_TMP_TICK_COUNT;
                return INI_FOUND_FLAGS.LoadedSuccessfully;
            }
            else
            {
                // A file that cannot be deserialized as the current struct, or does not exist, is
                // still offered to the old-version import; that import checks File.Exists itself.
                if (loadIniSettingsFromPreviousVersions(fileName, out iniSettings))
                    return INI_FOUND_FLAGS.ImportedPrevious;
                else
                    return INI_FOUND_FLAGS.FileNotFoundOrCorrupted;
        }

        }

        /// <summary>
        /// In case .xml file cound not be located (normal app start) default settings are loaded.
        /// </summary>
        private bool loadIniSettingsFromPreviousVersions(string fileName, out Settings_Sw iniSettings)
        {
            // Starts from defaults, so on a false return the caller still receives a complete
            // default struct.
            iniSettings = defaultIniSettings();
            if (File.Exists(fileName))
            {
                TextReader textReader;
                try
                {
                    textReader = new StreamReader(fileName);
                }
                catch
                {
                    return false;
                }


                Object obj = new Object();
                String textline = "";

                try
                {
                    // Skips two lines and reads the third, where the version string is expected. A
                    // file with fewer than three lines leaves textline null, and the Substring
                    // below then throws and returns false.
                    textReader.ReadLine();
                    textReader.ReadLine();
                    textline = textReader.ReadLine();
                }
                catch { }
                try
                {
                    textReader.Close();
                }
                catch
                {
                    return false;
                }
                try
                {
                    textline = textline.Substring(14, 7);
                }
                catch
                {
                    return false;
                }

                switch (textline)
                {

                    //v2.0.0.0
                    case "2.0.0.0":

                        if (D_FUNCTIONS.D_FILESYSTEM.deserializeFile(fileName, typeof(Settings_Sw_v2_0_0_0), out obj, "Settings_Sw"))
                        {
                            Settings_Sw_v2_0_0_0 ini_v2_0_0= (Settings_Sw_v2_0_0_0)obj;

                            PropertyInfo[] properties = ini_v2_0_0.GetType().GetProperties();

                            foreach (PropertyInfo info in properties)
                            {
                                if (info.GetValue(ini_v2_0_0, null) == null)
                                {

                                    return false;

                                }
                            }
                            iniSettings.HomePosition = ini_v2_0_0.HomePosition;
                            iniSettings.MaxPower = ini_v2_0_0.MaxPower;
                            iniSettings.MinPower = ini_v2_0_0.MinPower;
                            iniSettings.OffsetHighestAttenuation = ini_v2_0_0.OffsetHighestAttenuation;
                            iniSettings.RotateContinuousEnabled = ini_v2_0_0.RotateContinuousEnabled;
                            iniSettings.StepsPerUnit = ini_v2_0_0.StepsPerUnit;
                            // Absolute units are switched on only when the old unit text was
                            // something other than "%"; otherwise the default, percent only,
                            // remains.
                            if (ini_v2_0_0.MeasurementUnitsText != "%")
                            {
                                iniSettings.UseAbsoluteMeasUnits = true;
                                iniSettings.MeasurementUnitsText = ini_v2_0_0.MeasurementUnitsText;
                            }
                            iniSettings.TrackTickCount = CONST_TMP_TICK_COUNT;
                            return true;

                            }
                            break;
                            }
            }
            // Reached for an unknown version string, a failed deserialization or a missing file.
            return false;

                    }


        /// <summary>
        /// Return settings with default values.
        /// </summary>
        /// <returns>Default settings for Waveplate control.</returns>
        private Settings_Sw defaultIniSettings()
        {
            // Builds defaults for the controller type: both branches set 0..100 mW, presets 0, 25,
            // 50, 75 and 100 %, percent-only entry, home at MinPower and the current app version;
            // they differ only in StepsPerUnit and the calibration step list.
            // OffsetHighestAttenuation stays 0.
            Settings_Sw defSett = new Settings_Sw();
            if (controller.IsStanda)
            {
                defSett.StepsPerUnit = AttConstants.ATT_CONSTANTS.StepsPerUnit_STANDA_PowerXp;

                // Calibration steps scale with Resolution: at a resolution of 100 they are −10,
                // −200 and −500, giving the list 500, 200, 10, −1, 1, −10, −200, −500. Each
                // product is truncated towards zero by the int cast.
                int l1 = (int)(-0.1 * (int)controller.settings_Hw.Resolution);
                int l2 = (int)(-2.0 * (int)controller.settings_Hw.Resolution);
                int l3 = (int)(-5.0 * (int)controller.settings_Hw.Resolution);

                List<int> buttonNames = new List<int>(new int[8] { -l3, -l2, -l1, -(1), (1), l1, l2, l3 });
                defSett.MaxPower = 100;
                defSett.MinPower = 0;
                defSett.MeasurementUnitsText = "mW";
                defSett.TrackTickCount = CONST_TMP_TICK_COUNT;
                defSett.AutoMoveOnTrackBarChange = defSett.AutoMoveOnEnter = true;
                defSett.UseAbsoluteMeasUnitsForPresets = true;
                defSett.ListCalibrationButtonNames = buttonNames;
                defSett.QuarterNum = 0;
                defSett.RotateContinuousEnabled = false;

                defSett.AppVersion = D_FUNCTIONS.D_APPINFO.FileVersionString;

                defSett.ListPresetButtonValues = new List<double>(new double[5] { 0, 0.25, 0.50, 0.75, 1.00 });

                defSett.UseAbsoluteMeasUnits = false;

                defSett.HomePosition = HOME_POSITION.MinPower;
            }
            else
            { 
                defSett.StepsPerUnit = AttConstants.ATT_CONSTANTS.StepsPerUnit_USC_Default;

                // Non-Standa controllers get fixed steps of 1, 10, 100 and 1000 in each direction,
                // ordered from −1000 to 1000.
                List<int> buttonNames = new List<int>(new int[8] { -1000, -100, -10, -(1), (1), 10, 100, 1000 });
                defSett.MaxPower = 100;
                defSett.MinPower = 0;
                defSett.MeasurementUnitsText = "mW";
                defSett.TrackTickCount = CONST_TMP_TICK_COUNT;
                defSett.AutoMoveOnTrackBarChange = defSett.AutoMoveOnEnter = true;
                defSett.UseAbsoluteMeasUnitsForPresets = true;
                defSett.ListCalibrationButtonNames = buttonNames;
                defSett.QuarterNum = 0;
                defSett.RotateContinuousEnabled = false;

                defSett.AppVersion = D_FUNCTIONS.D_APPINFO.FileVersionString;

                defSett.ListPresetButtonValues = new List<double>(new double[5] { 0, 0.25, 0.50, 0.75, 1.00 });

                defSett.UseAbsoluteMeasUnits = false;

                defSett.HomePosition = HOME_POSITION.MinPower;
            }

            return defSett;
        }

        /// <summary>
        /// Get all current settings from main form.
        /// </summary>
        /// <returns>Current settings.</returns>
        private Settings_Sw collectIniSettings()
        {
            return settings_Sw;
        }

        /// <summary>
        /// Save XML file to app folder.
        /// </summary>
        /// <param name="iniSettings">.xml file is created from this object.</param>
        public void saveIniSettings(Settings_Sw iniSettings, bool grantPermission)
        {
            // Serializes to the device's file in PATH_SETTINGS_DIRECTORY, overwriting the previous
            // settings; grantPermission is passed through unchanged.
            D_FUNCTIONS.D_FILESYSTEM.SerializeFile(PATH_SETTINGS_DIRECTORY + controller.SerialNumber + ".xml", iniSettings, grantPermission);
            debugVar.count++;
            labelDbg.Text = "Saved " + debugVar.count + " times.";
        }

        /// <summary>
        /// Releasing either jog button stops the motor and clears the jog flag; the refresh timer
        /// also calls this method to end a jog at its angle limit.
        /// </summary>
        public void btnBackward_MouseUp(object sender, MouseEventArgs e)
        {
            this.controller.Stop();
            b_IsActivatedJog = false;
        }

        public void btnForward_MouseUp(object sender, MouseEventArgs e)
        {
            this.controller.Stop();
            b_IsActivatedJog = false;
        }

        /// <summary>
        /// Mouse-down on "&gt;&gt;" starts a jog towards full ratio; the matching MouseUp stops it.
        /// Newer USC firmware and Standa controllers jog directly to the step position of ratio 1,
        /// or turn CCW without limit in continuous mode. Older USC firmware jogs CCW and relies on
        /// the refresh timer to stop it near the 0° limit.
        /// </summary>
        public void btnForward_MouseDown(object sender, MouseEventArgs e)
        {
            if (!controller.IsSeekAvailable)
                return;

            if (!controller.IsStanda)
            {
                // Firmware number 13 or above has MoveInJoggingModeTo, so the jog target is a
                // position and the controller stops there itself.
                if (((UscController)controller).settings_Hw.FirmwareVersion >= 13) //Requires firmware version >= v.13
                {
                    if (!settings_Sw.RotateContinuousEnabled)
                    {
                        jogRestriction.JogMode = JOG_MODE.NO_RESTRICTIONS;

                        jogTo(GetStepPositionFromRatio(1.0, true));
                    }
                    else
                    {
                        jogRestriction.JogMode = JOG_MODE.NO_RESTRICTIONS;
                        this.JogBackward();
                    }
                }
                else //asumes that device firmware version is < V.13
                {
                    if (!settings_Sw.RotateContinuousEnabled)
                    {
                        // At or below 0° the waveplate already gives full ratio, so nothing
                        // happens.
                        if (angleSw <= CONST_DEGREES_AT_LOWEST_ATTENUATION)
                            return;
                        // Within 5° of the limit, no open jog is started: one absolute move is
                        // made, half a degree further if that raises energy, otherwise straight to
                        // 0°.
                        if (angleSw < 5.0)
                        {
                            if (GetEnergyFromDegrees(angleSw) < GetEnergyFromDegrees(angleSw + 0.5))
                            {
                                controller.MoveXAbs(GetStepPositionFromDegrees(angleSw + 0.5, true));

                            }
                            else
                            {
                                controller.MoveXAbs(GetStepPositionFromDegrees(CONST_DEGREES_AT_LOWEST_ATTENUATION, true));
                            }
                            return;
                        }

                        // Farther away, the jog runs until the refresh timer sees angleSw at or
                        // below −3 + 7 = 4°. For example, from 20° the motor turns CCW and stops
                        // once the angle reaches 4° or less.
                        jogRestriction.RestrictionValue = CONST_DEGREES_AT_LOWEST_ATTENUATION - 3;

                        jogRestriction.JogMode = JOG_MODE.STOP_IF_LOWER;
                    }
                    else
                    {
                        jogRestriction.JogMode = JOG_MODE.NO_RESTRICTIONS;
                    }

                    this.JogBackward();
                }
            }
            else
            {
                if (!settings_Sw.RotateContinuousEnabled)
                {
                    jogRestriction.JogMode = JOG_MODE.NO_RESTRICTIONS;

                    jogTo(GetStepPositionFromRatio(1, true));
                }
                else
                {
                    jogRestriction.JogMode = JOG_MODE.NO_RESTRICTIONS;
                    this.JogBackward();
                }
            }
        }

        /// <summary>
        /// Mirror of btnForward_MouseDown for "&lt;&lt;": it jogs towards ratio 0, using the
        /// position of ratio 0, CW rotation, and the 45° limit instead of 0°.
        /// </summary>
        public void btnBackwards_MouseDown(object sender, MouseEventArgs e)
        {
            if (!controller.IsSeekAvailable)
                return;

            if (!controller.IsStanda)
            {
                if (((UscController)controller).settings_Hw.FirmwareVersion >= 13) //Requires firmware version >= v.13
                {
                    if (!settings_Sw.RotateContinuousEnabled)
                    {
                        jogRestriction.JogMode = JOG_MODE.NO_RESTRICTIONS;

                        jogTo(GetStepPositionFromRatio(0, true));
                    }
                    else
                    {
                        jogRestriction.JogMode = JOG_MODE.NO_RESTRICTIONS;
                        this.JogForward();
                    }
                }
                else
                {
                    if (!settings_Sw.RotateContinuousEnabled)
                    {

                        // At or beyond 45° the ratio is already 0, so nothing happens; above 40° a
                        // single move is made, half a degree back if that gives more energy,
                        // otherwise straight to 45°.
                        if (angleSw >= CONST_DEGREES_AT_HIGHEST_ATTENUATION)
                            return;
                        if (angleSw > CONST_DEGREES_AT_HIGHEST_ATTENUATION - 5)
                        {
                            if (GetEnergyFromDegrees(angleSw) > GetEnergyFromDegrees(angleSw - 0.5))
                            {
                                controller.MoveXAbs(GetStepPositionFromDegrees(angleSw - 0.5, true));

                            }
                            else
                            {
                                controller.MoveXAbs(GetStepPositionFromDegrees(CONST_DEGREES_AT_HIGHEST_ATTENUATION, true));
                            }
                            return;

                        }

                        // Otherwise the jog stops once angleSw reaches 48 − 7 = 41° or more,
                        // checked by the refresh timer.
                        jogRestriction.RestrictionValue = CONST_DEGREES_AT_HIGHEST_ATTENUATION + 3;

                        jogRestriction.JogMode = JOG_MODE.STOP_IF_HIGHER;
                    }
                    else
                    {
                        jogRestriction.JogMode = JOG_MODE.NO_RESTRICTIONS;
                    }
                    this.JogForward();
                }
            }
            else
            {
                if (!settings_Sw.RotateContinuousEnabled)
                {
                    jogRestriction.JogMode = JOG_MODE.NO_RESTRICTIONS;

                    jogTo(GetStepPositionFromRatio(0, true));
                }
                else
                {
                    jogRestriction.JogMode = JOG_MODE.NO_RESTRICTIONS;
                    this.JogForward();
                }
            }
        }

        /// <summary>
        /// Continuous jogs: the flag is set before the command so the refresh timer switches to
        /// Download_y_Status and applies jogRestriction.
        /// </summary>
        public void JogForward()
        {
            FormWp.b_IsActivatedJog = true;

            this.controller.MoveInJoggingMode(UscController.DIRECTIONS.CW);
        }

        public void JogBackward()
        {
            FormWp.b_IsActivatedJog = true;

            this.controller.MoveInJoggingMode(UscController.DIRECTIONS.CCW);
        }

        /// <summary>
        /// Jog that the controller itself ends at the given absolute step position; used with newer
        /// firmware and Standa controllers.
        /// </summary>
        void jogTo(int stepPositionAbsolute)
        {
            FormWp.b_IsActivatedJog = true;

            this.controller.MoveInJoggingModeTo(stepPositionAbsolute);
        }

        #region GLOBAL EVENTS

        /// <summary>
        /// One-shot debounce for slider moves: Scrolled enables the 30 ms timer and this tick
        /// disables it first. When the lower slider has a new value, it becomes the required ratio
        /// and both text boxes are refreshed, without moving the motor.
        /// </summary>
        private void timer_Trackbars_Tick(object sender, EventArgs e)
        {
            timer_Trackbars.Enabled = false;

            if (ExtendedTrackbars_ZoomControl.TrackbarLowerValue != FormWp.s32_Backup_trackBar_Zoom)
            {
                try
                {
                    FormWp.bDoNotRunHandler = true;
                    int curr = ExtendedTrackbars_ZoomControl.TrackbarLowerValue;
                    // Ratio is slider value over TrackbarLowerMax, e.g. 137 of 400 gives 0.3425,
                    // shown as "34.25".
                    dBackup_RatioRequired = curr / (double)(ExtendedTrackbars_ZoomControl.TrackbarLowerMax);

                    textBox_SetRatio.Text = printDouble(dBackup_RatioRequired * 100, 2, "0.00");

                    if (settings_Sw.UseAbsoluteMeasUnits)
                    {
                        textBox_SetPower.Text = printDouble(getPowerFromRatio(GetRatioFromStepPosition(GetStepPositionFromRatio(dBackup_RatioRequired, true), true)));

                    }
                    sBackRatioText = textBox_SetRatio.Text;
                    sBackPowerText = textBox_SetPower.Text;

                    bDoNotRunHandler = false;
                    // The value is recorded only after a successful update, so a failed one is
                    // retried on the next tick.
                    FormWp.s32_Backup_trackBar_Zoom = curr;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Accepts percent typed into the ratio box. Unparsable text is replaced by the last
        /// accepted text; an accepted value sets the required ratio, the slider and the power box,
        /// and moves the motor when AutoMoveOnEnter is set.
        /// </summary>
        private void textBox_SetRatio_Leave(object sender, EventArgs e)
        {
            if (FormWp.bDoNotRunHandler)
                return;


            double enteredRatio;
            if (double.TryParse(textBox_SetRatio.Text, out enteredRatio))
            {
                // Entry is percent, stored as ratio: "34.25" becomes 0.3425.
                enteredRatio /= 100;

                // Skips work only when the text is unchanged and the motor already sits at the
                // same ratio to two decimals, so re-entering an unchanged value after the motor
                // drifted still moves it.
                if (FormWp.sBackRatioText == textBox_SetRatio.Text)
                    if (Math.Round(currentRatio, 2) == Math.Round(enteredRatio, 2))
                    {
                        return;
                    }

                // Range check on the ratio, so 0 and 100 % are accepted and e.g. 100.5 % is
                // rejected and reverted.
                if (enteredRatio < 0 || enteredRatio > 1)
                {
                    MessageBox.Show("Value should be in range 0 .. 100 (%)!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    textBox_SetRatio.Text = FormWp.sBackRatioText;
                }
                else
                {
                    dBackup_RatioRequired = enteredRatio;

                    // Guard held while the slider and power box are written so their handlers do
                    // not react.
                    FormWp.bDoNotRunHandler = true;
                    ExtendedTrackbars_ZoomControl.TrackbarLowerValue = getTrackbarValueFromRatio(enteredRatio);
                    
                    if (settings_Sw.UseAbsoluteMeasUnits)
                    {
                        textBox_SetPower.Text = printDouble(getPowerFromRatio(GetRatioFromStepPosition(GetStepPositionFromRatio(dBackup_RatioRequired, true), true)));
                        FormWp.sBackPowerText = textBox_SetPower.Text;
                    }
                    FormWp.sBackRatioText = textBox_SetRatio.Text;

                    FormWp.bDoNotRunHandler = false;

                    if (settings_Sw.AutoMoveOnEnter == true)
                        btn_Go_Click(this, new EventArgs());
                }
            }
            else
            {
                textBox_SetRatio.Text = FormWp.sBackRatioText;
            }
        }


        /// <summary>
        /// Linear map from ratio to power, e.g. MinPower 0, MaxPower 100 and ratio 0.25 give 25.
        /// </summary>
        public double getPowerFromRatio(double ratio)
        {
            return settings_Sw.MinPower + ratio * (settings_Sw.MaxPower - settings_Sw.MinPower);
        }

        /// <summary>
        /// Inverse of getPowerFromRatio: with 0..100, power 37.5 gives 0.375; powers outside the
        /// range give ratios outside 0..1, which the callers reject.
        /// </summary>
        public double getRatioFromPower(double power)
        {
            return (power - settings_Sw.MinPower) / (settings_Sw.MaxPower - settings_Sw.MinPower);
        }

        /// <summary>
        /// On Enter, focus is moved off the box with the guard set, so the Leave event raised by
        /// losing focus returns early; the Leave handler is then called once explicitly with the
        /// guard cleared.
        /// </summary>
        private void textBox_SetRatio_KeyDown(object sender, KeyEventArgs e)
        {
            if (FormWp.bDoNotRunHandler)
                return;

            if (e.KeyCode.Equals(Keys.Return))
            {

                FormWp.bDoNotRunHandler = true;

                this.RemoveFocus();

                FormWp.bDoNotRunHandler = false;

                this.textBox_SetRatio_Leave(this, new EventArgs());
            }
        }

        /// <summary>
        /// Watches window messages: when message 6 arrives with a zero WParam while a jog is
        /// active, the motor is stopped and the jog flag cleared; all messages then reach the base
        /// handler.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            try
            {
                switch (m.Msg)
                {
                    case 6:
                        if (m.WParam.ToInt32() == 0 && FormWp.b_IsActivatedJog == true)
                        {
                            this.controller.Stop();
                            FormWp.b_IsActivatedJog = false;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {

            }

            base.WndProc(ref m);
        }

        #endregion

        /// <summary>
        /// Ratio to slider value, rounded: 0.25 gives 100 and 0.3425 gives 137 on the 0..400 range.
        /// </summary>
        int getTrackbarValueFromRatio(double ratio)
        {
            return (int)Math.Round(ratio * ExtendedTrackbars_ZoomControl.TrackbarLowerMax,0);
        }

        #region GLOBAL EVENTS
        /// <summary>
        /// Starts the debounce timer instead of reacting at once, so rapid slider movement produces
        /// one update per 30 ms tick.
        /// </summary>
        private void ExtendedTrackbars_ZoomControl_Scrolled(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            this.timer_Trackbars.Enabled = true;


        }

        /// <summary>
        /// Disconnects first, then tells the owner with the port name and serial number.
        /// </summary>
        private void FormMoTex_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.controller.Disconnect();

            if (OnMoTexClosing != null)
                OnMoTexClosing(this.controller.PortName, this.controller.SerialNumber);
        }

        void OnControllerLost(string a, string b)
        {
            EventHandler eh = new EventHandler(new Action<Object, EventArgs>(delegate
            {
                this.timerCoordinateRefresh.Stop();
                this.timer_Trackbars.Stop();

            }));
            this.Invoke(eh);
        }
        /// <summary>
        /// Status poll every 30 ms. The timer is disabled on entry and re-enabled on every exit, so
        /// ticks never overlap even when the controller answers slowly.
        /// </summary>
        private void timerCoordinateRefresh_Tick(object sender, EventArgs e)
        {
            this.timerCoordinateRefresh.Enabled = false;
            try
            {

                // While disconnected, the timer keeps ticking without polling.
                if (!controller.IsConnected)
                {
                    this.timerCoordinateRefresh.Enabled = true;
                    return;
                }
                bool resultDownloadedSuccess_noEx;
                int tryCnt = 0;
                // Up to three download attempts per tick; a false result or an exception both
                // count as one attempt, and after three the tick ends quietly.
                while (tryCnt < 3)
                {
                    try
                    {
                        if (b_IsActivatedJog)
                        {
                            resultDownloadedSuccess_noEx = controller.Download_y_Status();
                        }
                        else
                        {
                            resultDownloadedSuccess_noEx = controller.Download_O_Status();
                        }

                        if (resultDownloadedSuccess_noEx)
                        {
                            int position = controller.settings_Hw.Position;
                            UscController.RUN_STATES run_state = controller.settings_Hw.RunState;

                            // The step position yields the ratio shown and stored in currentRatio,
                            // plus both angles: without offset for angleHw and with it for
                            // angleSw.
                            double printRatio = GetRatioFromStepPosition(position, true);
                            currentRatio = printRatio;
                            angleHw = GetDegreesFromStepPosition(position, false);
                            angleSw = GetDegreesFromStepPosition(position, true);

                            // Limit check for jogs started without controller-side targets, i.e.
                            // on older firmware; it calls the mouse-up handler to stop the motor
                            // and clear the jog flag.
                            if (b_IsActivatedJog)
                            {
                                if (jogRestriction.JogMode != JOG_MODE.NO_RESTRICTIONS)
                                {
                                    if (jogRestriction.JogMode == JOG_MODE.STOP_IF_HIGHER)
                                    {
                                        if (angleSw >= jogRestriction.RestrictionValue - 7)
                                        {
                                            this.btnBackward_MouseUp(this, new MouseEventArgs(MouseButtons.Left,1,1,1,1));
                                        }

                                    }
                                    else if (jogRestriction.JogMode == JOG_MODE.STOP_IF_LOWER)
                                    {
                                        if (angleSw <= jogRestriction.RestrictionValue + 7)
                                        {
                                            this.btnBackward_MouseUp(this, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1));
                                        }
                                    }
                                }
                            }

                            if (isVersionForDebug)
                            {

                                // Debug text: run state as a number, position, both angles to
                                // three decimals, homing stage, homing and testing flags, test
                                // state and last script command.
                                labelStatus.Text = "Run: " + (byte)run_state + "\r\nPos: " + position
                                + "\r\nAngle Hw: " + Math.Round(angleHw, 3)
                                + "\r\nAngle Sw: " + Math.Round(angleSw, 3)
                                + "\r\nHM st: " + u8GoHomeStatus.ToString().Substring(0, 8)
                            + "\r\nIsHmg: " + __IO_bIsHoming
                            + "\r\nIsTesting: " + __IO_isTesting
                            + "\r\ntstSt: " + _IO_testState
                            +"\r\nlCmd: " + __IO_lastCommand
                                ;
                            }

                            updateDisplay(printRatio);

                            // Owner is told the raw step position after each successful poll.
                            if (OnCoordinateRefreshed != null)
                                OnCoordinateRefreshed(position);

                            this.timerCoordinateRefresh.Enabled = true;

                            return;
                        }
                        tryCnt++;
                    }

                    catch (Exception ex)
                    {
                        tryCnt++;//Not worry. It does not happen often.
                    }
                }
                if (tryCnt > 2)
                {
                    this.timerCoordinateRefresh.Enabled = true;
                    return;
                }
            }
            catch
            {
                //Do nothing, steppers disconnected.
            }
            
            this.timerCoordinateRefresh.Enabled = true;
        }

        /// <summary>
        /// labelFocus has no text, so focusing it takes focus away from the text boxes without a
        /// visible change.
        /// </summary>
        private void RemoveFocus()
        {
            labelFocus.Focus();
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                    break;
                case Keys.Right:
                    break;
                default:
                    break;
            }
            base.OnPreviewKeyDown(e);
        }
        /// <summary>
        /// Arrow keys step the lower slider by one (0.25 %) within its limits when neither text box
        /// has focus, and then go through the same debounce as a mouse scroll; Up and Down are not
        /// used.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (this.textBox_SetRatio.Focused || this.textBox_SetPower.Focused)
            {
                base.OnKeyDown(e);
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Right:
                    if (ExtendedTrackbars_ZoomControl.TrackbarLowerValue < ExtendedTrackbars_ZoomControl.TrackbarLowerMax)
                    {
                        ExtendedTrackbars_ZoomControl.TrackbarLowerValue += 1;
                        this.ExtendedTrackbars_ZoomControl_Scrolled(this, new EventArgs());
                    }

                    e.Handled = true;
                    break;
                case Keys.Left:
                    if (ExtendedTrackbars_ZoomControl.TrackbarLowerValue > ExtendedTrackbars_ZoomControl.TrackbarLowerMin)
                    {
                        ExtendedTrackbars_ZoomControl.TrackbarLowerValue -= 1;
                        this.ExtendedTrackbars_ZoomControl_Scrolled(this, new EventArgs());
                    }
                    e.Handled = true;

                    break;
                case Keys.Up:
                    
                    break;
                case Keys.Down:
                    break;
                default:
                    break;
            }
        }


        private void ExtendedTrackbars_ZoomControl_MouseUpLower(object sender, MouseEventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            if (e.Button == MouseButtons.Left)
            {
                this.timer_Trackbars_Tick(this, new EventArgs());
                this.btn_Go_Click(this, new EventArgs());
            }
        }
        #endregion
        /// <summary>
        /// True only for energy within MinPower..MaxPower, both ends included.
        /// </summary>
        public bool ValidateEnergy(double energy)
        {
            if (energy > settings_Sw.MaxPower)
                return false;
            else if (energy < settings_Sw.MinPower)
                return false;
            return true;
        }

        /// <summary>
        /// Step → angle → energy; with includeOffset the calibration offset is added before the
        /// energy formula.
        /// </summary>
        public double GetEnergyFromStepPosition(int StepPosition, bool includeOffset)
        {
            return GetEnergyFromDegrees(GetDegreesFromStepPosition(StepPosition, includeOffset));
        }

        /// <summary>
        /// Energy → angle → step; the angle from GetDegreesFromEnergy is treated as an
        /// offset-corrected angle when includeOffset is true.
        /// </summary>
        public int GetStepPositionFromEnergy(double Energy, bool includeOffset)
        {
            return GetStepPositionFromDegrees(GetDegreesFromEnergy(Energy), includeOffset);
        }

        /// <summary>
        /// Ratio → angle → step, e.g. ratio 0.25 → 30° → (30 − offset) · StepsPerUnit · Resolution,
        /// rounded.
        /// </summary>
        public int GetStepPositionFromRatio(double ratio, bool includeOffset)
        {
            return GetStepPositionFromDegrees(GetAngleFromRatio(ratio), includeOffset);
        }
        /// <summary>
        /// Converts a controller speed value to degrees per second: each step takes (65534 − speed)
        /// / 8,000,000 s and covers UnitsPerStep / Resolution degrees. With speed 57534,
        /// UnitsPerStep 0.01 and Resolution 8 that is 0.00125° per 0.001 s = 1.25 °/s; speed 65534
        /// gives a step time of 0, and the double division gives infinity.
        /// </summary>
        public double getDegPersecondFromSpeed(int speed)
        {
            double degPerStep = this.settings_Sw.UnitsPerStep / (int)(controller.settings_Hw.Resolution);

            double secPerStep = (65534 - speed) * 1 / 8000000.0;

            return degPerStep / secPerStep;
        }

        /// <summary>
        /// Same inverse as GetAngleFromRatio applied to the power ratio; energy outside
        /// MinPower..MaxPower gives a negative square root or an arccos above 1, so the result is
        /// NaN.
        /// </summary>
        public double GetDegreesFromEnergy(double Energy)
        {
            //Calculates angle on waveplate. Angle is not synchronized with calibration settings.
            return Math.Acos(Math.Sqrt((Energy - settings_Sw.MinPower) / (settings_Sw.MaxPower - settings_Sw.MinPower))) * 180 / (2 * Math.PI);
        }

        /// <summary>
        /// Energy at an angle: MinPower + (MaxPower − MinPower)·cos²(2θ), e.g. 0..100 at 30° gives
        /// 100·0.25 = 25.
        /// </summary>
        double GetEnergyFromDegrees(double degrees)
        {
            //Calculates attenuator energy.
            double cosValue = Math.Cos(degrees * 2 * Math.PI / 180);

            return settings_Sw.MinPower + (settings_Sw.MaxPower - settings_Sw.MinPower) * cosValue * cosValue;
        }


        /// <summary>
        /// Ratio is cos²(2·angle): 0° → 1, 22.5° → 0.5, 30° → 0.25, 45° → 0. Beyond 45° the ratio
        /// rises again, which is why non-continuous jogging and homing stay within 0..45°.
        /// </summary>
        public double GetRatioFromAngle(double angle)
        {
            
            double cosValue = Math.Cos(angle * 2 * Math.PI / 180);

            return (cosValue * cosValue);
        }

        /// <summary>
        /// Arccos of the square root, converted to degrees and halved by the 180/(2π) factor: 0.5 →
        /// acos(0.7071) = 45° → 22.5°; 1 → 0° and 0 → 45°. Results are always within 0..45°, so
        /// positions beyond 45° are never chosen.
        /// </summary>
        public double GetAngleFromRatio(double ratio)
        {

            return Math.Acos((Math.Sqrt(ratio))) * 180 / (2 * Math.PI);
        }

        /// <summary>
        /// Step → angle (with or without offset) → cos²(2·angle).
        /// </summary>
        public double GetRatioFromStepPosition(int StepPosition, bool includeOffset)
        {
            return GetRatioFromAngle(GetDegreesFromStepPosition(StepPosition, includeOffset));
        }
        /// <summary>
        /// Degrees to absolute steps, rounded to the nearest step. With offset 2°, StepsPerUnit 100
        /// and Resolution 8, 30° gives (30 − 2)·100·8 = 22400.
        /// </summary>
        public int GetStepPositionFromDegrees(double degrees, bool includeOffset)
        {
            if(includeOffset)
                degrees -= this.settings_Sw.OffsetHighestAttenuation;

            return (int)Math.Round(degrees * settings_Sw.StepsPerUnit * (int)(controller.settings_Hw.Resolution), 0);
        }

        /// <summary>
        /// Inverse of GetStepPositionFromDegrees without rounding: 22400 · 0.01 / 8 = 28°, plus the
        /// 2° offset gives 30°.
        /// </summary>
        public double GetDegreesFromStepPosition(int StepPosition, bool includeOffset)
        {

            double degree = StepPosition * settings_Sw.UnitsPerStep / (int)(controller.settings_Hw.Resolution);
            if(includeOffset)
                return degree + this.settings_Sw.OffsetHighestAttenuation;
            return degree;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            System.IO.StreamWriter wr;
            wr = new System.IO.StreamWriter("table.txt");

            for(int q = 0; q  < 10001; q++)
            {
                double pw = GetRatioFromStepPosition(q, false);

                wr.WriteLine(q.ToString("00000") + "->" + pw.ToString("0.0000000") + "->" + GetStepPositionFromRatio(pw, false).ToString("000000"));
                
            }

            wr.Close();
        }

        /// <summary>
        /// Widening the window reveals labelStatus and the script test controls placed to the right
        /// of the normal 287-pixel width; labelStatus is also moved onto the form itself.
        /// </summary>
        private void checkBox_ShowInfo_CheckedChanged(object sender, EventArgs e)
        {
            if(this.checkBox_ShowInfo.Checked)
            {
                this.Size = new Size(497, 338);
                this.labelStatus.Visible = true;
                labelStatus.Parent = this;
            }
            else
            {
                this.Size = new Size(287, 338);
                this.labelStatus.Visible = false;
            }
        }

        /// <summary>
        /// Toggles homing. Starting picks the final step target from HomePosition, locks the panel
        /// and menu except the Home button (now labelled "Cancel"), sends the controller to zero
        /// and starts thDoHome. Clicking again clears the flag, which ends the thread's loop, stops
        /// the motor and unlocks the GUI.
        /// </summary>
        private void btnHomeWp_Click(object sender, EventArgs e)
        {
            if (__IO_bIsHoming)
            {
                __IO_bIsHoming = false;
                this.controller.Stop();
                bDoNotUpdateDisplay = false;
                Thread.Sleep(25);
                initPanelAfterHome(true);
            }
            else
            {

                // Homing to MinPower ends at the 45° step position (ratio 0), homing to MaxPower
                // at 0° (ratio 1), both including offset.
                if (settings_Sw.HomePosition == HOME_POSITION.MinPower)
                {
                    OffsetStepsThread = GetStepPositionFromDegrees(CONST_DEGREES_AT_HIGHEST_ATTENUATION, true);
                }
                else
                {

                    OffsetStepsThread = GetStepPositionFromDegrees(CONST_DEGREES_AT_LOWEST_ATTENUATION, true);
                }
                __IO_bIsHoming = true;
                // Disabling the panel also disables the Home button, which is re-enabled below so
                // the click can cancel.
                initPanelAfterHome(false);

                bDoNotUpdateDisplay = true;

                    this.timerHoming.Enabled = true;
                    this.labelHoming.BringToFront();
                    u8GoHomeStatus = HOMING_STATUS_WP.GOING_TO_HW_ZP;
                    btnHomeMotex.Text = "Cancel";
                    this.controller.GotoZeroPosition();
                Thread t = new Thread(thDoHome);
                btnHomeMotex.Enabled = true;
                t.Name = "Homing Thread";
                t.Start();
            }
        }

        /// <summary>
        /// Homing worker. Every 39 ms it checks for window closing and otherwise waits for RunState
        /// STOP, then advances the stage. It sends no status download of its own, so it acts on
        /// RunState as last stored in settings_Hw. Control commands and GUI changes run on the UI
        /// thread through Invoke.
        /// </summary>
        void thDoHome()
        {
            try
            {
                while (__IO_bIsHoming)
                {
                    // FormWp_FormClosing clears __IO_isAppRunning and waits for __IO_bIsHoming to
                    // become false, so this exit path must clear the flag without calling Invoke.
                    if (__IO_isAppRunning == false)
                    {
                        try { this.controller.Stop(); }
                        catch { }
                        __IO_bIsHoming = false;
                        return;
                    }
                    System.Threading.Thread.Sleep(39);
                    if (this.controller.settings_Hw.RunState == UscController.RUN_STATES.STOP)
                    {
                        switch (u8GoHomeStatus)
                        {
                            case HOMING_STATUS_WP.GOING_TO_HW_ZP:

                                // First stop reached: Standa controllers are stopped and their
                                // current position set as home before the move; both types then
                                // move to OffsetStepsThread.
                                EventHandler eh = new EventHandler(new Action<Object, EventArgs>(delegate
                                {
                                    if (this.controller.IsStanda)
                                    {
                                        controller.Stop();
                                        Thread.Sleep(20);
                                        controller.SetHome();
                                        Thread.Sleep(10);
                                    }
                                    this.controller.MoveXAbs(OffsetStepsThread);
                                    u8GoHomeStatus = HOMING_STATUS_WP.GOING_OFFSET;
                                }));
                                this.Invoke(eh);

                                break;
                            // Second stop reached: homing is complete, the GUI is unlocked and
                            // display updates resume; clearing the flag ends the loop.
                            case HOMING_STATUS_WP.GOING_OFFSET:
                                EventHandler eh2 = new EventHandler(new Action<Object, EventArgs>(delegate
                                {
                                    u8GoHomeStatus = HOMING_STATUS_WP.NOT_HOMING;
                                    this.initPanelAfterHome(true);
                                    bDoNotUpdateDisplay = false;
                                }));
                                this.Invoke(eh2);
                                __IO_bIsHoming = false;
                                break;
                        }
                    }
                }
            }
            catch
            {
                // Any exception ends homing, reports it and restores the GUI on the UI thread.
                __IO_bIsHoming = false;
                EventHandler eh3 = new EventHandler(new Action<Object, EventArgs>(delegate
                {
                    MessageBox.Show("Error occurred while homing!");
                    bDoNotUpdateDisplay = false;
                    this.initPanelAfterHome(true);
                }));
                this.Invoke(eh3);
            }
        }

        /// <summary>
        /// Enables or disables every control in panel_Buttons and the menu; on enabling it also
        /// restores the Home caption and, when absolute units are off, keeps the power entry
        /// disabled.
        /// </summary>
        void initPanelAfterHome(bool enabled)
        {
            if (enabled)
            {
                D_FUNCTIONS.D_CONTROLS.EnableControls(true, this.panel_Buttons.Controls);
                this.menuStrip1.Enabled = true;
                this.btnHomeMotex.Text = "Home";
                if (settings_Sw.UseAbsoluteMeasUnits == false)
                {
                    labelText_RequiredPower.Enabled = textBox_SetPower.Enabled = false;

                }
            }
            else
            {
                D_FUNCTIONS.D_CONTROLS.EnableControls(false, this.panel_Buttons.Controls);
                this.menuStrip1.Enabled = false;
            }
        }


        /// <summary>
        /// Lets other code pause or resume status polling; the refresh handler itself also toggles
        /// Enabled on every tick.
        /// </summary>
        public void TimerEnabled(bool isEnabled)
        {
            if (isEnabled)
                timerCoordinateRefresh.Start();
            else
                timerCoordinateRefresh.Stop();
        }

        /// <summary>
        /// Handles mouse-up on the preset buttons. A left click on a preset with a stored value
        /// applies it through the matching Leave handler, which may move the motor. Any other
        /// button, or a preset that cannot be read, opens the preset editor.
        /// </summary>
        private void presetPressed(object sender, MouseEventArgs e)
        {
            bool isPresetApplied = false;

            if (e.Button == MouseButtons.Left)
            {
                // −1 marks "no preset found", so a stored preset of exactly −1 is treated as
                // missing.
                double presetValue = -1;
                try
                {
                    switch (((Button)sender).Name)
                    {
                        case "btnP0":
                            presetValue = settings_Sw.ListPresetButtonValues[0];
                            break;
                        case "btnP1":
                            presetValue = settings_Sw.ListPresetButtonValues[1];
                            break;
                        case "btnP2":
                            presetValue = settings_Sw.ListPresetButtonValues[2];
                            break;
                        case "btnP3":
                            presetValue = settings_Sw.ListPresetButtonValues[3];
                            break;
                        case "btnP4":
                            presetValue = settings_Sw.ListPresetButtonValues[4];
                            break;
                    }

                    if (presetValue != -1)
                    {
                        // Applied as power when both absolute-unit flags are set, otherwise as
                        // percent; in both cases the Leave handler checks range, updates the
                        // slider and issues Go when AutoMoveOnEnter is set.
                        if (settings_Sw.UseAbsoluteMeasUnits && settings_Sw.UseAbsoluteMeasUnitsForPresets)
                        {
                            textBox_SetPower.Text = printDouble(getPowerFromRatio(presetValue));
                            isPresetApplied = true;
                            textBox_SetPower_Leave(this, new EventArgs());
                        }
                        else
                        {
                            textBox_SetRatio.Text = printDouble(presetValue * 100, 2);
                            isPresetApplied = true;
                            textBox_SetRatio_Leave(this, new EventArgs());
                        }
                    }
                }
                catch { }

                // Reached after a left click that failed, e.g. a list with fewer entries or a
                // button name not in the switch; the editor then opens.
                if (!isPresetApplied)
                    MessageBox.Show("Please edit preset button values!", "Error");
            }

            if (!isPresetApplied)
            {
                FormEditPreset formEditPreset = new FormEditPreset(this);
                if (formEditPreset.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    // The edited values are copied into a new list, then InitGui(true) redraws the
                    // buttons and saves the settings file.
                    settings_Sw.ListPresetButtonValues = new List<double>(formEditPreset.listPresetsUpdated);
                    settings_Sw.UseAbsoluteMeasUnitsForPresets = formEditPreset.settingsSwTmp.UseAbsoluteMeasUnitsForPresets;
                    formEditPreset.Dispose();
                    InitGui(true);
                }
            }
        }

        public WPController Controller
        {
            get { return controller; }
        }

        /// <summary>
        /// Freezes the display and stops the motor for the calibration dialog. OK takes the
        /// dialog's settings and saves them through InitGui(true); cancel restores sBack and asks
        /// to home when the dialog requests it or, in non-continuous mode, the angle lies outside
        /// 0..45°.
        /// </summary>
        private void calibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bDoNotUpdateDisplay = true;
            controller.Stop();
            FormCalibration formCalib = new FormCalibration(this, controller.SerialNumber + " calibration", isVersionForDebug);
            sBack = settings_Sw;

            if (formCalib.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                settings_Sw = formCalib.settings_sw_tmp;
                bDoNotUpdateDisplay = false;
                InitGui(true);
            }
            else
            {
                settings_Sw = sBack;
                bDoNotUpdateDisplay = false;
                if ((formCalib.bIsHomingNeeded || ((settings_Sw.RotateContinuousEnabled == false) && ((angleSw > CONST_DEGREES_AT_HIGHEST_ATTENUATION) || (angleSw < CONST_DEGREES_AT_LOWEST_ATTENUATION)))))
                {
                    if (MessageBox.Show("Waveplate rotator must be homed for proper operation.\r\nDo you want to home it now?", "Homing needed", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
                        this.btnHomeWp_Click(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Writes the new name into the controller, informs the owner and rebuilds the window title
        /// from the controller's name.
        /// </summary>
        private void wattPilotNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UscCommon.FormRename f = new UscCommon.FormRename(controller.settings_Hw.ControllerName, "\r\nEnter new Watt Pilot name", "Rename Device?");


            if (f.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {

                controller.SetName(f.textBox_Name.Text);

                if (this.OnMoTexRenamed != null)
                    OnMoTexRenamed(controller.SerialNumber, controller.settings_Hw.ControllerName);
                this.Text = controller.settings_Hw.ControllerName + " " + controller.SerialNumber;
            }
            f.Dispose();
        }



        /// <summary>
        /// Same pattern as calibration: OK adopts the dialog's settings and saves them via
        /// InitGui(true), then offers homing when the dialog requests it; the display freeze is
        /// lifted in every case.
        /// </summary>
        private void preferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormSettingsMisc f = new FormSettingsMisc(this, controller.SerialNumber + " preferences");
            bDoNotUpdateDisplay = true;
            if (f.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                settings_Sw = f.settings_sw_tmp;
                InitGui(true);
                if (f.bIsHomingNeeded)
                {
                    if (MessageBox.Show("Waveplate rotator must be homed for proper operation.\r\nDo you want to home it now?", "Homing needed", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
                        this.btnHomeWp_Click(this, new EventArgs());
                }

            }
            f.Dispose();
            bDoNotUpdateDisplay = false;
        }

        /// <summary>
        /// Enter in the power box behaves as in the ratio box: focus leaves with the guard set,
        /// then the Leave handler runs once.
        /// </summary>
        private void textBox_SetPower_KeyDown(object sender, KeyEventArgs e)
        {
            if (FormWp.bDoNotRunHandler)
                return;

            if (e.KeyCode.Equals(Keys.Return))
            {

                FormWp.bDoNotRunHandler = true;

                this.RemoveFocus();

                FormWp.bDoNotRunHandler = false;

                this.textBox_SetPower_Leave(this, new EventArgs());
            }
        }

        /// <summary>
        /// Accepts a power value: converts it to a ratio, checks 0..1, picks a step position whose
        /// shown power does not exceed the entry, then updates the slider and both boxes and moves
        /// when AutoMoveOnEnter is set.
        /// </summary>
        private void textBox_SetPower_Leave(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            double enteredPower;
            if (double.TryParse(textBox_SetPower.Text, out enteredPower))
            {

                double enteredRatio = getRatioFromPower(enteredPower);

                // Unchanged text and a motor already at the same ratio to two decimals means
                // nothing to do.
                if (sBackPowerText == textBox_SetPower.Text)
                    if (Math.Round(currentRatio, 2) == Math.Round(enteredRatio, 2))
                    {
                        return;
                    }



                // Error text shows the valid range from the settings, e.g. "Value should be in
                // range 0.00 .. 100.00 (mW)!" for 0..100.
                if (enteredRatio < 0 || enteredRatio > 1)
                {
                    MessageBox.Show("Value should be in range " + printDouble(getPowerFromRatio(0)) + " .. " + printDouble(getPowerFromRatio(1)) + " (" + settings_Sw.MeasurementUnitsText + ")!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    textBox_SetPower.Text = FormWp.sBackPowerText;
                }
                else
                {
                    // Steps are whole numbers, so the power at the nearest step can round above
                    // the entry; in that case the step is moved by one and the ratio recomputed
                    // and rounded to four places.
                    int enteredStepPosition = GetStepPositionFromRatio(enteredRatio, true);
                    double enteredStepPosition_power = getPowerFromRatio(GetRatioFromStepPosition(enteredStepPosition, true));
                    if (Math.Round(enteredStepPosition_power, getDecimalPlaces(enteredStepPosition_power)) > enteredPower)
                    {
                        enteredStepPosition++;
                        enteredStepPosition_power = getPowerFromRatio(GetRatioFromStepPosition(enteredStepPosition, true));
                        enteredRatio = Math.Round(GetRatioFromStepPosition(enteredStepPosition, true), 4);
                    }

                    dBackup_RatioRequired = enteredRatio;

                    FormWp.bDoNotRunHandler = true;
                    ExtendedTrackbars_ZoomControl.TrackbarLowerValue = getTrackbarValueFromRatio(enteredRatio);
                    textBox_SetRatio.Text = printDouble(dBackup_RatioRequired * 100, 2, "0.00");
                    // Power box shows the power at the final step position, so after entering 37.5
                    // it may show a nearby value such as 37.49.
                    textBox_SetPower.Text = printDouble(getPowerFromRatio(GetRatioFromStepPosition(GetStepPositionFromRatio(dBackup_RatioRequired, true), true)));
                    FormWp.sBackRatioText = textBox_SetRatio.Text;
                    FormWp.sBackPowerText = textBox_SetPower.Text;
                    FormWp.bDoNotRunHandler = false;
                    sBackPowerText = textBox_SetPower.Text;
                    if (settings_Sw.AutoMoveOnEnter == true)
                        btn_Go_Click(this, new EventArgs());
                }
            }
            else
            {
                textBox_SetPower.Text = FormWp.sBackPowerText;
            }
        }

        private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                    break;
                case Keys.Right:
                    break;
                default:
                    break;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Blinks the homing label every timer interval while homing; once homing ends, the label
        /// is sent behind the display and the timer stays off.
        /// </summary>
        private void timerHoming_Tick(object sender, EventArgs e)
        {
            this.timerHoming.Enabled = false;
            if (__IO_bIsHoming)
            {
                if (labelHoming.Text == "")
                    labelHoming.Text = "Homing...";
                else
                    labelHoming.Text = "";
                this.timerHoming.Enabled = true;
            }
            else
            {
                labelHoming.SendToBack();
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FORM_ABOUT.FormAbout frmAbout = new FORM_ABOUT.FormAbout();
            frmAbout.ShowDialog();
        }

        private void userManualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            try
            {
                System.Diagnostics.Process.Start(FormDeviceSelector.FormDeviceSelector.HELP_FILE_PATH);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Polling is paused while the modal advanced settings window may change motor settings;
        /// afterwards the settings are checked again, polling resumes and homing is offered if that
        /// window asks for it.
        /// </summary>
        private void advancedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.timerCoordinateRefresh.Enabled = false;
            bool gotoHome;
            if (controller.IsStanda)
            {
                FormSettings_PowerXp f = new FormSettings_PowerXp(((Standa.StandaController)(controller)), settings_Sw, this.isVersionForDebug, true);
                f.ShowDialog();
                gotoHome = f.bIsHomingNeeded;
            }
            else
            {
                FormSettings_v26 f = new FormSettings_v26(((UscController)(controller)), settings_Sw, this.isVersionForDebug, true);
                f.ShowDialog();
                gotoHome = f.bIsHomingNeeded;
            }

            checkMotorSettings();

            this.timerCoordinateRefresh.Enabled = true;
            if (gotoHome)
            {
                if (MessageBox.Show("Waveplate rotator must be homed.\r\nDo you want to rotate waveplate to home position now?", "Homing needed", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    this.btnHomeWp_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Applies the controller's default ("safe") motor settings by opening the settings window
        /// for the controller type, calling its load-defaults and save handlers directly, and
        /// closing it; homing is then offered because the motion settings changed.
        /// </summary>
        private void loadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.timerCoordinateRefresh.Enabled = false;
            if (controller.IsStanda)
            {
                FormSettings_PowerXp f = new FormSettings_PowerXp(((Standa.StandaController)(controller)), settings_Sw, this.isVersionForDebug, false);
                f.Show();
                f.btn_LoadDefaults_Click(this, new EventArgs());
                f.buttonsaveSettings_Click(this, new EventArgs());
                f.Close();
            }
            else
            {
                FormSettings_v26 f = new FormSettings_v26(((UscController)(controller)), settings_Sw, this.isVersionForDebug, false);
                f.Show();
                f.btn_LoadDefaults_Click(this, new EventArgs());
                f.buttonsaveSettings_Click(this, new EventArgs());
                f.Close();
            }

            this.timerCoordinateRefresh.Enabled = true;

            checkMotorSettings();
            if (MessageBox.Show("Waveplate rotator must be homed.\r\nDo you want to rotate waveplate to home position now?", "Safe settings set", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                this.btnHomeWp_Click(this, new EventArgs());
        }

        /// <summary>
        /// Same as the safe-settings handler but with the optimized-settings handler;
        /// checkMotorSettings afterwards updates the menu check marks.
        /// </summary>
        private void loadOptimizedSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.timerCoordinateRefresh.Enabled = false;
            if (controller.IsStanda)
            {
                FormSettings_PowerXp f = new FormSettings_PowerXp(((Standa.StandaController)(controller)), settings_Sw, this.isVersionForDebug, false);
                f.Show();
                f.btnLoadOptimizedSettings_Click(this, new EventArgs());
                f.buttonsaveSettings_Click(this, new EventArgs());
                f.Close();
            }
            else
            {
                FormSettings_v26 f = new FormSettings_v26(((UscController)(controller)), settings_Sw, this.isVersionForDebug, false);
                f.Show();
                f.btnLoadOptimizedSettings_Click(this, new EventArgs());
                f.buttonsaveSettings_Click(this, new EventArgs());
                f.Close();
            }

            this.timerCoordinateRefresh.Enabled = true;
            checkMotorSettings();
            if (MessageBox.Show("Waveplate rotator must be homed.\r\nDo you want to rotate waveplate to home position now?", "Optimal settings are set", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                this.btnHomeWp_Click(this, new EventArgs());
        }

        /// <summary>
        /// Reads all hardware settings, refreshes the title, and checks the motor settings against
        /// the step positions of ratio 1 and ratio 0. The menu checks then show invalid (neither),
        /// optimized or default settings; if none of the three checks matches, the checks stay as
        /// they were.
        /// </summary>
        void checkMotorSettings()
        {
            controller.DownloadSettings_ALL();

            this.Text = controller.settings_Hw.ControllerName + " " + controller.SerialNumber;

            int pos100p = GetStepPositionFromRatio(1, true);
            int pos0p = GetStepPositionFromRatio(0, true);

            if (controller.checkIfValidMotorSettings(!this.settings_Sw.RotateContinuousEnabled, pos100p, pos0p) == false)
            {
                loadSafeSettingsMenuItem.Checked = false;
                this.loadOptimizedSettingsToolStripMenuItem.Checked = false;

                this.isOptimizedSettings = false;
                // Debug builds only: accepting loads optimized settings, whose handler calls this
                // method again at its end.
                if (isVersionForDebug)
                {
                    if (MessageBox.Show("Motor's settings are not set to optimal values. Do you want motor settings to be changed to correct values now? Motor homing will be required after change!", "Incorrect motor settings detected!", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        this.loadOptimizedSettingsToolStripMenuItem_Click(this, new EventArgs());
                    }

                }
            }
            else if (controller.checkIfOptimizedMotorSettings() == true)
            {
                loadSafeSettingsMenuItem.Checked = false;
                this.loadOptimizedSettingsToolStripMenuItem.Checked = true;
                this.isOptimizedSettings = true;

            }

            else if (controller.checkIfDefaultNotOptimizedMotorSettings() == true)
            {
                this.isOptimizedSettings = false;
                loadSafeSettingsMenuItem.Checked = true;
                this.loadOptimizedSettingsToolStripMenuItem.Checked = false;
            }
        }

        /// <summary>
        /// Saves the current settings_Sw, including offset, range and presets, to a file chosen by
        /// the user; the suggested name is the serial number plus a timestamp in "yy-MM-dd HHmm"
        /// form.
        /// </summary>
        private void saveCalibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.Filter = "Configuration file (*.xml)|*.xml";
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.RestoreDirectory = true;
            saveFileDialog1.ShowHelp = false;
            saveFileDialog1.Title = "Save settings for " + controller.SerialNumber;
            saveFileDialog1.SupportMultiDottedExtensions = true;

            saveFileDialog1.FileName = controller.SerialNumber + " " + DateTime.Now.ToString("yy-MM-dd HHmm");

            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                D_FUNCTIONS.D_FILESYSTEM.SerializeFile(saveFileDialog1.FileName, settings_Sw, true);
            }
        }

        private void loadCalibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "Configuration files (*.xml)|*.xml";
            openFileDialog1.Title = "Load settings for " + controller.SerialNumber;

            // Replaced by the load result; its initial value is used only if loading fails, and
            // then it is discarded.
            Settings_Sw sTmp = new Settings_Sw();
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Only "Yes" proceeds; "No" and "Cancel" both leave the current settings
                // unchanged.
                if (MessageBox.Show("Current calibration will be lost and replaced from file " + openFileDialog1.FileName + ".\r\nDo you want to continue?", "Confirm configuration change", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    // Any result but FileNotFoundOrCorrupted means LoadedSuccessfully or ImportedPrevious.
                    // InitGui restarts the timer and saves the loaded settings as this device's own file.
                    if (loadIniSettings(openFileDialog1.FileName, out sTmp) != INI_FOUND_FLAGS.FileNotFoundOrCorrupted)
                    {
                        this.timerCoordinateRefresh.Enabled = false;
                        this.settings_Sw = sTmp;
                        InitGui(true);
                    }
                    else
                    {
                        MessageBox.Show(openFileDialog1.FileName + " is not valid. It may be corrupt or incompatible format.");
                    }

                }
            }
        }

        private void closeThisWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
            // Close raises FormClosed itself; the call is only for a form that stayed open.
            if (!this.IsDisposed)
                this.FormMoTex_FormClosed(this, new FormClosedEventArgs(CloseReason.UserClosing));
        }

        /// <summary>
        /// Signals the shared wait handle of the device selector; this window stays open.
        /// </summary>
        private void showDeviceSelectorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormDeviceSelector.FormDeviceSelector.waitHandle.Set();
        }

        /// <summary>
        /// Slider release with the left button and left/right key-up on the slider both lead to
        /// goOnTrackbarChange.
        /// </summary>
        private void ExtendedTrackbars_ZoomControl_MouseUpLower_1(object sender, MouseEventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            if (e.Button == MouseButtons.Left)
            {
                goOnTrackbarChange();
            }
        }

        private void ExtendedTrackbars_ZoomControl_KeyUpLower(object sender, KeyEventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            if (e.KeyCode == System.Windows.Forms.Keys.Left || e.KeyCode == System.Windows.Forms.Keys.Right)
                goOnTrackbarChange();
        }

        /// <summary>
        /// Runs the slider tick synchronously so dBackup_RatioRequired matches the slider before
        /// Go; skipped unless both auto-move settings are on.
        /// </summary>
        void goOnTrackbarChange()
        {
            if (settings_Sw.AutoMoveOnEnter == true && settings_Sw.AutoMoveOnTrackBarChange == true)
            {
                this.timer_Trackbars_Tick(this, new EventArgs());
                this.btn_Go_Click(this, new EventArgs());
            }
        }
        /// <summary>
        /// Starts or cancels the script test. Cancelling clears both the testing and homing flags
        /// so the test thread and any homing loop end, then stops the motor and restores the GUI;
        /// starting launches thDoTest with Go disabled.
        /// </summary>
        public void btnTest_Click(object sender, EventArgs e)
        {
            if (__IO_isTesting == true)
            {
                __IO_isTesting = false;
                __IO_bIsHoming = false;
                this.controller.Stop();
                bDoNotUpdateDisplay = false;
                Thread.Sleep(25);
                btnTest.Text = "Start Test";
                initPanelAfterHome(true);
                btn_Go.Enabled = true;
                _IO_testState = testStates.stopped;
            }
            else
            {
                _IO_testState = testStates.starting;
                __IO_isTesting = true;
                btnTest.Text = "Cancel";
                btn_Go.Enabled = false;
                Thread t = new Thread(thDoTest);
                btnTest.Enabled = true;
                t.Name = "Testing Thread";
                t.Start();
            }
        }


        /// <summary>
        /// Steps of the test thread, stored in _IO_testState for the debug text; the numbers beside
        /// them are the values printed there.
        /// </summary>
        enum testStates : int
        {
            stopped,    //0
            starting,   //1
            error,      //2
            done_finished,  //3
            decrCnt,    //4
            waiting,    //5
            home_wait,  //6
            m_x,        //7
            pause,      //8
            p,          //9
            parsing,    //10
            isNtesting, //11
            appNrunning,//12
            newLine,    //13
            badString   //14
        }
        /// <summary>
        /// Runs the script in textBoxScript as many times as numericTestCount shows. Each line is
        /// either "command value" or "home"; after each line the thread waits until the motor stops
        /// and homing is over. GUI actions run through Invoke, while pauses and waits run on this
        /// thread.
        /// </summary>
        void thDoTest()
        {
            int i;
            // en-GB culture for this thread, so script values such as "15.15" parse with a dot as
            // decimal separator.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-GB");
            try
            {
                // The repeat count is read once; later changes to the control do not change how
                // many passes run.
                i = (int)this.numericTestCount.Value;
                for (; i > 0; i--)
                {
                    _IO_testState = testStates.newLine;
                    foreach (string str in textBoxScript.Lines)
                    {

                        // Checked before every line: window closing ends the run with a stop
                        // command, and so does a cancel from btnTest_Click.
                        if (__IO_isAppRunning == false)
                        {
                            _IO_testState = testStates.appNrunning;
                            try { this.controller.Stop(); }
                            catch { }
                            __IO_isTesting = false;
                            return;
                        }
                        if (__IO_isTesting == false)
                        {
                            _IO_testState = testStates.isNtesting;
                            try { this.controller.Stop(); }
                            catch { }
                            return;
                        }

                        if (str.Contains(' '))
                        {
                            EventHandler eh = null;
                            string[] args;
                            _IO_testState = testStates.parsing;
                            // Split on single spaces: "p 15.15" gives "p" and "15.15"; extra parts
                            // are ignored, and a double space leaves an empty second part, which
                            // fails to parse. A line whose value does not parse is skipped,
                            // including the wait after it.
                            args = str.Split(' ');
                            double val = 0;
                            if (double.TryParse(args[1], out val) == false)
                            {
                                _IO_testState = testStates.badString;
                                __IO_lastCommand = "badString";
                                continue;
                            }
                            switch (args[0])
                            {
                                // "p" writes the value as percent into the ratio box, runs its
                                // Leave handler and then Go, all on the UI thread.
                                case "p":
                                    eh = new EventHandler((object o, EventArgs e) =>
                                    {
                                        __IO_lastCommand = args[0] + " " + args[1];
                                        _IO_testState = testStates.p;
                                        this.textBox_SetRatio.Text = args[1];
                                        this.textBox_SetRatio_Leave(this, new EventArgs());
                                        Thread.Sleep(20);

                                        this.btn_Go_Click(this, new EventArgs());
                                        Thread.Sleep(20);
                                    });
                                    this.Invoke(eh);
                                    break;
                                // "pause" sleeps this thread for the value in milliseconds,
                                // truncated to int, e.g. 500.7 gives 500.
                                case "pause":
                                    __IO_lastCommand = args[0] + " " + val.ToString();
                                    _IO_testState = testStates.pause;
                                    Thread.Sleep((int)val);
                                    break;
                                // "m" is a relative move by the value in steps, e.g. "m 100".
                                case "m":
                                    eh = new EventHandler((object o, EventArgs e) =>
                                    {
                                        __IO_lastCommand = args[0] + " " + val.ToString();
                                        _IO_testState = testStates.m_x;
                                        this.controller.MoveXRel((int)val);
                                        Thread.Sleep(45);
                                    });
                                    this.Invoke(eh);
                                    break;
                            }
                        }
                        else
                        {
                            // A line without a space only acts when it is exactly "home". Invoke
                            // is synchronous, so the homing flag is already set when the wait loop
                            // below starts, and the next line never runs during homing.
                            switch (str)
                            {
                                case "home":
                                    __IO_lastCommand = str;
                                    _IO_testState = testStates.home_wait;
                                    EventHandler eh = new EventHandler((object o, EventArgs e) =>
                                        {
                                        btnHomeWp_Click(this, new EventArgs());
                                        });
                                    this.Invoke(eh);
                                    Thread.Sleep(45);
                                    break;

                            }

                        }
                        // Waits in 45 ms steps, downloading status each time, until the motor is
                        // stopped and not homing; a known command with a parsable value but an
                        // unknown name still passes through this wait.
                        while (__IO_isAppRunning && __IO_isTesting)
                        {
                            _IO_testState = testStates.waiting;
                            Thread.Sleep(45);
                            this.controller.Download_O_Status();
                            if (this.controller.settings_Hw.RunState == UscController.RUN_STATES.STOP && __IO_bIsHoming == false)
                                break;
                        }

                    }
                    // After each pass the count box is lowered by one but never below 1, so it
                    // shows the remaining passes.
                    EventHandler f = new EventHandler(new Action<Object, EventArgs>(delegate
                    {
                        if (this.numericTestCount.Value >= 2)
                        {
                            this.numericTestCount.Value--;
                            _IO_testState = testStates.decrCnt;
                        }
                    }));
                    this.Invoke(f);
                }

                // Done message is shown from the test thread, then the button and Go are reset on
                // the UI thread.
                MessageBox.Show("Done");
                EventHandler eh2 = new EventHandler(new Action<Object, EventArgs>(delegate
                {
                    btnTest.Text = "Start Test";
                    btn_Go.Enabled = true;
                    _IO_testState = testStates.done_finished;
                }));
                this.Invoke(eh2);
                __IO_isTesting = false;

            }
            catch
            {
                __IO_isTesting = false;
                MessageBox.Show("Error occurred while testing!");

                EventHandler eh3 = new EventHandler(new Action<Object, EventArgs>(delegate
                {
                    btnTest.Text = "Start Test";
                    btn_Go.Enabled = true;
                    _IO_testState = testStates.error;
                }));
                this.Invoke(eh3);
            }
        }

        /// <summary>
        /// Signals both worker threads to end, stops the motor, waits for homing to end, stops both
        /// timers and disconnects before the form is disposed.
        /// </summary>
        private void FormWp_FormClosing(object sender, FormClosingEventArgs e)
        {
            __IO_isAppRunning = false;
            try { this.controller.Stop(); }
            catch { }

            // The homing thread clears __IO_bIsHoming on its next check of __IO_isAppRunning,
            // about every 39 ms, which ends this wait.
            while (__IO_bIsHoming || __IO_bIsHoming)
                Thread.Sleep(15);
            this.timer_Trackbars.Enabled = this.timerCoordinateRefresh.Enabled = false;
            controller.Disconnect();
            this.Dispose();
        }

        private void btnForward_Click(object sender, EventArgs e)
        {

        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's component container, which holds the timers and tooltip, then
        /// the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out all controls and wires their events. The slider ranges set here are
        /// replaced by InitGui with 0..400, both refresh timers tick every 30 ms, and the homing
        /// label blinks at 690 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWp));
            this.btnP4 = new System.Windows.Forms.Button();
            this.btnP3 = new System.Windows.Forms.Button();
            this.btnP2 = new System.Windows.Forms.Button();
            this.btnP0 = new System.Windows.Forms.Button();
            this.btnP1 = new System.Windows.Forms.Button();
            this.checkBox_ShowInfo = new System.Windows.Forms.CheckBox();
            this.labelText_RequiredPower = new System.Windows.Forms.Label();
            this.textBox_SetRatio = new System.Windows.Forms.TextBox();
            this.panel_Buttons = new System.Windows.Forms.Panel();
            this.btn_Go = new System.Windows.Forms.Button();
            this.btnBackwards = new System.Windows.Forms.Button();
            this.btnForward = new System.Windows.Forms.Button();
            this.btn_Stop = new System.Windows.Forms.Button();
            this.btnHomeMotex = new System.Windows.Forms.Button();
            this.checkBox_Live = new System.Windows.Forms.CheckBox();
            this.textBox_SetPower = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelStatus = new System.Windows.Forms.Label();
            this.timerCoordinateRefresh = new System.Windows.Forms.Timer(this.components);
            this.timer_Trackbars = new System.Windows.Forms.Timer(this.components);
            this.toolTipFormMotex = new System.Windows.Forms.ToolTip(this.components);
            this.ExtendedTrackbars_ZoomControl = new D_TRACKBARS.D_ExtendedTrackbars();
            this.label_CalibrateRequest = new System.Windows.Forms.Label();
            this.labelDbg = new System.Windows.Forms.Label();
            this.labelFocus = new System.Windows.Forms.Label();
            this.label_Big_Percent = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveCalibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadCalibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDeviceSelectorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeThisWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wattPilotNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.motorSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadSafeSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadOptimizedSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.advancedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userManualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelPercent = new System.Windows.Forms.Label();
            this.labelMeasUnits = new System.Windows.Forms.Label();
            this.label_Big_mW = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelHoming = new System.Windows.Forms.Label();
            this.labelMin = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.timerHoming = new System.Windows.Forms.Timer(this.components);
            this.textBoxScript = new System.Windows.Forms.TextBox();
            this.btnTest = new System.Windows.Forms.Button();
            this.numericTestCount = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.panel_Buttons.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericTestCount)).BeginInit();
            this.SuspendLayout();
            // 
            // btnP4
            // 
            this.btnP4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnP4.Location = new System.Drawing.Point(222, 5);
            this.btnP4.Name = "btnP4";
            this.btnP4.Size = new System.Drawing.Size(52, 21);
            this.btnP4.TabIndex = 89;
            this.btnP4.UseVisualStyleBackColor = true;
            this.btnP4.MouseUp += new System.Windows.Forms.MouseEventHandler(this.presetPressed);
            // 
            // btnP3
            // 
            this.btnP3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnP3.Location = new System.Drawing.Point(168, 5);
            this.btnP3.Name = "btnP3";
            this.btnP3.Size = new System.Drawing.Size(52, 21);
            this.btnP3.TabIndex = 87;
            this.btnP3.UseVisualStyleBackColor = true;
            this.btnP3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.presetPressed);
            // 
            // btnP2
            // 
            this.btnP2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnP2.Location = new System.Drawing.Point(114, 5);
            this.btnP2.Name = "btnP2";
            this.btnP2.Size = new System.Drawing.Size(52, 21);
            this.btnP2.TabIndex = 86;
            this.btnP2.UseVisualStyleBackColor = true;
            this.btnP2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.presetPressed);
            // 
            // btnP0
            // 
            this.btnP0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnP0.Location = new System.Drawing.Point(6, 5);
            this.btnP0.Margin = new System.Windows.Forms.Padding(0);
            this.btnP0.Name = "btnP0";
            this.btnP0.Size = new System.Drawing.Size(52, 21);
            this.btnP0.TabIndex = 84;
            this.btnP0.Tag = "Tooltipas uzdetas initGui";
            this.btnP0.UseVisualStyleBackColor = true;
            this.btnP0.MouseUp += new System.Windows.Forms.MouseEventHandler(this.presetPressed);
            // 
            // btnP1
            // 
            this.btnP1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnP1.Location = new System.Drawing.Point(60, 5);
            this.btnP1.Margin = new System.Windows.Forms.Padding(0);
            this.btnP1.Name = "btnP1";
            this.btnP1.Size = new System.Drawing.Size(52, 21);
            this.btnP1.TabIndex = 85;
            this.btnP1.UseVisualStyleBackColor = true;
            this.btnP1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.presetPressed);
            // 
            // checkBox_ShowInfo
            // 
            this.checkBox_ShowInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_ShowInfo.AutoSize = true;
            this.checkBox_ShowInfo.Location = new System.Drawing.Point(2, 53);
            this.checkBox_ShowInfo.Name = "checkBox_ShowInfo";
            this.checkBox_ShowInfo.Size = new System.Drawing.Size(71, 17);
            this.checkBox_ShowInfo.TabIndex = 15;
            this.checkBox_ShowInfo.Text = "ShowInfo";
            this.toolTipFormMotex.SetToolTip(this.checkBox_ShowInfo, "Show additional information - usefull for troubleshooting");
            this.checkBox_ShowInfo.UseVisualStyleBackColor = true;
            this.checkBox_ShowInfo.Visible = false;
            this.checkBox_ShowInfo.CheckedChanged += new System.EventHandler(this.checkBox_ShowInfo_CheckedChanged);
            // 
            // labelText_RequiredPower
            // 
            this.labelText_RequiredPower.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelText_RequiredPower.Location = new System.Drawing.Point(2, 52);
            this.labelText_RequiredPower.Name = "labelText_RequiredPower";
            this.labelText_RequiredPower.Size = new System.Drawing.Size(176, 19);
            this.labelText_RequiredPower.TabIndex = 44;
            this.labelText_RequiredPower.Text = "-:-";
            this.labelText_RequiredPower.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBox_SetRatio
            // 
            this.textBox_SetRatio.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_SetRatio.Location = new System.Drawing.Point(183, 30);
            this.textBox_SetRatio.Name = "textBox_SetRatio";
            this.textBox_SetRatio.Size = new System.Drawing.Size(95, 20);
            this.textBox_SetRatio.TabIndex = 14;
            this.textBox_SetRatio.Text = "-:-";
            this.textBox_SetRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTipFormMotex.SetToolTip(this.textBox_SetRatio, "Enter required power.\r\nPress \"Go\" to actually rotate waveplate.");
            this.textBox_SetRatio.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_SetRatio_KeyDown);
            this.textBox_SetRatio.Leave += new System.EventHandler(this.textBox_SetRatio_Leave);
            // 
            // panel_Buttons
            // 
            this.panel_Buttons.Controls.Add(this.btnP4);
            this.panel_Buttons.Controls.Add(this.btn_Go);
            this.panel_Buttons.Controls.Add(this.checkBox_ShowInfo);
            this.panel_Buttons.Controls.Add(this.btnBackwards);
            this.panel_Buttons.Controls.Add(this.textBox_SetRatio);
            this.panel_Buttons.Controls.Add(this.btnForward);
            this.panel_Buttons.Controls.Add(this.btn_Stop);
            this.panel_Buttons.Controls.Add(this.btnP3);
            this.panel_Buttons.Controls.Add(this.btnHomeMotex);
            this.panel_Buttons.Controls.Add(this.btnP2);
            this.panel_Buttons.Controls.Add(this.checkBox_Live);
            this.panel_Buttons.Controls.Add(this.labelText_RequiredPower);
            this.panel_Buttons.Controls.Add(this.btnP1);
            this.panel_Buttons.Controls.Add(this.textBox_SetPower);
            this.panel_Buttons.Controls.Add(this.label1);
            this.panel_Buttons.Controls.Add(this.btnP0);
            this.panel_Buttons.Location = new System.Drawing.Point(0, 209);
            this.panel_Buttons.Name = "panel_Buttons";
            this.panel_Buttons.Size = new System.Drawing.Size(281, 104);
            this.panel_Buttons.TabIndex = 81;
            // 
            // btn_Go
            // 
            this.btn_Go.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Go.Location = new System.Drawing.Point(177, 77);
            this.btn_Go.Name = "btn_Go";
            this.btn_Go.Size = new System.Drawing.Size(43, 23);
            this.btn_Go.TabIndex = 16;
            this.btn_Go.Text = "GO";
            this.toolTipFormMotex.SetToolTip(this.btn_Go, "Rotates waveplate to required value.");
            this.btn_Go.UseVisualStyleBackColor = true;
            this.btn_Go.Click += new System.EventHandler(this.btn_Go_Click);
            // 
            // btnBackwards
            // 
            this.btnBackwards.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBackwards.Location = new System.Drawing.Point(78, 77);
            this.btnBackwards.Name = "btnBackwards";
            this.btnBackwards.Size = new System.Drawing.Size(35, 23);
            this.btnBackwards.TabIndex = 65;
            this.btnBackwards.Text = "<<";
            this.toolTipFormMotex.SetToolTip(this.btnBackwards, "Continuously decrease power.");
            this.btnBackwards.UseVisualStyleBackColor = true;
            this.btnBackwards.Visible = false;
            this.btnBackwards.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBackwards_MouseDown);
            this.btnBackwards.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnBackward_MouseUp);
            // 
            // btnForward
            // 
            this.btnForward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnForward.Location = new System.Drawing.Point(119, 77);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new System.Drawing.Size(38, 23);
            this.btnForward.TabIndex = 64;
            this.btnForward.Text = ">>";
            this.toolTipFormMotex.SetToolTip(this.btnForward, "Continuously increase power.");
            this.btnForward.UseVisualStyleBackColor = true;
            this.btnForward.Visible = false;
            this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
            this.btnForward.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnForward_MouseDown);
            this.btnForward.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnForward_MouseUp);
            // 
            // btn_Stop
            // 
            this.btn_Stop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Stop.Location = new System.Drawing.Point(224, 77);
            this.btn_Stop.Name = "btn_Stop";
            this.btn_Stop.Size = new System.Drawing.Size(54, 23);
            this.btn_Stop.TabIndex = 35;
            this.btn_Stop.Text = "STOP";
            this.toolTipFormMotex.SetToolTip(this.btn_Stop, "Stops motion if moving.");
            this.btn_Stop.UseVisualStyleBackColor = true;
            this.btn_Stop.Click += new System.EventHandler(this.btn_Stop_Click);
            // 
            // btnHomeMotex
            // 
            this.btnHomeMotex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHomeMotex.Location = new System.Drawing.Point(4, 77);
            this.btnHomeMotex.Name = "btnHomeMotex";
            this.btnHomeMotex.Size = new System.Drawing.Size(55, 23);
            this.btnHomeMotex.TabIndex = 4;
            this.btnHomeMotex.Text = "Home";
            this.toolTipFormMotex.SetToolTip(this.btnHomeMotex, resources.GetString("btnHomeMotex.ToolTip"));
            this.btnHomeMotex.UseVisualStyleBackColor = true;
            this.btnHomeMotex.Click += new System.EventHandler(this.btnHomeWp_Click);
            // 
            // checkBox_Live
            // 
            this.checkBox_Live.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_Live.AutoSize = true;
            this.checkBox_Live.Location = new System.Drawing.Point(2, 46);
            this.checkBox_Live.Name = "checkBox_Live";
            this.checkBox_Live.Size = new System.Drawing.Size(65, 30);
            this.checkBox_Live.TabIndex = 72;
            this.checkBox_Live.Text = "Follow\r\ntrackbar";
            this.checkBox_Live.UseVisualStyleBackColor = true;
            this.checkBox_Live.Visible = false;
            // 
            // textBox_SetPower
            // 
            this.textBox_SetPower.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_SetPower.Location = new System.Drawing.Point(183, 50);
            this.textBox_SetPower.Name = "textBox_SetPower";
            this.textBox_SetPower.Size = new System.Drawing.Size(95, 20);
            this.textBox_SetPower.TabIndex = 95;
            this.textBox_SetPower.Text = "-:-";
            this.textBox_SetPower.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTipFormMotex.SetToolTip(this.textBox_SetPower, "Enter required power.\r\nPress \"Go\" to actually rotate waveplate.");
            this.textBox_SetPower.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_SetPower_KeyDown);
            this.textBox_SetPower.Leave += new System.EventHandler(this.textBox_SetPower_Leave);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(2, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(176, 19);
            this.label1.TabIndex = 90;
            this.label1.Text = "Enter required value (%):";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new System.Drawing.Point(286, 27);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(107, 174);
            this.labelStatus.TabIndex = 75;
            this.labelStatus.Text = "Run:\r\nPos:\r\nHwN:\r\nHwP:\r\nSwN:\r\nSwP:\r\nHom:\r\nErr:";
            // 
            // timerCoordinateRefresh
            // 
            this.timerCoordinateRefresh.Interval = 30;
            this.timerCoordinateRefresh.Tick += new System.EventHandler(this.timerCoordinateRefresh_Tick);
            // 
            // timer_Trackbars
            // 
            this.timer_Trackbars.Interval = 30;
            this.timer_Trackbars.Tick += new System.EventHandler(this.timer_Trackbars_Tick);
            // 
            // toolTipFormMotex
            // 
            this.toolTipFormMotex.AutoPopDelay = 30000;
            this.toolTipFormMotex.InitialDelay = 500;
            this.toolTipFormMotex.ReshowDelay = 100;
            // 
            // ExtendedTrackbars_ZoomControl
            // 
            this.ExtendedTrackbars_ZoomControl.Location = new System.Drawing.Point(0, 152);
            this.ExtendedTrackbars_ZoomControl.Name = "ExtendedTrackbars_ZoomControl";
            this.ExtendedTrackbars_ZoomControl.Size = new System.Drawing.Size(283, 74);
            this.ExtendedTrackbars_ZoomControl.TabIndex = 83;
            this.ExtendedTrackbars_ZoomControl.TextLeftLimit = "LeftVal";
            this.ExtendedTrackbars_ZoomControl.TextRightLimit = "RightVal";
            this.ExtendedTrackbars_ZoomControl.TextStatus = "Set status:";
            this.toolTipFormMotex.SetToolTip(this.ExtendedTrackbars_ZoomControl, "Move lower slider to change \"Required power\" value.");
            this.ExtendedTrackbars_ZoomControl.TrackbarLowerMax = 800;
            this.ExtendedTrackbars_ZoomControl.TrackbarLowerMin = 250;
            this.ExtendedTrackbars_ZoomControl.TrackbarLowerValue = 250;
            this.ExtendedTrackbars_ZoomControl.TrackbarUpperMax = 800;
            this.ExtendedTrackbars_ZoomControl.TrackbarUpperMin = 100;
            this.ExtendedTrackbars_ZoomControl.TrackbarUpperValue = 100;
            this.ExtendedTrackbars_ZoomControl.Scrolled += new System.EventHandler(this.ExtendedTrackbars_ZoomControl_Scrolled);
            this.ExtendedTrackbars_ZoomControl.MouseUpLower += new System.Windows.Forms.MouseEventHandler(this.ExtendedTrackbars_ZoomControl_MouseUpLower_1);
            this.ExtendedTrackbars_ZoomControl.KeyUpLower += new System.Windows.Forms.KeyEventHandler(this.ExtendedTrackbars_ZoomControl_KeyUpLower);
            // 
            // label_CalibrateRequest
            // 
            this.label_CalibrateRequest.AutoSize = true;
            this.label_CalibrateRequest.BackColor = System.Drawing.Color.Red;
            this.label_CalibrateRequest.Location = new System.Drawing.Point(228, 9);
            this.label_CalibrateRequest.Name = "label_CalibrateRequest";
            this.label_CalibrateRequest.Size = new System.Drawing.Size(51, 13);
            this.label_CalibrateRequest.TabIndex = 90;
            this.label_CalibrateRequest.Text = "Calibrate!";
            this.label_CalibrateRequest.Visible = false;
            // 
            // labelDbg
            // 
            this.labelDbg.AutoSize = true;
            this.labelDbg.Location = new System.Drawing.Point(289, 213);
            this.labelDbg.Name = "labelDbg";
            this.labelDbg.Size = new System.Drawing.Size(0, 13);
            this.labelDbg.TabIndex = 91;
            // 
            // labelFocus
            // 
            this.labelFocus.AutoSize = true;
            this.labelFocus.Location = new System.Drawing.Point(216, 4);
            this.labelFocus.Name = "labelFocus";
            this.labelFocus.Size = new System.Drawing.Size(0, 13);
            this.labelFocus.TabIndex = 92;
            // 
            // label_Big_Percent
            // 
            this.label_Big_Percent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_Big_Percent.Font = new System.Drawing.Font("Arial Narrow", 42.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(186)));
            this.label_Big_Percent.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.label_Big_Percent.Location = new System.Drawing.Point(-1, -8);
            this.label_Big_Percent.Margin = new System.Windows.Forms.Padding(0);
            this.label_Big_Percent.Name = "label_Big_Percent";
            this.label_Big_Percent.Size = new System.Drawing.Size(195, 63);
            this.label_Big_Percent.TabIndex = 90;
            this.label_Big_Percent.Text = ".";
            this.label_Big_Percent.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(281, 24);
            this.menuStrip1.TabIndex = 93;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveCalibrationToolStripMenuItem,
            this.loadCalibrationToolStripMenuItem,
            this.showDeviceSelectorToolStripMenuItem,
            this.closeThisWindowToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // saveCalibrationToolStripMenuItem
            // 
            this.saveCalibrationToolStripMenuItem.Name = "saveCalibrationToolStripMenuItem";
            this.saveCalibrationToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.saveCalibrationToolStripMenuItem.Text = "Save Calibration...";
            this.saveCalibrationToolStripMenuItem.ToolTipText = "Make a backup of currently active configuration, including\r\ncalibration offset, measurement range and preset values.";
            this.saveCalibrationToolStripMenuItem.Click += new System.EventHandler(this.saveCalibrationToolStripMenuItem_Click);
            // 
            // loadCalibrationToolStripMenuItem
            // 
            this.loadCalibrationToolStripMenuItem.Name = "loadCalibrationToolStripMenuItem";
            this.loadCalibrationToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.loadCalibrationToolStripMenuItem.Text = "Load Calibration...";
            this.loadCalibrationToolStripMenuItem.ToolTipText = "Load configuration from file.";
            this.loadCalibrationToolStripMenuItem.Click += new System.EventHandler(this.loadCalibrationToolStripMenuItem_Click);
            // 
            // showDeviceSelectorToolStripMenuItem
            // 
            this.showDeviceSelectorToolStripMenuItem.Name = "showDeviceSelectorToolStripMenuItem";
            this.showDeviceSelectorToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.showDeviceSelectorToolStripMenuItem.Text = "Show Device Selector";
            this.showDeviceSelectorToolStripMenuItem.ToolTipText = "Shows list of currently attached controllers.";
            this.showDeviceSelectorToolStripMenuItem.Click += new System.EventHandler(this.showDeviceSelectorToolStripMenuItem_Click);
            // 
            // closeThisWindowToolStripMenuItem
            // 
            this.closeThisWindowToolStripMenuItem.Name = "closeThisWindowToolStripMenuItem";
            this.closeThisWindowToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.closeThisWindowToolStripMenuItem.Text = "Close This Window";
            this.closeThisWindowToolStripMenuItem.Click += new System.EventHandler(this.closeThisWindowToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.calibrationToolStripMenuItem,
            this.preferencesToolStripMenuItem,
            this.wattPilotNameToolStripMenuItem,
            this.motorSettingsToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.optionsToolStripMenuItem.Text = "Options";
            // 
            // calibrationToolStripMenuItem
            // 
            this.calibrationToolStripMenuItem.Name = "calibrationToolStripMenuItem";
            this.calibrationToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.calibrationToolStripMenuItem.Text = "Calibration...";
            this.calibrationToolStripMenuItem.ToolTipText = "Run calibration before first use of Watt Pilot or after waveplate change.";
            this.calibrationToolStripMenuItem.Click += new System.EventHandler(this.calibrationToolStripMenuItem_Click);
            // 
            // preferencesToolStripMenuItem
            // 
            this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
            this.preferencesToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.preferencesToolStripMenuItem.Text = "Preferences...";
            this.preferencesToolStripMenuItem.ToolTipText = "Adjust program settings.";
            this.preferencesToolStripMenuItem.Click += new System.EventHandler(this.preferencesToolStripMenuItem_Click);
            // 
            // wattPilotNameToolStripMenuItem
            // 
            this.wattPilotNameToolStripMenuItem.Name = "wattPilotNameToolStripMenuItem";
            this.wattPilotNameToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.wattPilotNameToolStripMenuItem.Text = "Watt Pilot Name...";
            this.wattPilotNameToolStripMenuItem.ToolTipText = "Name is saved into controller memory.";
            this.wattPilotNameToolStripMenuItem.Click += new System.EventHandler(this.wattPilotNameToolStripMenuItem_Click);
            // 
            // motorSettingsToolStripMenuItem
            // 
            this.motorSettingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadSafeSettingsMenuItem,
            this.loadOptimizedSettingsToolStripMenuItem,
            this.advancedToolStripMenuItem});
            this.motorSettingsToolStripMenuItem.Name = "motorSettingsToolStripMenuItem";
            this.motorSettingsToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.motorSettingsToolStripMenuItem.Text = "Motor Settings";
            this.motorSettingsToolStripMenuItem.Visible = false;
            // 
            // loadSafeSettingsMenuItem
            // 
            this.loadSafeSettingsMenuItem.Name = "loadSafeSettingsMenuItem";
            this.loadSafeSettingsMenuItem.Size = new System.Drawing.Size(193, 22);
            this.loadSafeSettingsMenuItem.Text = "Set Safe Settings";
            this.loadSafeSettingsMenuItem.ToolTipText = "Drive motor at regular speed with acceleration.\r\nUse this option if \"Optimized settings\" does not work correctly.";
            this.loadSafeSettingsMenuItem.Click += new System.EventHandler(this.loadToolStripMenuItem_Click);
            // 
            // loadOptimizedSettingsToolStripMenuItem
            // 
            this.loadOptimizedSettingsToolStripMenuItem.Name = "loadOptimizedSettingsToolStripMenuItem";
            this.loadOptimizedSettingsToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.loadOptimizedSettingsToolStripMenuItem.Text = "Set Optimized Settings";
            this.loadOptimizedSettingsToolStripMenuItem.ToolTipText = "Drive motor at higher speed and no acceleration.\r\nUse \"Set Safe Settings\" option in case of faulty device operation - incorect attenuation.";
            this.loadOptimizedSettingsToolStripMenuItem.Click += new System.EventHandler(this.loadOptimizedSettingsToolStripMenuItem_Click);
            // 
            // advancedToolStripMenuItem
            // 
            this.advancedToolStripMenuItem.Name = "advancedToolStripMenuItem";
            this.advancedToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.advancedToolStripMenuItem.Text = "Advanced...";
            this.advancedToolStripMenuItem.ToolTipText = "Open window with advanced controller options.\r\nMore information can be found in user manual.";
            this.advancedToolStripMenuItem.Click += new System.EventHandler(this.advancedToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userManualToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // userManualToolStripMenuItem
            // 
            this.userManualToolStripMenuItem.Name = "userManualToolStripMenuItem";
            this.userManualToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.userManualToolStripMenuItem.Text = "User Manual";
            this.userManualToolStripMenuItem.Click += new System.EventHandler(this.userManualToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.aboutToolStripMenuItem.Text = "About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // labelPercent
            // 
            this.labelPercent.Font = new System.Drawing.Font("Arial Narrow", 30F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(186)));
            this.labelPercent.Location = new System.Drawing.Point(186, 9);
            this.labelPercent.Margin = new System.Windows.Forms.Padding(0);
            this.labelPercent.Name = "labelPercent";
            this.labelPercent.Size = new System.Drawing.Size(92, 57);
            this.labelPercent.TabIndex = 94;
            this.labelPercent.Text = "%";
            // 
            // labelMeasUnits
            // 
            this.labelMeasUnits.Font = new System.Drawing.Font("Arial Narrow", 30F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(186)));
            this.labelMeasUnits.Location = new System.Drawing.Point(177, 66);
            this.labelMeasUnits.Margin = new System.Windows.Forms.Padding(0);
            this.labelMeasUnits.Name = "labelMeasUnits";
            this.labelMeasUnits.Size = new System.Drawing.Size(100, 54);
            this.labelMeasUnits.TabIndex = 98;
            this.labelMeasUnits.Text = ".";
            // 
            // label_Big_mW
            // 
            this.label_Big_mW.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label_Big_mW.Font = new System.Drawing.Font("Arial Narrow", 42.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(186)));
            this.label_Big_mW.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.label_Big_mW.Location = new System.Drawing.Point(-1, 55);
            this.label_Big_mW.Margin = new System.Windows.Forms.Padding(0);
            this.label_Big_mW.Name = "label_Big_mW";
            this.label_Big_mW.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label_Big_mW.Size = new System.Drawing.Size(195, 65);
            this.label_Big_mW.TabIndex = 97;
            this.label_Big_mW.Text = ".";
            this.label_Big_mW.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.labelMeasUnits);
            this.panel1.Controls.Add(this.labelPercent);
            this.panel1.Controls.Add(this.label_Big_mW);
            this.panel1.Controls.Add(this.label_Big_Percent);
            this.panel1.Controls.Add(this.labelHoming);
            this.panel1.Location = new System.Drawing.Point(0, 27);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(281, 123);
            this.panel1.TabIndex = 99;
            // 
            // labelHoming
            // 
            this.labelHoming.Font = new System.Drawing.Font("Microsoft Sans Serif", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(186)));
            this.labelHoming.Location = new System.Drawing.Point(-1, 0);
            this.labelHoming.Name = "labelHoming";
            this.labelHoming.Size = new System.Drawing.Size(281, 120);
            this.labelHoming.TabIndex = 96;
            this.labelHoming.Text = "Homing...";
            this.labelHoming.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelMin
            // 
            this.labelMin.AutoSize = true;
            this.labelMin.Location = new System.Drawing.Point(4, 152);
            this.labelMin.Name = "labelMin";
            this.labelMin.Size = new System.Drawing.Size(26, 13);
            this.labelMin.TabIndex = 100;
            this.labelMin.Text = "min.";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(253, 152);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(29, 13);
            this.label5.TabIndex = 101;
            this.label5.Text = "max.";
            // 
            // timerHoming
            // 
            this.timerHoming.Interval = 690;
            this.timerHoming.Tick += new System.EventHandler(this.timerHoming_Tick);
            // 
            // textBoxScript
            // 
            this.textBoxScript.Location = new System.Drawing.Point(390, 28);
            this.textBoxScript.Multiline = true;
            this.textBoxScript.Name = "textBoxScript";
            this.textBoxScript.Size = new System.Drawing.Size(100, 281);
            this.textBoxScript.TabIndex = 102;
            this.textBoxScript.Text = "p 15.15\r\np 99\r\nm 100\r\npause 500\r\nhome";
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(309, 275);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(69, 34);
            this.btnTest.TabIndex = 103;
            this.btnTest.Text = "Start Test";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // numericTestCount
            // 
            this.numericTestCount.Location = new System.Drawing.Point(309, 255);
            this.numericTestCount.Maximum = new decimal(new int[] {
            1410065407,
            2,
            0,
            0});
            this.numericTestCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericTestCount.Name = "numericTestCount";
            this.numericTestCount.Size = new System.Drawing.Size(69, 20);
            this.numericTestCount.TabIndex = 104;
            this.numericTestCount.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(306, 239);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 105;
            this.label2.Text = "Repeat:";
            // 
            // FormWp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(281, 309);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numericTestCount);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.textBoxScript);
            this.Controls.Add(this.panel_Buttons);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelFocus);
            this.Controls.Add(this.labelDbg);
            this.Controls.Add(this.label_CalibrateRequest);
            this.Controls.Add(this.ExtendedTrackbars_ZoomControl);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "FormWp";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "..";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormWp_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMoTex_FormClosed);
            this.Load += new System.EventHandler(this.FormMoTex_Load);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            this.panel_Buttons.ResumeLayout(false);
            this.panel_Buttons.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericTestCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Required value in percent; its Enter and Leave handlers turn it into
        /// dBackup_RatioRequired.
        /// </summary>
        private System.Windows.Forms.TextBox textBox_SetRatio;
        private System.Windows.Forms.Button btn_Go;
        /// <summary>
        /// Status poll timer; its tick handler disables and re-enables it around each poll.
        /// </summary>
        private System.Windows.Forms.Timer timerCoordinateRefresh;
        private System.Windows.Forms.Button btn_Stop;
        private System.Windows.Forms.Label labelText_RequiredPower;
        private System.Windows.Forms.CheckBox checkBox_Live;
        /// <summary>
        /// Debounce timer for slider movement, started by Scrolled and stopped by its own tick.
        /// </summary>
        private System.Windows.Forms.Timer timer_Trackbars;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Panel panel_Buttons;
        /// <summary>
        /// Lower slider sets the required value, upper slider shows the measured position; both
        /// span 0..400 after InitGui.
        /// </summary>
        private D_TRACKBARS.D_ExtendedTrackbars ExtendedTrackbars_ZoomControl;
        private System.Windows.Forms.CheckBox checkBox_ShowInfo;
        private System.Windows.Forms.Button btnHomeMotex;
        private System.Windows.Forms.ToolTip toolTipFormMotex;
        private System.Windows.Forms.Label label_CalibrateRequest;
        private System.Windows.Forms.Label labelDbg;
        /// <summary>
        /// Jog buttons, hidden until InitGui finds that the controller supports seek; mouse-down
        /// starts a jog and mouse-up stops it.
        /// </summary>
        public System.Windows.Forms.Button btnBackwards;
        public System.Windows.Forms.Button btnForward;
        /// <summary>
        /// Empty label that only takes focus away from the text boxes.
        /// </summary>
        private System.Windows.Forms.Label labelFocus;
        private System.Windows.Forms.Button btnP3;
        private System.Windows.Forms.Button btnP2;
        private System.Windows.Forms.Button btnP1;
        private System.Windows.Forms.Button btnP0;
        private System.Windows.Forms.Button btnP4;
        private System.Windows.Forms.Label label_Big_Percent;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveCalibrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadCalibrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeThisWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calibrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem preferencesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userManualToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wattPilotNameToolStripMenuItem;
        private System.Windows.Forms.Label labelPercent;
        private System.Windows.Forms.TextBox textBox_SetPower;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelMeasUnits;
        private System.Windows.Forms.Label label_Big_mW;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelMin;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// Covers the big display during homing; it is brought to front when homing starts and sent
        /// back when the blink timer sees homing has ended.
        /// </summary>
        private System.Windows.Forms.Label labelHoming;
        private System.Windows.Forms.Timer timerHoming;
        private System.Windows.Forms.ToolStripMenuItem motorSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadSafeSettingsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadOptimizedSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem advancedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showDeviceSelectorToolStripMenuItem;
        /// <summary>
        /// Script for thDoTest, one command per line, e.g. "p 15.15", "m 100", "pause 500" or
        /// "home".
        /// </summary>
        private System.Windows.Forms.TextBox textBoxScript;
        private System.Windows.Forms.Button btnTest;
        /// <summary>
        /// Number of script passes, at least 1; the test thread lowers it after each pass.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericTestCount;
        private System.Windows.Forms.Label label2;

        #endregion
    }
}
