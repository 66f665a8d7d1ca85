/*
 * Shows a stepper controller's motor settings in a form and sends every edit straight to the
 * controller object. The constructor fills the resolution list and limit labels, and the Load
 * event runs InitGui. InitGui downloads the settings, picks one of three layouts, copies the
 * values into the controls and stores backup copies. Change handlers then call the matching
 * controller setter. The static bDoNotRunHandler flag stops handlers from sending while the code
 * itself is setting control values. Current sliders are sent through a 20 ms timer rather than on
 * each Scroll event, and Write Settings asks the controller to keep what has been sent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using D_FUNCTIONS;

namespace WattPilot
{
    public partial class FormSettings_v26 : Form
    {
        private UscController controller;
        /// <summary>
        /// While true, every change handler returns at once. InitGui and the Leave handlers set it
        /// before they assign control values, so those assignments do not cause writes or
        /// recursion. Because the field is static, all instances of this form share the one flag.
        /// </summary>
        private static bool bDoNotRunHandler = false;
        /// <summary>
        /// The last speed, frequency, ramp and current values that were loaded or sent. Handlers
        /// compare new input with these to skip writes that would change nothing, and they restore
        /// a control from them when its input is out of range.
        /// </summary>
        private UInt16 u16_Backup_Speed;
        private decimal d_Back_Frequency;
        private byte b_Backup_Decc;
        private byte b_Backup_Acc;
        private byte b_Backup_ws;
        private byte b_Backup_wm;
        private byte b_Backup_wt;
        /// <summary>
        /// Set to true whenever the resolution is changed from the combo box. This form never
        /// clears it, so the code that owns the form reads it after the form closes.
        /// </summary>
        public bool bIsHomingNeeded = false;
        private bool isVersionForDebug;
        /// <summary>
        /// When false, the form is not meant to be seen. The Load event makes it invisible, and the
        /// public Load default and Load optimized methods write to the controller directly.
        /// </summary>
        private bool bShowWindow = true;

        /// <summary>
        /// Only builds the controls and static text here; no settings are read from the controller
        /// until the Load event calls InitGui.
        /// </summary>
        public FormSettings_v26(UscController controllerToConfigure, FormWp.Settings_Sw initialSettings, bool versionDebug, bool showWindow)
        {
            InitializeComponent();
            if (!showWindow)
            {
                this.ShowInTaskbar = false;
            }

            D_APPINFO.setCultureInfoForThread();
            
            this.Icon = ResourcesGlobal.ResourcesGlobal.IcoMain;

            isVersionForDebug = versionDebug;
            this.bShowWindow = showWindow;
            this.controller = controllerToConfigure;
            this.Text = "Motor settings for " + controller.SerialNumber;

            FormWp.Settings_Sw s = initialSettings;
            
            // The five entries must stay in the order Full, Half, Quarter, Eighth, Sixteenth,
            // because SelectedIndex2Resolution and Resolution2SelectedIndex map indexes 0..4 in
            // that order. Each entry shows UnitsPerStep divided by 1, 2, 4, 8 or 16, rounded to
            // four places. For example, 1.8 gives 1.8000, 0.9000, 0.4500, 0.2250 and 0.1125.
            comboBox_Resolution.Items.AddRange(new object[5]
            {
                "1/1 - Full Steps ("+Math.Round(s.UnitsPerStep,4).ToString("0.0000")+" deg/Step)",
                "1/2 - Half Steps ("+Math.Round(s.UnitsPerStep/2,4).ToString("0.0000")+" deg/Step)",
                "1/4 - Quarter Steps ("+Math.Round(s.UnitsPerStep/4,4).ToString("0.0000")+" deg/Step)",
                "1/8 - Eighth Steps ("+Math.Round(s.UnitsPerStep/8,4).ToString("0.0000")+" deg/Step)",
                "1/16 - Sixteenth Steps ("+Math.Round(s.UnitsPerStep/16,4).ToString("0.0000")+" deg/Step)"
            });

            // The frequency limits are derived from the speed limits 1 and 64000 through the
            // controller's conversion, so the two labels always describe the same range.
            labelText_FreqLimits.Text = "(" + controller.GetFrequencyFromSpeed(1).ToString("#.#") + ".." + controller.GetFrequencyFromSpeed(64000).ToString("#.#") + "Hz)";
            labelText_SpeedLimits.Text = "(" + 1.ToString() + " .. " + 64000.ToString() + ")";                                   
        }

        /// <summary>
        /// Only for debugging
        /// </summary>
        void arrangeControls_DEBUG()
        {
            // The widest layout: it shows the step-dir current slider and the serial-number
            // button, and it enables the current group without asking for the passphrase.
            this.groupBoxGeneralSettings.Location = new System.Drawing.Point(3, 4);
            this.groupBoxGeneralSettings.Size = new System.Drawing.Size(268, 291);

            this.groupBoxTtlStepDirSettings.Location = new System.Drawing.Point(275, 232);
            this.groupBoxTtlStepDirSettings.Size = new System.Drawing.Size(252, 63);

            this.groupBoxCurrent.Location = new System.Drawing.Point(275, 4);
            this.groupBoxCurrent.Size = new System.Drawing.Size(252, 226);
            this.trackBarTTL.Visible = this.labelStepDirCurrent.Visible = this.button1.Visible = true;

            this.btn_ReadSettings.Location = new System.Drawing.Point(161, 300);
            this.btn_SaveSettings.Location = new System.Drawing.Point(12, 300);


            this.Size = new System.Drawing.Size(536, 361);

            D_CONTROLS.EnableControls(true, groupBoxCurrent.Controls);
            this.trackBarTTL.Enabled = true;
        }

        void arrangeControls_LEGACY()
        {
            // Like the normal layout, but with a taller current group that shows the step-dir
            // current slider and label, and with both buttons moved below the groups.
            this.groupBoxGeneralSettings.Location = new System.Drawing.Point(3, 4);
            this.groupBoxGeneralSettings.Size = new System.Drawing.Size(268, 130);
            
            this.groupBoxTtlStepDirSettings.Location = new System.Drawing.Point(3, 137);            
            this.groupBoxTtlStepDirSettings.Size = new System.Drawing.Size(268, 63);

            this.groupBoxCurrent.Location = new System.Drawing.Point(275, 4);
            this.groupBoxCurrent.Size = new System.Drawing.Size(252, 226);
            this.trackBarTTL.Visible = this.labelStepDirCurrent.Visible = true;

            this.btn_ReadSettings.Location = new System.Drawing.Point(161, 205);
            this.btn_SaveSettings.Location = new System.Drawing.Point(12, 205);           
            

            this.Size = new System.Drawing.Size(536,267);
        }

        void arrangeControls_NORMAL()
        {
            // The compact layout: it hides the step-dir current slider and label and places the
            // Read and Write buttons beside the current group.
            this.groupBoxGeneralSettings.Location = new System.Drawing.Point(3, 4);
            this.groupBoxGeneralSettings.Size = new System.Drawing.Size(268, 130);

            this.groupBoxTtlStepDirSettings.Location = new System.Drawing.Point(3, 141);
            this.groupBoxTtlStepDirSettings.Size = new System.Drawing.Size(268, 63);

            this.groupBoxCurrent.Location = new System.Drawing.Point(275, 4);
            this.groupBoxCurrent.Size = new System.Drawing.Size(252, 172);
            this.trackBarTTL.Visible = this.labelStepDirCurrent.Visible = false;

            this.btn_ReadSettings.Location = new System.Drawing.Point(426, 179);
            this.btn_SaveSettings.Location = new System.Drawing.Point(277, 179);

            this.Size = new System.Drawing.Size(536,241);
        }



        private void InitGui()
        {
            // Raise the flag first, so that every control assignment below only updates the
            // display and sends nothing back to the controller.
            bDoNotRunHandler = true;
            // If the download fails, the controls keep their previous state, so on first load they
            // stay disabled. The flag is cleared before returning so that later user edits still
            // work.
            if (!controller.DownloadSettings_pc_UscParameters_Main())
            {
                bDoNotRunHandler = false;
                return; //didn't update controls...
            }
            UscController.UscParameters_Main u = controller.settings_Hw.mainSett;

            bool isLoadedIncorrectSettings = false;

            // These two groups are enabled only once a download has succeeded. The current group
            // stays locked unless the checks further down unlock it.
            D_CONTROLS.EnableControls(true, groupBoxGeneralSettings.Controls);
            D_CONTROLS.EnableControls(true, groupBoxTtlStepDirSettings.Controls);
            btn_SaveSettings.Enabled = btn_ReadSettings.Enabled = true;
            
            // Debug mode always wins. Otherwise the normal layout needs firmware version 6 or
            // higher and one of the two serial prefixes. Every other controller gets the legacy
            // layout.
            if (isVersionForDebug) //develop version
            {
                arrangeControls_DEBUG();
            }
            else if (controller.settings_Hw.FirmwareVersion >= 6 && (controller.SerialNumber.StartsWith("6ATT") || controller.SerialNumber.StartsWith("5ATT")))
            {
                arrangeControls_NORMAL();
            }
            else
            {
                arrangeControls_LEGACY();
            }

            //resolution
            switch (u.resolution)
            {
                case STEPPER_COMMON.RESOLUTIONS.FULL:
                    comboBox_Resolution.SelectedIndex = 0;
                    break;
                case STEPPER_COMMON.RESOLUTIONS.HALF:
                    comboBox_Resolution.SelectedIndex = 1;
                    break;
                case STEPPER_COMMON.RESOLUTIONS.QUARTER:
                    comboBox_Resolution.SelectedIndex = 2;
                    break;
                case STEPPER_COMMON.RESOLUTIONS.EIGHT:
                    comboBox_Resolution.SelectedIndex = 3;
                    break;
                case STEPPER_COMMON.RESOLUTIONS.SIXTEEN:
                    comboBox_Resolution.SelectedIndex = 4;
                    break;
                // An unknown stored resolution is shown as Half in red, and Half is also sent to
                // the controller, so saving would store a valid value.
                default:
                    comboBox_Resolution.SelectedIndex = 1;
                    comboBox_Resolution.ForeColor = Color.Red;
                    controller.SetSettings_r_Resolution(STEPPER_COMMON.RESOLUTIONS.HALF);                    
                    isLoadedIncorrectSettings = true;
                    break;
            }

            //speed
            if (u.speed >= 1 && u.speed <= 64000)
            {
                numeric_Speed.Value = u.speed;
            }
            else
            {
                // An out-of-range stored speed is replaced by 55000. The settings are read from
                // the controller object again so that the control shows the speed it now holds.
                controller.SetSpeed(55000);
                u = controller.settings_Hw.mainSett;
                this.numeric_Speed.Value = u.speed;
                this.numeric_Speed.ForeColor = Color.Red;
                isLoadedIncorrectSettings = true;
            }
            // The frequency box is always derived from the speed, and both backups are taken here.
            // The Leave handlers use these backups to detect real edits.
            numeric_Frequency.Value = (decimal)controller.GetFrequencyFromSpeed(u.speed);
            d_Back_Frequency = numeric_Frequency.Value;
            this.u16_Backup_Speed = u.speed;

            //acceleration
            this.numericAcceleration.Value = u.accel;
            // Setting Checked here raises CheckedChanged, but that handler returns because the
            // flag is set. Without the flag, the handler would send a new ramp value and call
            // InitGui again. A nonzero ramp value ticks the box and zero clears it.
            this.b_Backup_Acc = u.accel;
            if (b_Backup_Acc != 0)
            {
                checkBoxAcceleration.Checked = true;
            }
            else if (b_Backup_Acc == 0)
            {
                checkBoxAcceleration.Checked = false;
            }
            //deceleration
            this.numericDeceleration.Value = u.decel;
            this.b_Backup_Decc = u.decel;
            if (b_Backup_Decc != 0)
            {
                checkBoxDeceleration.Checked = true;
            }
            else if (b_Backup_Decc == 0)
            {
                checkBoxDeceleration.Checked = false;
            }



            // Items 0 and 1 of the enable and direction combo boxes are Enabled/Disabled and
            // ClockWise/CounterClockWise, so true maps to index 0. Each combo box can be used only
            // while its override box is ticked.
            checkBox_En.Checked = u.enableMotor;
            checkBoxZpReportU.Checked = u.zpReportCoordinateU;
            checkBoxZpResetU.Checked = u.zpResetStepsU;
            
            if (u.enableT)
                comboBoxEnValue.SelectedIndex = 0;
            else
                comboBoxEnValue.SelectedIndex = 1;
            checkBoxSoftwareEnable.Checked = u.softwareEnableT;
            if (checkBoxSoftwareEnable.Checked)
                comboBoxEnValue.Enabled = true;
            else
                comboBoxEnValue.Enabled = false;

            if (u.dirT)
                comboBoxDirValue.SelectedIndex = 0;
            else
                comboBoxDirValue.SelectedIndex = 1;
            checkBoxSoftwareDirInput.Checked = u.softwareDirT;
            if (checkBoxSoftwareDirInput.Checked)
                comboBoxDirValue.Enabled = true;
            else
                comboBoxDirValue.Enabled = false;
            
            // Setting Value in code does not raise Scroll, so the Scroll handlers are called
            // directly to refresh the ampere labels. The backups are assigned first, so the timer
            // tick they start finds nothing changed and sends nothing.
            trackBar_Wm.Value = b_Backup_wm = u.pwm_motion;
            trackBarWm_Scroll(this, new EventArgs());

            trackBar_Ws.Value = b_Backup_ws = u.pwm_standby;
            trackBar_Ws_Scroll(this, new EventArgs());

            trackBarTTL.Value = b_Backup_wt = u.pwm_ttl;
            trackBarTTL_Scroll(this, new EventArgs());

            maskedTextBoxPassword.Enabled = true;
            labelPassword.Enabled = true;

            // The current sliders unlock without the passphrase only when any of the stored
            // motion, standby or step-dir values differs from 114, 36 and 114, the same values the
            // two Load buttons write.
            if (u.pwm_motion != 114 || u.pwm_standby != 36 || u.pwm_ttl != 114)
            {
                D_CONTROLS.EnableControls(true, groupBoxCurrent.Controls);
                trackBarTTL.Enabled = true;
            }

            if (isLoadedIncorrectSettings)
            {
                MessageBox.Show("Controller settings are corrupt (Red values), default settings loaded. Press \"Save Settings\" button to save them permanently.", "Controller memory is corrupt");
            }

            // Clear the flag only after all controls are set, so that user edits from this point
            // on reach the controller.
            bDoNotRunHandler = false;
        }

        private void buttonReadSettings_Click(object sender, EventArgs e)
        {
            this.InitGui();
        }

        private void RemoveFocus()
        {
            // The focus target is an empty, zero-width label. Moving focus to it makes a focused
            // numeric box raise its Leave event.
            labelFocus.Focus();
        }

        public void buttonsaveSettings_Click(object sender, EventArgs e)
        {
            // Only asks the controller to store what has been sent already. Each edit was sent
            // when it was made, not at this point.
            this.controller.SaveSettings();
        }

        private void FormSettings_Load(object sender, EventArgs e)
        {
            // A hidden form is minimized, kept off the taskbar and made fully transparent, but it
            // still loads the settings so that its public methods can work.
            if (!bShowWindow)
            {
                this.WindowState = FormWindowState.Minimized;
                this.ShowInTaskbar = false;
                this.Opacity = 0;
            }

            this.InitGui();
        }

        private void numericSpeed_Leave(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            // Runs on Leave and, through BeginInvoke, after each value change. Returns early when
            // the value equals the backup, so repeated calls send nothing.
            UInt16 newValue = (UInt16)(numeric_Speed.Value);

            if (newValue == u16_Backup_Speed)
                return;


            if (newValue <= 64000 && newValue >= 1)
            {
                this.u16_Backup_Speed = newValue;
                // The flag keeps the frequency assignment from queuing the frequency handler. The
                // frequency is taken from the new speed, and only then is the speed sent.
                bDoNotRunHandler = true;
                this.numeric_Frequency.Value = (decimal)(controller.GetFrequencyFromSpeed(newValue));
                d_Back_Frequency = this.numeric_Frequency.Value;
                this.controller.SetSpeed(newValue);
                bDoNotRunHandler = false;
            }
            else
            {
                // Out-of-range input puts the last accepted speed back without sending anything,
                // then tells the user the allowed range.
                bDoNotRunHandler = true;
                numeric_Speed.Value = u16_Backup_Speed;
                bDoNotRunHandler = false;
                MessageBox.Show("Speed must be in range "+1.ToString()+" .. "+64000.ToString()+".");
            }
        }

        //resolution

        private STEPPER_COMMON.RESOLUTIONS SelectedIndex2Resolution()
        {
            // Maps combo box indexes 0..4 to resolutions. Any other index, including -1 when
            // nothing is selected, gives Half.
            STEPPER_COMMON.RESOLUTIONS newRes = STEPPER_COMMON.RESOLUTIONS.FULL;
            switch (comboBox_Resolution.SelectedIndex)
            {
                case 0:
                    newRes = STEPPER_COMMON.RESOLUTIONS.FULL;
                    break;
                case 1:
                    newRes = STEPPER_COMMON.RESOLUTIONS.HALF;
                    break;
                case 2:
                    newRes = STEPPER_COMMON.RESOLUTIONS.QUARTER;
                    break;
                case 3:
                    newRes = STEPPER_COMMON.RESOLUTIONS.EIGHT;
                    break;
                case 4:
                    newRes = STEPPER_COMMON.RESOLUTIONS.SIXTEEN;
                    break;
                default:
                    newRes = STEPPER_COMMON.RESOLUTIONS.HALF;
                    break;
            }
            return newRes;
        }

        private int Resolution2SelectedIndex(STEPPER_COMMON.RESOLUTIONS r)
        {
            switch (r)
            {
                case STEPPER_COMMON.RESOLUTIONS.FULL:
                    return 0;

                case STEPPER_COMMON.RESOLUTIONS.HALF:
                    return 1;

                case STEPPER_COMMON.RESOLUTIONS.QUARTER:
                    return 2;

                case STEPPER_COMMON.RESOLUTIONS.EIGHT:
                    return 3;

                case STEPPER_COMMON.RESOLUTIONS.SIXTEEN:
                    return 4;

                // Resolutions outside the five listed ones map to index 1, which shows Half, the
                // same fallback InitGui uses.
                default :
                    return 1;
            }
        }

        private void comboBox_Resolution_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            // Sends the new resolution at once and marks that homing is needed; nothing here
            // changes the speed or frequency shown.
            this.controller.SetSettings_r_Resolution(SelectedIndex2Resolution());
            bIsHomingNeeded = true;
        }

        //frequency
        private void numeric_Frequency_Leave(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            // Converts the typed frequency to a speed. If rounding maps the frequency back onto
            // the current speed, the speed is moved one step in the direction the user moved. For
            // example, with speed 1000, a small rise that still converts to 1000 becomes 1001, so
            // the edit always has an effect.
            decimal newFreq = numeric_Frequency.Value;

            if (newFreq == d_Back_Frequency)
                return;
            UInt16 newSpeed = this.controller.GetSpeedFromFrequency((double)newFreq);

            if (newFreq > d_Back_Frequency)
            {
                if (newSpeed == u16_Backup_Speed)
                    newSpeed++;
            }
            else
            {
                if (newSpeed == u16_Backup_Speed)
                    newSpeed--;
            }
            // After the nudge, the speed must still be within 1..64000. The frequency box is then
            // snapped to the exact frequency of that speed, and the speed box is updated to match.
            if(newSpeed <=64000 && newSpeed >= 1)
            {
                this.u16_Backup_Speed = newSpeed;
                bDoNotRunHandler = true;
                this.numeric_Frequency.Value = (decimal)controller.GetFrequencyFromSpeed(newSpeed);
                d_Back_Frequency = this.numeric_Frequency.Value;
                this.numeric_Speed.Value = newSpeed;
                this.controller.SetSpeed(newSpeed);
                bDoNotRunHandler = false;
            }
            else
            {
                // Out-of-range input puts back the frequency of the last accepted speed, and the
                // message is built from the same limits as the label.
                bDoNotRunHandler = true;
                this.numeric_Frequency.Value = (decimal)controller.GetFrequencyFromSpeed(this.u16_Backup_Speed);
                bDoNotRunHandler = false;
                MessageBox.Show("Frequency must be in range "+this.controller.GetFrequencyFromSpeed(1).ToString("#.#")+"Hz .. "+this.controller.GetFrequencyFromSpeed(64000).ToString("#.#")+"Hz.");
            }         
          
        }

        private void timer_Trackbars_Tick(object sender, EventArgs e)
        {
            // The tick stops the timer first, so it runs once per burst of Scroll events. It then
            // sends only the sliders whose values differ from their backups. Scrolling therefore
            // sends at most one value per slider in each 20 ms interval, not one for every slider
            // movement.
            this.timer_Trackbars.Enabled = false;
            if (bDoNotRunHandler)
                return;
            byte newWmCurrent = (byte)trackBar_Wm.Value;
            byte newWsCurrent = (byte)trackBar_Ws.Value;
            byte newTTLCurrent = (byte)trackBarTTL.Value;

            if (newWmCurrent != b_Backup_wm)
            {
                this.controller.SetMotionPower(newWmCurrent);
                b_Backup_wm = newWmCurrent;
            }
            if (newWsCurrent != b_Backup_ws)
            {
                this.controller.SetStandbyPower(newWsCurrent);
                b_Backup_ws = newWsCurrent;
            }
            if (newTTLCurrent != b_Backup_wt)
            {
                this.controller.SetTtlPower(newTTLCurrent);
                b_Backup_wt = newTTLCurrent;
            }
        }

        private void trackBarWm_Scroll(object sender, EventArgs e)
        {
            // Only refreshes the ampere label and starts the timer. The tick does the actual
            // write.
            labelMotionCurrent.Text = "Motion Current: " + controller.GetCurrentFromPwm(trackBar_Wm.Value, true).ToString("#0.00") + " A";
            timer_Trackbars.Enabled = true;
        }

        private void trackBar_Ws_Scroll(object sender, EventArgs e)
        {
            labelStandByCurrent.Text = "Standby Current: " + controller.GetCurrentFromPwm(trackBar_Ws.Value, true).ToString("#0.00") + " A";
            timer_Trackbars.Enabled = true;
        }      

        private void numeric_Frequency_ValueChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            // Queues the Leave logic on the message loop instead of running it inside this event,
            // so the numeric box finishes its own update first. The Leave handler's backup check
            // makes running it again harmless.
            this.BeginInvoke(new MethodInvoker(deferredFrequencyLeave));
        }
        void deferredFrequencyLeave()
        {
            this.numeric_Frequency_Leave(this, new EventArgs());
        }
        void deferredSpeedLeave()
        {
            this.numericSpeed_Leave(this, new EventArgs());
        }
        private void numeric_Speed_ValueChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            this.BeginInvoke(new MethodInvoker(deferredSpeedLeave));
        }

        private void checkBox_En_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            // Each checkbox sends its new state straight away. The flag blocks the send when
            // InitGui sets the box.
            this.controller.SetEnU(checkBox_En.Checked);
        }

        private void checkBoxZpReportU_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            this.controller.SetZpReportU(checkBoxZpReportU.Checked);
        }

        private void checkBoxZpResetU_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            this.controller.SetZpResetU(checkBoxZpResetU.Checked);
        }

        public void btn_LoadDefaults_Click(object sender, EventArgs e)
        {
            // Every assignment below goes through the normal change handlers, so each value that
            // actually changes is sent to the controller one by one. Assignments that match the
            // current value raise no event and send nothing.
            comboBox_Resolution.SelectedIndex = Resolution2SelectedIndex(STEPPER_COMMON.RESOLUTIONS.HALF);
            checkBox_En.Checked = true;
            checkBoxZpReportU.Checked = false;
            checkBoxZpResetU.Checked = false;
            numericAcceleration.Value = 232;
            numericDeceleration.Value = 232;
            trackBar_Wm.Value = 114;
            trackBar_Ws.Value = 36;
            trackBarTTL.Value = 114;

            checkBoxSoftwareEnable.Checked = checkBoxSoftwareDirInput.Checked = false;
            comboBoxEnValue.SelectedIndex = comboBoxDirValue.SelectedIndex = 0;

            // In a visible form, setting the speed box sends the speed through its deferred
            // handler, and the Scroll calls refresh the labels and start the timer. A hidden form
            // sends the speed and runs the tick at once instead. Assigning trackbar values raises
            // no Scroll event, so the tick is what sends them.
            if (bShowWindow)
            {
                numeric_Speed.Value = 55000;
                this.trackBarTTL_Scroll(this, new EventArgs());
                this.trackBarWm_Scroll(this, new EventArgs());
                this.trackBar_Ws_Scroll(this, new EventArgs());
            }
            else
            {
                controller.SetSpeed(55000);
                this.timer_Trackbars_Tick(this, new EventArgs());
            }
        }

        private void numericAcceleration_ValueChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            // A numeric box limited to 0..255 always fits in a byte, so this cast cannot truncate.
            controller.SetAcceleration((byte)numericAcceleration.Value);
        }

        private void numericDeceleration_ValueChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            controller.SetDeceleration((byte)numericDeceleration.Value);
        }

        private void btnHWInfo_Click(object sender, EventArgs e)
        {
            // Reads the serial number again before showing it in the rename dialog. Nothing is
            // written unless the dialog returns OK, and the dialog is disposed either way.
            this.controller.Download_pw_SerialNumber();
            UscCommon.FormRename renameForm = new UscCommon.FormRename(this.controller.SerialNumber, "Cia rodomas serijinis numeris SerialHw", "Change SW SN?");
            if (renameForm.ShowDialog(this) == DialogResult.OK)
            {
                this.controller.SetSettings_sw_HardwareSerialNumber(renameForm.textBox_Name.Text);
            }
            renameForm.Dispose();
        }

        private void comboBoxEnValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            // Index 0, Enabled, sends "1"; any other index sends "0".
            if (comboBoxEnValue.SelectedIndex == 0)
                this.controller.SetEnT("1");
            else
                this.controller.SetEnT("0");
        }

        private void comboBoxDirValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            if (comboBoxDirValue.SelectedIndex == 0)
                this.controller.SetDirT("cw");
            else
                this.controller.SetDirT("ccw");
        }

        private void checkBoxSoftwareEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            // Ticking the box sends the value chosen in the combo box right away. Clearing it
            // sends "off" and locks the combo box.
            if (this.checkBoxSoftwareEnable.Checked == true)
            {
                comboBoxEnValue.Enabled = true;
                if (comboBoxEnValue.SelectedIndex == 0)
                    this.controller.SetEnT("1");
                else
                    this.controller.SetEnT("0");
            }
            else
            {
                comboBoxEnValue.Enabled = false;
                this.controller.SetEnT("off");
            }
        }

        private void checkBoxSoftwareDirInput_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            // Works like the enable override: index 0 sends "cw" and index 1 sends "ccw", and
            // clearing the box sends "off".
            if (this.checkBoxSoftwareDirInput.Checked == true)
            {
                comboBoxDirValue.Enabled = true;
                if (comboBoxDirValue.SelectedIndex == 0)
                    this.controller.SetDirT("cw");
                else
                    this.controller.SetDirT("ccw");
            }
            else
            {
                comboBoxDirValue.Enabled = false;
                this.controller.SetDirT("off");
            }
        }

        private void trackBarTTL_Scroll(object sender, EventArgs e)
        {
            // Refreshes the step-dir current label and starts the same shared timer that sends all
            // three current values.
            labelStepDirCurrent.Text = "STEP/DIR Current: " + controller.GetCurrentFromPwm(trackBarTTL.Value, true).ToString("#0.00") + " A";
            timer_Trackbars.Enabled = true;
        }

        public void btnLoadOptimizedSettings_Click(object sender, EventArgs e)
        {
            // Same steps as Load default, except that both ramps are 0 and the speed is 59000.
            comboBox_Resolution.SelectedIndex = Resolution2SelectedIndex(STEPPER_COMMON.RESOLUTIONS.HALF);
            checkBox_En.Checked = true;
            checkBoxZpReportU.Checked = false;
            checkBoxZpResetU.Checked = false;
            numericAcceleration.Value = 0;
            numericDeceleration.Value = 0;
            trackBar_Wm.Value = 114;
            trackBar_Ws.Value = 36;
            trackBarTTL.Value = 114;

            checkBoxSoftwareEnable.Checked = checkBoxSoftwareDirInput.Checked = false;
            comboBoxEnValue.SelectedIndex = comboBoxDirValue.SelectedIndex = 0;

            if (bShowWindow)
            {
                numeric_Speed.Value =  59000;
                this.trackBarTTL_Scroll(this, new EventArgs());
                this.trackBarWm_Scroll(this, new EventArgs());
                this.trackBar_Ws_Scroll(this, new EventArgs());
            }
            else
            {
                controller.SetSpeed(59000);
                this.timer_Trackbars_Tick(this, new EventArgs());
            }
        }

        private void maskedTextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            // The current sliders unlock only on an exact, case-sensitive match with the fixed
            // passphrase. Any other text leaves them as they are; nothing locks them again.
            if (maskedTextBoxPassword.Text == "I understand")
            {
                D_CONTROLS.EnableControls(true, groupBoxCurrent.Controls);
                trackBarTTL.Enabled = true;
            }

        }

        private void checkBoxAcceleration_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            // A ticked box sends a ramp of 232 and a cleared box sends 0, whatever the numeric box
            // holds.
            byte AccValue = 0;
            if (checkBoxAcceleration.Checked)
            {
                AccValue = 232;
            }

            controller.SetAcceleration(AccValue);
            // Reloads everything from the controller so that the numeric box shows the new value.
            // If the download fails, InitGui returns and the numeric box keeps its old value.
            this.InitGui();
        }

        private void checkBoxDeceleration_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;

            byte decValue = 0;
            if (checkBoxDeceleration.Checked)
            {
                decValue = 232;
            }

            controller.SetDeceleration(decValue);
            this.InitGui();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Fetches the current hardware serial number and offers it for editing. After OK, the
            // new serial number is written and InitGui runs again, because the serial number
            // decides which layout is used.
            this.controller.Download_pw_SerialNumber();
            UscCommon.FormRename renameForm = new UscCommon.FormRename(this.controller.SerialNumber, "Cia rodomas esamas SerialHw", "Irasyk toki SN kuris rodomas device selector lange ir spausk ok. Irasyti?");
            if (renameForm.ShowDialog(this) == DialogResult.OK)
            {
                this.controller.SetSettings_sw_HardwareSerialNumber(renameForm.textBox_Name.Text);
                this.InitGui();
            }
            renameForm.Dispose();
        }
    }

}
