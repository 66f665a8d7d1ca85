/*
 * Runs a step-by-step calibration of a motor-driven waveplate rotator. The steps are: drive to the
 * home switch, pick the steps-per-unit scale, jog or step the rotator, mark the current angle as
 * minimum or maximum power to derive an angular offset, enter power meter readings, and apply.
 * Edits collect in settings_sw_tmp and the working backup fields. They reach the parent FormWp
 * through Apply, or are left for the caller after OK. All motion goes through
 * formParent.controller. Homing and the drive-to-power moves start worker threads that poll the
 * controller's RunState and return to the UI thread through Invoke. The parent's __IO_bIsHoming
 * and __IO_bIsRunnigAsync flags act as the shared running/cancel signals. The position label is
 * fed by the parent's OnCoordinateRefreshed event, subscribed in the constructor and removed in
 * FormClosing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using ResourcesGlobal;

namespace WattPilot
{
    public partial class FormCalibration : Form
    {
        /// <summary>
        /// Decimal places used to round and print the offset angle; the per-step degree figure in
        /// the button tooltips uses this minus 3, i.e. 4 places.
        /// </summary>
        private const int CONST_DECIMAL_PLACES = 7;

        /// <summary>
        /// Set to true by homing, by either drive-to-power button and by an accepted big-aperture
        /// change; nothing in this form clears it again, and it is public so the caller can read
        /// it.
        /// </summary>
        public bool bIsHomingNeeded;
        /// <summary>
        /// Last accepted maximum reading; textBoxMax is restored from it when input is rejected.
        /// </summary>
        public double dBackup_MeasMax;
        /// <summary>
        /// Last accepted minimum reading; textBoxMin is restored from it when input is rejected.
        /// </summary>
        public double dBackup_MeasMin;
        /// <summary>
        /// Working offset angle; Apply, OK and both drive-to-power buttons copy it into
        /// OffsetHighestAttenuation.
        /// </summary>
        public double dBackup_Offset;
        /// <summary>
        /// Settings being edited; it starts as the parent's settings_Sw and most handlers write
        /// into it immediately.
        /// </summary>
        public FormWp.Settings_Sw settings_sw_tmp;

        private FormWp formParent;
        /// <summary>
        /// Set by Apply, OK and Cancel.
        /// </summary>
        private bool isCloseButtonClicked;
        /// <summary>
        /// Re-entrancy guard: while true, every handler that checks it returns at once, so control
        /// changes made by code do not re-run user-input logic. The min/max Leave handlers do not
        /// check it.
        /// </summary>
        private bool bDoNotRunHandler;
        private bool isVersionDebug;
        /// <summary>
        /// Last known motor position in steps; the big-aperture handler only allows a change when
        /// this is 0.
        /// </summary>
        private int currentStepPosition;  // is update by event fired form parent

        public FormCalibration(FormWp f, String formCaptionText, bool IsVersionDebug)
        {
            // Guard stays up through setup so that setting checkBoxBigApertureWp and
            // checkBoxUseAbsoluteMeasUnits below does not run their handlers (which would demand
            // the zero position or rewrite settings).
            bDoNotRunHandler = true; // initial block

            isVersionDebug = IsVersionDebug;

            InitializeComponent();
            
            // Called before any number below is formatted or later parsed, so printDouble,
            // ToString and TryParse in this form run after it.
            D_FUNCTIONS.D_APPINFO.setCultureInfoForThread();
            Icon = ResourcesGlobal.ResourcesGlobal.IcoMain;
            this.formParent = f;
            this.Icon = formParent.Icon;
            this.Text = formCaptionText;
            this.settings_sw_tmp = this.formParent.settings_Sw;
            dBackup_MeasMax = this.settings_sw_tmp.MaxPower;
            dBackup_MeasMin = this.settings_sw_tmp.MinPower;
            dBackup_Offset = this.settings_sw_tmp.OffsetHighestAttenuation;
            // Text boxes start from the backups, so a rejected edit restores exactly what was
            // shown at open.
            this.textBoxMin.Text = this.formParent.printDouble(dBackup_MeasMin);
            this.textBoxMax.Text = this.formParent.printDouble(dBackup_MeasMax);
            // Offset is shown with 7 decimals, matching the rounding used when it is recomputed.
            this.textBoxAngularOffset.Text = this.formParent.printDouble(dBackup_Offset, CONST_DECIMAL_PLACES); // refresh

            // One units string feeds the two unit labels and the editable box;
            // textBoxMeasurementUnits_Leave keeps all three and the setting in step.
            this.labelMinUnits.Text = this.labelMaxUnits.Text = this.textBoxMeasurementUnits.Text = this.settings_sw_tmp.MeasurementUnitsText;

            // Jog buttons are shown only if the parent shows its own.
            this.btnBackward.Visible = this.btnForward.Visible = this.formParent.isJogButtonsVisible;

            // find if BigAperture - if so, check the big-aperture box
            if (this.settings_sw_tmp.StepsPerUnit == AttConstants.ATT_CONSTANTS.StepsPerUnit_USC_BigAperture)
            {
                // StepsPerUnit is matched against known constants to pick the initial checkbox
                // state.
                this.checkBoxBigApertureWp.Checked = true;
            }
            else if (this.settings_sw_tmp.StepsPerUnit == AttConstants.ATT_CONSTANTS.StepsPerUnit_USC_Default)
            {
                this.checkBoxBigApertureWp.Checked = false;
            }
            else if (this.settings_sw_tmp.StepsPerUnit == AttConstants.ATT_CONSTANTS.StepsPerUnit_STANDA_PowerXp)
            {
                // For the PowerXp scale the whole Step 2 group is disabled, so the aperture choice
                // cannot be changed.
                this.groupBox2.Enabled = false;
            }
            else if (isVersionDebug)
            { 
                // An unrecognised StepsPerUnit leaves the checkbox unchanged; only debug builds
                // report it.
                MessageBox.Show("Cannot recognize StepsPerUnit: " + this.formParent.printDouble(this.settings_sw_tmp.StepsPerUnit, CONST_DECIMAL_PLACES), "Error");                
            }

            this.checkBoxUseAbsoluteMeasUnits.Checked = this.settings_sw_tmp.UseAbsoluteMeasUnits;
            // The CheckedChanged handler is blocked here, so the Step 6 enable state is applied
            // directly; when absolute units are off, the whole group is disabled and then the
            // checkbox alone is re-enabled so the user can still turn the option on.
            if (this.settings_sw_tmp.UseAbsoluteMeasUnits)
            {
                D_FUNCTIONS.D_CONTROLS.EnableControls(true, this.groupBox5.Controls);
            }
            else
            {
                D_FUNCTIONS.D_CONTROLS.EnableControls(false, this.groupBox5.Controls);
                this.checkBoxUseAbsoluteMeasUnits.Enabled = true;
            }

            // Guard dropped before the button captions are set; nothing below raises a guarded
            // handler.
            bDoNotRunHandler = false; // unblock

            // Captions come from the first eight entries of ListCalibrationButtonNames, so the
            // list needs at least eight items; btnMove_Click later parses these captions as step
            // counts.
            b1.Text = this.settings_sw_tmp.ListCalibrationButtonNames[0].ToString();
            b2.Text = this.settings_sw_tmp.ListCalibrationButtonNames[1].ToString();
            b3.Text = this.settings_sw_tmp.ListCalibrationButtonNames[2].ToString();
            b4.Text = this.settings_sw_tmp.ListCalibrationButtonNames[3].ToString();
            b5.Text = this.settings_sw_tmp.ListCalibrationButtonNames[4].ToString();
            b6.Text = this.settings_sw_tmp.ListCalibrationButtonNames[5].ToString();
            b7.Text = this.settings_sw_tmp.ListCalibrationButtonNames[6].ToString();
            b8.Text = this.settings_sw_tmp.ListCalibrationButtonNames[7].ToString();

            // Records the offset in force when the form opened; this label is not updated
            // afterwards.
            this.labelOldOffset.Text = "Previous offset was " + Math.Round(this.settings_sw_tmp.OffsetHighestAttenuation, CONST_DECIMAL_PLACES).ToString() + " degrees.";

            // The parent converts one step to degrees; the result is rounded to 4 places and the
            // same text is put on all eight step buttons.
            String toolTipText0 = "Number on the buttons represents motor moving distance in steps and rotation direction.\r\n" +
                                "Calibration of motor step position is tied to min or max attenuation.\r\n" +
                                "Finding minimum power condition is usually more accurate.\r\n" +
                                "1 step = " + Math.Round(this.formParent.GetDegreesFromStepPosition(1, false), CONST_DECIMAL_PLACES - 3).ToString() + " degrees.";
            toolTip1.SetToolTip(this.b1, toolTipText0);
            toolTip1.SetToolTip(this.b2, toolTipText0);
            toolTip1.SetToolTip(this.b3, toolTipText0);
            toolTip1.SetToolTip(this.b4, toolTipText0);
            toolTip1.SetToolTip(this.b5, toolTipText0);
            toolTip1.SetToolTip(this.b6, toolTipText0);
            toolTip1.SetToolTip(this.b7, toolTipText0);
            toolTip1.SetToolTip(this.b8, toolTipText0);

            // Updated from here on by the parent's OnCoordinateRefreshed event
            this.currentStepPosition = this.formParent.controller.settings_Hw.Position;
            // The delegate is removed in FormClosing with a new instance for the same method and
            // target, which delegate equality treats as the same handler.
            this.formParent.OnCoordinateRefreshed += new FormWp.CoordinateRefreshedEventHandler(updateCoordText);
        }

        private void updateCoordText(int steps)
        {
            // Caches the position for the big-aperture zero check and shows it as steps plus
            // degrees to 3 places, e.g. 1200 steps gives "…1200 steps, d.ddd deg.".
            this.currentStepPosition = steps;
            this.labelStepPosition.Text = "Current waveplate rotator position is " + steps.ToString() +
            " steps, " + Math.Round(this.formParent.GetDegreesFromStepPosition(steps, false), 3).ToString("0.000") + " deg.";
        }

        private void disableControls()
        {
            // Disables every step group and the bottom buttons while a motion runs; each caller
            // then re-enables only the control that acts as Cancel.
            D_FUNCTIONS.D_CONTROLS.EnableControls(false, this.groupBox1.Controls);
            D_FUNCTIONS.D_CONTROLS.EnableControls(false, this.groupBox2.Controls);
            D_FUNCTIONS.D_CONTROLS.EnableControls(false, this.groupBox3.Controls);
            D_FUNCTIONS.D_CONTROLS.EnableControls(false, this.groupBox4.Controls);
            D_FUNCTIONS.D_CONTROLS.EnableControls(false, this.groupBox5.Controls);
            D_FUNCTIONS.D_CONTROLS.EnableControls(false, this.groupBox6.Controls);
            D_FUNCTIONS.D_CONTROLS.EnableControls(false, this.groupBox7.Controls);
            this.btnApply.Enabled = this.btnCancel.Enabled = this.btnOk.Enabled = false;
        }

        private void enableControls()
        {
            // Re-enables the step groups after a motion ends or is cancelled.
            D_FUNCTIONS.D_CONTROLS.EnableControls(true, this.groupBox1.Controls);
            D_FUNCTIONS.D_CONTROLS.EnableControls(true, this.groupBox2.Controls);
            D_FUNCTIONS.D_CONTROLS.EnableControls(true, this.groupBox3.Controls);
            D_FUNCTIONS.D_CONTROLS.EnableControls(true, this.groupBox4.Controls);
            // Step 6 is not blanket-enabled; the checkbox handler reapplies its rule, so the
            // fields stay disabled when absolute units are off. If bDoNotRunHandler is set at that
            // moment, that handler returns and the group stays as it was.
            this.checkBoxUseAbsoluteMeasUnits_CheckedChanged(this, new EventArgs());
            D_FUNCTIONS.D_CONTROLS.EnableControls(true, this.groupBox6.Controls);
            D_FUNCTIONS.D_CONTROLS.EnableControls(true, this.groupBox7.Controls);
            this.btnApply.Enabled = this.btnCancel.Enabled = this.btnOk.Enabled = true;
        }

        /// <summary>
        /// One button both starts homing and, while homing runs, cancels it.
        /// </summary>
        private void buttonGoToZero_Click(object sender, EventArgs e)
        {
            this.bIsHomingNeeded = true;

            // Cancel path: clearing the flag first makes loopDoHome stop polling and makes any
            // queued Invoke block skip the SetHome step.
            if (formParent.__IO_bIsHoming)
            {
                // cancel
                this.formParent.__IO_bIsHoming = false;
                this.formParent.controller.Stop();
                this.btnGoHome.Text = "GO";
                // Short pause (39 ms) after Stop before the controls are re-enabled.
                Thread.Sleep(39);
                this.enableControls();
                return;
            }            

            // Start homing
            this.formParent.__IO_bIsHoming = true;
            this.formParent.u8GoHomeStatus = FormWp.HOMING_STATUS_WP.GOING_TO_HW_ZP;
            this.btnGoHome.Text = "Cancel";            
            this.disableControls();
            // Everything is disabled except Step 1, whose button now reads "Cancel".
            D_FUNCTIONS.D_CONTROLS.EnableControls(true, this.groupBox1.Controls);

            this.formParent.controller.GotoZeroPosition();
            // The worker polls the controller while the UI thread stays free to receive the cancel
            // click.
            new Thread(this.loopDoHome) { Name = "Homing-calibration Thread" }.Start();
        }

        /// <summary>
        /// Polls every 39 ms until the controller reports STOP while homing is still flagged; for
        /// status GOING_TO_HW_ZP it sets home and restores the UI on the UI thread. Invoke waits
        /// for that block, so the flag is cleared only after it has run. Other statuses keep the
        /// loop polling.
        /// </summary>
        private void loopDoHome()
        {
            try
            {
                while (this.formParent.__IO_bIsHoming)
                {
                    Thread.Sleep(39);
                    // get status
                    if (this.formParent.controller.settings_Hw.RunState == UscController.RUN_STATES.STOP)
                    {
                        switch (this.formParent.u8GoHomeStatus)
                        {
                            case FormWp.HOMING_STATUS_WP.GOING_TO_HW_ZP:
                                this.Invoke(new EventHandler(delegate
                                {
                                    // Cancel runs on this thread too: once it has cleared the
                                    // flag, the stop it caused is not taken for the zero switch.
                                    if (!this.formParent.__IO_bIsHoming) return;
                                    this.formParent.controller.SetHome();
                                    this.btnGoHome.Text = "GO";
                                    MessageBox.Show("Homed successfully!");
                                    this.formParent.u8GoHomeStatus = FormWp.HOMING_STATUS_WP.NOT_HOMING;
                                    this.enableControls();
                                }));
                                this.formParent.__IO_bIsHoming = false;
                                return;
                        }
                    }
                }
            }
            catch
            {
                // Any exception, including one from Invoke or the controller, ends homing and
                // restores the button and controls.
                this.formParent.__IO_bIsHoming = false;
                this.Invoke(new EventHandler(delegate
                {
                    this.btnGoHome.Text = "GO";
                    this.enableControls();
                    MessageBox.Show("Error occured while homing!");
                }));
            }
        }

        /// <summary>
        /// Asks labelFocus, an empty label in Step 2, to take focus away from the text box being
        /// edited.
        /// </summary>
        private void RemoveFocus() { this.labelFocus.Focus(); }

        /// <summary>
        /// Enter commits the value: focus is moved with the guard up so guarded handlers skip, then
        /// the Leave logic is run explicitly.
        /// </summary>
        private void textBoxMin_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.bDoNotRunHandler) return;

            if (e.KeyCode.Equals(Keys.Enter))
            {   // if enter key is pressed
                this.bDoNotRunHandler = true;  // block
                this.RemoveFocus();
                this.bDoNotRunHandler = false;  // unblock
                this.textBoxMin_Leave(this, new EventArgs());
            }
        }

        /// <summary>
        /// Accepts a parsed minimum only if it is strictly below the number in textBoxMax; e.g.
        /// with max "10", "0.5" is stored in both the setting and the backup, while "12" is refused
        /// and the box reverts. With textBoxMax empty, a number is neither stored nor refused.
        /// </summary>
        private void textBoxMin_Leave(object sender, EventArgs e)
        {
            Double msr;
            // TryParse and Parse use the current thread culture.
            if (Double.TryParse(this.textBoxMin.Text, out msr))
            {
                if (this.textBoxMax.Text.Length > 0)
                {
                    if (msr < Double.Parse(this.textBoxMax.Text))
                    {
                        this.settings_sw_tmp.MinPower = msr;
                        this.dBackup_MeasMin = msr;
                    }
                    else
                    {
                        MessageBox.Show("Minimal measurement value must be lower then maximal measurement value", "Error");
                        this.textBoxMin.Text = this.formParent.printDouble(this.dBackup_MeasMin);
                    }
                }
            }
            else
            {
                MessageBox.Show("Enter numeric minimal measurement value", "Input format is wrong..");
                this.textBoxMin.Text = this.formParent.printDouble(this.dBackup_MeasMin);
            }            
        }

        /// <summary>
        /// Same Enter-to-commit sequence as textBoxMin_KeyDown.
        /// </summary>
        private void textBoxMax_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.bDoNotRunHandler) return;

            if (e.KeyCode.Equals(Keys.Enter))
            {   // if enter key is pressed
                this.bDoNotRunHandler = true;  // block
                this.RemoveFocus();
                this.bDoNotRunHandler = false;  // unblock
                this.textBoxMax_Leave(this, new EventArgs());
            }
        }

        /// <summary>
        /// Mirror of textBoxMin_Leave: a parsed maximum is stored only if strictly above
        /// textBoxMin, otherwise the box reverts to dBackup_MeasMax.
        /// </summary>
        private void textBoxMax_Leave(object sender, EventArgs e)
        {          
            Double msr;            
            if (Double.TryParse(this.textBoxMax.Text, out msr))
            {
                if (this.textBoxMin.Text.Length > 0)
                {
                    if (msr > Double.Parse(this.textBoxMin.Text))
                    {
                        this.settings_sw_tmp.MaxPower = msr;
                        this.dBackup_MeasMax = msr;
                    }
                    else
                    {
                        MessageBox.Show("Maximal measurement value must be higher then minimal measurement value", "Error");
                        this.textBoxMax.Text = this.formParent.printDouble(this.dBackup_MeasMax);
                    }
                }
            }
            else
            {  
                MessageBox.Show("Enter numeric maximal measurement value", "Input format is wrong..");
                this.textBoxMax.Text = this.formParent.printDouble(this.dBackup_MeasMax);
            }            
        }

        /// <summary>
        /// Same Enter-to-commit sequence as textBoxMin_KeyDown.
        /// </summary>
        private void textBoxAngularOffset_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.bDoNotRunHandler) return;

            if (e.KeyCode.Equals(Keys.Enter))
            {   // if enter key is pressed
                this.bDoNotRunHandler = true;  // block
                this.RemoveFocus();
                this.bDoNotRunHandler = false;  // unblock
                this.textBoxAngularOffset_Leave(this, new EventArgs());
            }
        }

        /// <summary>
        /// Only updates the working offset; it reaches the settings through Apply, OK or a
        /// drive-to-power button. Unparseable text is replaced by the rounded backup, and an
        /// unchanged value returns early.
        /// </summary>
        private void textBoxAngularOffset_Leave(object sender, EventArgs e)
        {
            if (this.bDoNotRunHandler) return;

            Double tmp;            
            if (Double.TryParse(this.textBoxAngularOffset.Text, out tmp))
            {
                if (tmp == dBackup_Offset)
                    return;

                this.dBackup_Offset = tmp;                
            }
            else
            {               
                this.textBoxAngularOffset.Text = Math.Round(this.dBackup_Offset, CONST_DECIMAL_PLACES).ToString();
            }            
        }

        /// <summary>
        /// Copies the working offset into the temporary settings, then makes them the parent's
        /// settings_Sw and sBack; the form stays open.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            this.settings_sw_tmp.OffsetHighestAttenuation = this.dBackup_Offset;
            this.formParent.settings_Sw = this.formParent.sBack = this.settings_sw_tmp;
            this.isCloseButtonClicked = true;
        }

        /// <summary>
        /// Writes the offset into settings_sw_tmp only and sets DialogResult to OK; unlike Apply it
        /// does not assign the parent's settings here.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        { 
            this.settings_sw_tmp.OffsetHighestAttenuation = this.dBackup_Offset;
            this.DialogResult = DialogResult.OK;
            this.isCloseButtonClicked = true;
        }

        private void btnMove_Click(object sender, EventArgs e)
        {
            try
            {
                // Captions come from ListCalibrationButtonNames as signed step counts; "-100"
                // requests a relative move of -100 steps. A caption that does not parse, or a
                // move that fails, is reported and the min/max choice is kept.
                int moveSteps = int.Parse(((Button)sender).Text); // get number from button text
                this.formParent.controller.MoveXRel(moveSteps); // move with button modifier            
            }
            catch (Exception ex) { MessageBox.Show(ex.Message, "Error:"); return; }
            // The rotator has moved, so any earlier min/max mark no longer matches its position
            // and both radio buttons are cleared.
            this.radioButtonMaximum.Checked = this.radioButtonMinimum.Checked = false;
        }

        /// <summary>
        /// If homing or a drive move is running, clearing both flags makes the worker loops exit
        /// before the motor is stopped. The coordinate handler is then removed, and a final Stop is
        /// sent with any error ignored.
        /// </summary>
        private void FormCalibration_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.formParent.__IO_bIsHoming || this.formParent.__IO_bIsRunnigAsync)
            {
                this.formParent.__IO_bIsHoming = false;
                this.formParent.__IO_bIsRunnigAsync = false;
                this.formParent.controller.Stop(); // stop next command
                Thread.Sleep(39);
            }
            this.formParent.OnCoordinateRefreshed -= new FormWp.CoordinateRefreshedEventHandler(updateCoordText);
            
            try
            {
                this.formParent.controller.Stop(); // force stop motor            
            }
            catch { }
        }

        /// <summary>
        /// Closes without writing the working offset. Min/max, units, absolute-units and
        /// StepsPerUnit edits were already written when they were made, so they remain.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.isCloseButtonClicked = true;
            this.Close();            
        }

        // btnForward MouseDown event handler
        private void btnForward_MouseDown(object sender, MouseEventArgs e)
        {
            // force clear radio buttons
            this.radioButtonMaximum.Checked = this.radioButtonMinimum.Checked = false;
            // Jogging from this form lifts the parent's jog restriction before starting the
            // continuous move.
            this.formParent.jogRestriction.JogMode = FormWp.JOG_MODE.NO_RESTRICTIONS;
            this.formParent.JogForward();
        }

        // btnForward MouseUp event handler
        private void btnForward_MouseUp(object sender, MouseEventArgs e)
        {
            // Release is passed to the parent's own MouseUp handler with a synthetic left-button
            // event, so the parent ends the jog it started.
            this.formParent.btnForward_MouseUp(this, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1));
        }

        // btnBackward MouseDown event handler
        private void btnBackward_MouseDown(object sender, MouseEventArgs e)
        {
            // force clear radio buttons
            this.radioButtonMaximum.Checked = this.radioButtonMinimum.Checked = false;
            // Same as forward: lift the restriction, then start the continuous backward jog.
            this.formParent.jogRestriction.JogMode = FormWp.JOG_MODE.NO_RESTRICTIONS;
            this.formParent.JogBackward();
        }

        // btnBackward MouseUp event handler
        private void btnBackward_MouseUp(object sender, MouseEventArgs e)
        {
            // Passes the release to the parent's backward MouseUp handler, as for forward.
            this.formParent.btnBackward_MouseUp(this, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1));
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
           // Stops any step, jog or drive move in progress.
           this.formParent.controller.Stop();
        }

        /// <summary>
        /// Marks the current hardware angle as highest attenuation: offset =
        /// CONST_DEGREES_AT_HIGHEST_ATTENUATION − angleHw. E.g. with angleHw 12.5 the offset
        /// becomes that constant minus 12.5, shown to 7 places.
        /// </summary>
        private void radioButtonMinimum_Click(object sender, EventArgs e)
        {
            if (this.bDoNotRunHandler) return;

            this.bDoNotRunHandler = true; // block
            this.radioButtonMaximum.Checked = false;  // (protection for "click" event)
            this.bDoNotRunHandler = false; // unblock

            dBackup_Offset = FormWp.CONST_DEGREES_AT_HIGHEST_ATTENUATION - this.formParent.angleHw;
            this.textBoxAngularOffset.Text = Math.Round(this.dBackup_Offset, CONST_DECIMAL_PLACES).ToString();
        }

        /// <summary>
        /// Marks the current angle as lowest attenuation: offset =
        /// CONST_DEGREES_AT_LOWEST_ATTENUATION − angleHw.
        /// </summary>
        private void radioButtonMaximum_Click(object sender, EventArgs e)
        {
            if (this.bDoNotRunHandler) return;

            this.bDoNotRunHandler = true; // block
            this.radioButtonMinimum.Checked = false;  // (protection for "click" event)
            this.bDoNotRunHandler = false; // unblock

            dBackup_Offset = FormWp.CONST_DEGREES_AT_LOWEST_ATTENUATION - this.formParent.angleHw;
            this.textBoxAngularOffset.Text = Math.Round(this.dBackup_Offset, CONST_DECIMAL_PLACES).ToString();
        }

        /// <summary>
        /// Also called from enableControls to reapply the Step 6 rule. When unchecked, the group is
        /// disabled and only the checkbox is re-enabled; either way UseAbsoluteMeasUnits is written
        /// at once.
        /// </summary>
        private void checkBoxUseAbsoluteMeasUnits_CheckedChanged(object sender, EventArgs e)
        {
            if (this.bDoNotRunHandler) return;
            this.RemoveFocus();

            if (this.checkBoxUseAbsoluteMeasUnits.Checked)
            {
                D_FUNCTIONS.D_CONTROLS.EnableControls(true, this.groupBox5.Controls);
                this.settings_sw_tmp.UseAbsoluteMeasUnits = true;
            }
            else
            {
                D_FUNCTIONS.D_CONTROLS.EnableControls(false, this.groupBox5.Controls);
                this.settings_sw_tmp.UseAbsoluteMeasUnits = false;
                this.checkBoxUseAbsoluteMeasUnits.Enabled = true;
            }
        }

        private void textBoxMeasurementUnits_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.bDoNotRunHandler) return;

            if (e.KeyCode.Equals(Keys.Enter))
            {   // if enter key is pressed
                this.bDoNotRunHandler = true;  // block
                this.RemoveFocus();
                this.bDoNotRunHandler = false;  // unblock
                this.textBoxMeasurementUnits_Leave(this, new EventArgs());
            }
        }

        /// <summary>
        /// Copies the units text, unvalidated and possibly empty, into both labels and the setting.
        /// </summary>
        private void textBoxMeasurementUnits_Leave(object sender, EventArgs e)
        {
            this.labelMinUnits.Text = this.labelMaxUnits.Text = this.settings_sw_tmp.MeasurementUnitsText = this.textBoxMeasurementUnits.Text;
        }

        /// <summary>
        /// Changing the aperture alters the step scale, so it is allowed only at 0 steps. Otherwise
        /// the checkbox is flipped back with the guard up so this handler does not run again.
        /// </summary>
        private void checkBoxBigApertureWp_CheckedChanged(object sender, EventArgs e)
        {
            if (this.bDoNotRunHandler) return;

            // force clear radio buttons
            this.radioButtonMaximum.Checked = this.radioButtonMinimum.Checked = false;

            // currentStepPosition starts at the controller's last read position and is updated by
            // OnCoordinateRefreshed.
            if (this.currentStepPosition != 0) // If not hardware zero position, shows error box.
            {
                // If not in home position, show message.
                MessageBox.Show("In order to change this setting, waveplate rotator must be at hardware home position (0 steps). Please execute \"Step 1.\" and try again.", "Please go to zero position first!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.bDoNotRunHandler = true;
                this.checkBoxBigApertureWp.Checked = !this.checkBoxBigApertureWp.Checked;
                this.bDoNotRunHandler = false;
                return;
            }

            // Past the zero check, the new scale is written straight into the parent's settings_Sw
            // as well as the temporary copy, so it applies even if the form is cancelled.
            this.bIsHomingNeeded = true;

            // If the controller reports IsStanda, the PowerXp scale is used whatever the checkbox
            // says.
            if (this.formParent.controller.IsStanda)
            { 
                this.formParent.settings_Sw.StepsPerUnit = settings_sw_tmp.StepsPerUnit = AttConstants.ATT_CONSTANTS.StepsPerUnit_STANDA_PowerXp;
            }
            else
            {
                // update StepsPerUnit settings
                if (this.checkBoxBigApertureWp.Checked)
                    this.formParent.settings_Sw.StepsPerUnit = settings_sw_tmp.StepsPerUnit = AttConstants.ATT_CONSTANTS.StepsPerUnit_USC_BigAperture;
                else
                    this.formParent.settings_Sw.StepsPerUnit = settings_sw_tmp.StepsPerUnit = AttConstants.ATT_CONSTANTS.StepsPerUnit_USC_Default;
            }
            // The degrees-per-step value depends on the scale just set, so the step button
            // tooltips are rebuilt.
            String toolTipText0 = "Number on the buttons represents motor moving distance in steps and rotation direction.\r\n" +
                                "Calibration of motor step position is tied to min or max attenuation.\r\n" +
                                "1 step = " + Math.Round(this.formParent.GetDegreesFromStepPosition(1, false), CONST_DECIMAL_PLACES-3).ToString() + " degrees.";
            toolTip1.SetToolTip(this.b1, toolTipText0);
            toolTip1.SetToolTip(this.b2, toolTipText0);
            toolTip1.SetToolTip(this.b3, toolTipText0);
            toolTip1.SetToolTip(this.b4, toolTipText0);
            toolTip1.SetToolTip(this.b5, toolTipText0);
            toolTip1.SetToolTip(this.b6, toolTipText0);
            toolTip1.SetToolTip(this.b7, toolTipText0);
            toolTip1.SetToolTip(this.b8, toolTipText0);
        }

        /// <summary>
        /// One button starts the move and, while any drive move runs, cancels it.
        /// </summary>
        private void btnDriveToMaxPower_Click(object sender, EventArgs e)
        {
            this.bIsHomingNeeded = true;

            if (this.formParent.__IO_bIsRunnigAsync)
            {
                // cancel
                this.formParent.__IO_bIsRunnigAsync = false;
                this.formParent.controller.Stop();
                this.btnDriveToMaxPower.Text = "Drive to maximum power";
                Thread.Sleep(39);
                this.enableControls();
                return;
            }

            // Start moving
            this.formParent.__IO_bIsRunnigAsync = true;
            this.btnDriveToMaxPower.Text = "Cancel";
            this.disableControls();
            // Only this button stays enabled, now captioned "Cancel".
            this.btnDriveToMaxPower.Enabled = true;

            // Pushes the working offset into the parent first, so the target step computed by
            // GetStepPositionFromRatio (ratio 1 here, 0 for minimum) uses the offset being tested.
            this.formParent.settings_Sw.OffsetHighestAttenuation = this.dBackup_Offset;
		    this.formParent.controller.MoveXAbs(this.formParent.GetStepPositionFromRatio(1, true));
            new Thread(this.loopMoveAsync) { Name = "MoveAsync Thread" }.Start();
        }

        /// <summary>
        /// Shared by both drive buttons: polls every 39 ms until the controller reports STOP, then
        /// resets both captions and re-enables the controls before clearing the flag. A cancel that
        /// clears the flag ends the loop without touching the UI.
        /// </summary>
        private void loopMoveAsync()
        {
            try
            {
                while (this.formParent.__IO_bIsRunnigAsync)
                {
                    Thread.Sleep(39);
                    // get status
                    if (this.formParent.controller.settings_Hw.RunState == UscController.RUN_STATES.STOP)
                    {
                        this.Invoke(new EventHandler(delegate
                        {
                            this.btnDriveToMaxPower.Text = "Drive to maximum power";
                            this.btnDriveToMinPower.Text = "Drive to minimum power";
                            this.enableControls();
                        }));
                        this.formParent.__IO_bIsRunnigAsync = false;
                        return;
                    }
                }
            }
            catch
            {
                // On any exception the flag is cleared and the UI is restored before the error is
                // shown.
                this.formParent.__IO_bIsRunnigAsync = false;
                this.Invoke(new EventHandler(delegate
                {
                    this.btnDriveToMaxPower.Text = "Drive to maximum power";
                    this.btnDriveToMinPower.Text = "Drive to minimum power";
                    this.enableControls();
                    MessageBox.Show("Error occured while setting position!");
                }));
            }              
        }

        /// <summary>
        /// Mirror of btnDriveToMaxPower_Click with ratio 0 as the target.
        /// </summary>
        private void btnDriveToMinPower_Click(object sender, EventArgs e)
        {
            this.bIsHomingNeeded = true;

            if (this.formParent.__IO_bIsRunnigAsync)
            {
                // cancel
                this.formParent.__IO_bIsRunnigAsync = false;
                this.formParent.controller.Stop();
                this.btnDriveToMinPower.Text = "Drive to minimum power";
                Thread.Sleep(39);
                this.enableControls();
                return;
            }

            // Start moving
            this.formParent.__IO_bIsRunnigAsync = true;
            this.btnDriveToMinPower.Text = "Cancel";
            this.disableControls();
            this.btnDriveToMinPower.Enabled = true;

            // Same as the maximum case: the offset under test goes to the parent before the target
            // is computed.
            this.formParent.settings_Sw.OffsetHighestAttenuation = this.dBackup_Offset;
            this.formParent.controller.MoveXAbs(this.formParent.GetStepPositionFromRatio(0, true));
            new Thread(this.loopMoveAsync) { Name = "MoveAsync Thread" }.Start();
        }
    }
}
