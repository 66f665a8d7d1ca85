/*
 * Wraps one motor controller behind a single API, choosing at construction between a
 * StandaController and a UscController according to the UsbInfo it is given. Every public member
 * then branches on isStanda and forwards to whichever inner controller was created. The nested
 * WpControllerSettings reads status and settings through the same switch. Open connects; on the
 * UscController path it may first launch firmware upgrade dialogs, disconnecting and reconnecting
 * around them. The validity checks compare the inner controller's held settings with fixed values
 * or a preset, and on the StandaController path they can also write edge limits back to the
 * device.
 */
using System;
using FIRMWARE;
using System.Windows.Forms;
using ximc;

namespace WattPilot
{
    public class WPController
    {
        /// <summary>
        /// Firmware version the UscController path expects. Open compares the reported version
        /// against it to choose an upgrade path and shows it in the prompts.
        /// </summary>
        private const int fwVersion = 13;
        /// <summary>
        /// Fixed in the constructor and decides whether cUsc or cStanda is used. Only the matching
        /// one is created and the other stays null, so each member must branch on this flag before
        /// touching either.
        /// </summary>
        private bool isStanda;
        private UscController cUsc;
        private Standa.StandaController cStanda;
        /// <summary>
        /// Kept from the constructor so the upgrade forms and the debug mismatch message in Open
        /// can use it.
        /// </summary>
        private STEPPER_COMMON.UsbInfo usbInfo;


        /// <summary>
        /// Created at the end of the constructor with a reference back to this object. Its
        /// properties read through whichever inner controller is active.
        /// </summary>
        public WpControllerSettings settings_Hw;
        public bool IsStanda
        {
            get { return isStanda; }
        }

        /// <summary>
        /// Example: a UsbInfo with isStanda true yields a StandaController and leaves cUsc null.
        /// Any other UsbInfo builds a UscController and leaves cStanda null.
        /// </summary>
        public WPController(STEPPER_COMMON.UsbInfo controllerUsbInfo)
        {
            usbInfo = controllerUsbInfo;
            if (controllerUsbInfo.isStanda)
            {
                isStanda = true;
                cStanda = new Standa.StandaController(controllerUsbInfo);
            }
            else
            {
                isStanda = false;
                cUsc = new UscController(controllerUsbInfo);
            }

            settings_Hw = new WpControllerSettings(this);
        }

        /// <summary>
        /// This property and those after it read from the active controller on each call; the
        /// wrapper keeps no copy of these values.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                if (isStanda)
                    return cStanda.SerialNumber;
                else
                    return cUsc.SerialNumber;
            }
        }

        public string PortName
        {
            get
            {
                if (isStanda)
                    return cStanda.PortName;
                else
                    return cUsc.PortName;
            }
        }

        public STEPPER_COMMON.HARDWARE_VERSIONS HardwareVersion
        {
            get
            {
                if (isStanda)
                    return cStanda.HardwareVersion;
                else
                    return cUsc.HardwareVersion;
            }
        }

        public bool IsConnected
        {
            get
            {
                if (isStanda)
                    return cStanda.IsConnected;
                else
                    return cUsc.IsConnected;
            }
        }
        public bool Download_O_Status()
        {
            if (isStanda)
                return cStanda.Download_O_Status();
            else
                return cUsc.Download_O_Status();
        }

        /// <summary>
        /// Returns true when the controller ends up connected. On the StandaController path this is
        /// just the Connect result. On the UscController path it first handles a device in
        /// bootloader mode, then connects and reads the firmware version. If the version is below
        /// fwVersion, it runs an upgrade path and reconnects if that path left the device
        /// disconnected. With isVersionForDebug true, each upgrade form opens modeless and the
        /// method returns false at once, so the caller does not go on with a device that is being
        /// upgraded.
        /// </summary>
        public bool Open(bool isVersionForDebug)
        {
            if (isStanda)
            {
                if (cStanda.Connect())
                    return true;
                else
                    return false;
            }

            //chcek if controller is in bootloader mode if so then open Pilot in bootloader in order to unlock your controller
            if (cUsc.checkBootloaderState())
                runUpgrader(usbInfo);

            // runUpgrader shows a modal dialog, so this Connect call runs only after that dialog
            // has closed.
            if (cUsc.Connect())
            {
                // Check firmware version
                if (cUsc.Download_FirmwareVersion())
                {
                    // Worked cases with fwVersion 13: a reported 13 or higher skips all upgrade
                    // logic, 10 takes the automatic branch below, and 5 takes the prompt branch. A
                    // failed version read goes to the outer else and prompts instead.
                    if (cUsc.settings_Hw.FirmwareVersion < fwVersion)
                    {
                        // If version >= 8 - autoupgrade to actual
                        if (cUsc.settings_Hw.FirmwareVersion >= 8)
                        {
                            // The connection is dropped before any upgrade form opens. The
                            // reconnect step after these branches calls Connect again when
                            // IsConnected is false. Hardware versions other than v21, v22 and v26
                            // get no form here, but they are still disconnected and then
                            // reconnected.
                            cUsc.Disconnect();
                            if(cUsc.HardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v26 || cUsc.HardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v22)
                            {
                                FormFwUpgrade frm;
                                // Both v22 and v26 hardware are passed to the upgrader as v22.
                                // Serial and port are taken from the live connection, not from the
                                // stored usbInfo.
                                frm = new FormFwUpgrade(new STEPPER_COMMON.UsbInfo() { serialNumber = cUsc.SerialNumber, portName = cUsc.PortName, isStanda = isStanda, hardwareVersion = STEPPER_COMMON.HARDWARE_VERSIONS.v22 },true, false, true, false);
                                // In normal mode ShowDialog blocks until the upgrade form closes,
                                // and the method then goes on to reconnect. In debug mode the form
                                // is modeless and Open returns false.
                                if (!isVersionForDebug)
                                    frm.ShowDialog();
                                else
                                {
                                    frm.Show();
                                    return false;
                                }
                            }
                            else if(cUsc.HardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v21)
                            {
                                FormFwUpgrade frm;
                                // v21 hardware is handed the UsbInfo given to the constructor,
                                // unchanged.
                                frm = new FormFwUpgrade(usbInfo, true, false, true, false);
                                if (!isVersionForDebug)
                                    frm.ShowDialog();
                                else
                                {
                                    frm.Show();
                                    return false;
                                }
                            }
                        }
                        // Ask for upgrade only
                        else
                        {
                            // Example prompt for a reported version 5: "...firmware is not up to
                            // date (v5) . Do you want to upload latest firmware (v13) now?".
                            // Answering No leaves the connection open, and Open still returns true
                            // below.
                            if (MessageBox.Show("Controllers you are trying to connect (" + cUsc.SerialNumber + ") firmware is not up to date (v" +
                                       cUsc.settings_Hw.FirmwareVersion + ") . Do you want to upload latest firmware (v" +
                                       fwVersion.ToString() + ") now?", "Upgrade controller firmware now?",
                                       MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                cUsc.Disconnect();
                                FormFwUpgrade frm;
                                // Unlike the automatic branch, the second constructor argument is
                                // false here. The failed-version-read prompt below uses the same
                                // arguments.
                                frm = new FormFwUpgrade(usbInfo, false, false, true, false);
                                if (!isVersionForDebug)
                                    frm.ShowDialog();
                                else
                                {
                                    frm.Show();
                                    return false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached when the firmware version could not be read, so the prompt names no
                    // current version. As with the other prompt, No keeps the connection and lets
                    // Open continue.
                    if (MessageBox.Show("It appears that you have controller with outdated firmware (" + cUsc.SerialNumber + "). Do you want to upload latest firmware (v" +
                                        fwVersion.ToString() + ") now?", "Upgrade controller firmware now?",
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        cUsc.Disconnect();
                        FormFwUpgrade frm;
                        frm = new FormFwUpgrade(usbInfo, false, false, true, false);
                        if (!isVersionForDebug)
                            frm.ShowDialog();
                        else
                        {
                            frm.Show();
                            return false;
                        }
                    }
                }
            }
            else
                return false;
            // Something is wrong with the controller - reconnect
            if (!cUsc.IsConnected && ! cUsc.Connect())
                return false;

            // Check if sw_settings and  hw_settings serial numbers is equal
            if (cUsc.SerialNumber != cUsc.settings_Hw.SerialNumber_Sw)
            {
                // A mismatch between the connected serial number and SerialNumber_Sw in the
                // hardware settings is shown only in debug mode and does not change the result.
                if (isVersionForDebug)
                    MessageBox.Show("Serial number mismatch:\r\ncp: " + usbInfo.serialNumber + "\r\nsw: " + cUsc.settings_Hw.SerialNumber_Sw);
            }
            // Reached once the reconnect check passes, including after an upgrade was declined or
            // has finished in normal mode.
            return true;
        }

        /// <summary>
        /// Builds a fresh UsbInfo with only port, serial number and hardware version v24 set, so
        /// isStanda keeps its default of false. The dialog is modal, so Open's next step waits for
        /// it to close.
        /// </summary>
        private void runUpgrader(STEPPER_COMMON.UsbInfo usbInfo)
        {
            FormFwUpgrade frm;
            frm = new FormFwUpgrade(new STEPPER_COMMON.UsbInfo() { portName = usbInfo.portName, serialNumber = usbInfo.serialNumber, hardwareVersion = STEPPER_COMMON.HARDWARE_VERSIONS.v24}, true, false, true, false);
            frm.ShowDialog();
        }

        /// <summary>
        /// Example: a UscController with firmware 12 and a serial beginning with "5ATT" gives true.
        /// Firmware 11, or a serial with neither prefix, gives false. The StandaController path
        /// returns true without any check.
        /// </summary>
        public bool IsSeekAvailable
        {
            get
            {
                if (isStanda)
                    return true;
                if (cUsc.settings_Hw.FirmwareVersion >= 12 && (cUsc.SerialNumber.StartsWith("6ATT") || cUsc.SerialNumber.StartsWith("5ATT")))
                    return true;
                else
                    return false;
            }
        }
        public void DownloadSettings_ALL()
        {
            if (isStanda)
                cStanda.DownloadSettings_ALL();
            else
                cUsc.DownloadSettings_ALL();
        }

        /// <summary>
        /// Matches one exact UscController combination: HALF resolution, accel and decel 232, speed
        /// 55000. It cannot be true together with checkIfOptimizedMotorSettings because the speeds
        /// differ. Both return false for any other values and for the StandaController path.
        /// </summary>
        public bool checkIfDefaultNotOptimizedMotorSettings()
        {
            if (isStanda)
                return false;
            UscController.UscParameters_Main mainParams = cUsc.settings_Hw.mainSett;
            if (mainParams.resolution == STEPPER_COMMON.RESOLUTIONS.HALF && mainParams.accel == 232 && mainParams.decel == 232 && mainParams.speed == 55000)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same test as above, but against accel and decel 0 and speed 59000.
        /// </summary>
        public bool checkIfOptimizedMotorSettings()
        {
            if (isStanda)
                return false;
            UscController.UscParameters_Main mainParams = cUsc.settings_Hw.mainSett;
            if (mainParams.resolution == STEPPER_COMMON.RESOLUTIONS.HALF && mainParams.accel == 0 && mainParams.decel == 0 && mainParams.speed == 59000)
                return true;
            else
                return false;
        }

        /// <summary>
        /// On the StandaController path this compares the held settings field by field against the
        /// DefaultSettingsPowerXp preset and returns false at the first difference. The edge block
        /// sits in the middle, so edges are written to the device only when every comparison before
        /// it has matched. On the UscController path only a few main settings are checked, and the
        /// restriction arguments are ignored.
        /// </summary>
        public bool checkIfValidMotorSettings(bool isRestrictionNeeded, int limitLow, int limitHigh)
        {
            if (isStanda)
            {
                Standa.StandaController.SettingsStanda mainSPreset, main = cStanda.settings_Hw.settingsStanda;
                mainSPreset = AttConstants.WPDEFAULTS_Standa.DefaultSettingsPowerXp();
                
                if (main.brake_settings.BrakeFlags != mainSPreset.brake_settings.BrakeFlags) return false;
                if (main.brake_settings.t1 != mainSPreset.brake_settings.t1) return false;
                if (main.brake_settings.t2 != mainSPreset.brake_settings.t2) return false;
                if (main.brake_settings.t3 != mainSPreset.brake_settings.t3) return false;
                if (main.brake_settings.t4 != mainSPreset.brake_settings.t4) return false;
                if (main.control_settings.DeltaPosition != mainSPreset.control_settings.DeltaPosition) return false;
                if (main.control_settings.MaxClickTime != mainSPreset.control_settings.MaxClickTime) return false;
                if (main.control_settings.uDeltaPosition != mainSPreset.control_settings.uDeltaPosition) return false;
                if (main.control_settings.Flags != mainSPreset.control_settings.Flags) return false;
                // Compares the first ten MaxSpeed and uMaxSpeed entries and the first nine Timeout
                // entries. Entries beyond those indices are not checked.
                for (int i = 0; i < 10; i++)
                {
                    if (main.control_settings.MaxSpeed[i] != mainSPreset.control_settings.MaxSpeed[i]) return false;
                    if (main.control_settings.uMaxSpeed[i] != mainSPreset.control_settings.uMaxSpeed[i]) return false;
                }
                for (int i = 0; i < 9; i++)
                    if (main.control_settings.Timeout[i] != mainSPreset.control_settings.Timeout[i]) return false;
                
                #region Restriction Setter
                    // Edge values here are corrected rather than compared, so they never make the
                    // result false. BorderFlags and the four border values are left out of the
                    // validity test.
                    if (isRestrictionNeeded) // Restriction Setter
                    {
                        bool isEdgeSettingsToBeUpdated = false;
                        // In restriction mode BorderFlags is forced to 0, whatever the preset
                        // holds.
                        if (main.edges_settings.BorderFlags != 0)
                        {
                            main.edges_settings.BorderFlags = 0;
                            isEdgeSettingsToBeUpdated = true;
                        }
                        int leftBorder, rightBorder;
                        int uLeftBorder = 0, uRightBorder = 0;

                        // getuStepsFromSteps splits limitLow and limitHigh each into a whole-step
                        // part and a microstep part. Each part is then compared with the current
                        // border on its own.
                        cStanda.getuStepsFromSteps(limitLow, out leftBorder, out uLeftBorder);
                        cStanda.getuStepsFromSteps(limitHigh, out rightBorder, out uRightBorder);

                        if (main.edges_settings.LeftBorder != leftBorder)
                        {
                            isEdgeSettingsToBeUpdated = true;
                            main.edges_settings.LeftBorder = leftBorder;
                        }
                        if (main.edges_settings.RightBorder != rightBorder)
                        {
                            isEdgeSettingsToBeUpdated = true;
                            main.edges_settings.RightBorder = rightBorder;
                        }
                        if (main.edges_settings.uLeftBorder != uLeftBorder)
                        {
                            isEdgeSettingsToBeUpdated = true;
                            main.edges_settings.uLeftBorder = uLeftBorder;
                        }
                        if (main.edges_settings.uRightBorder != uRightBorder)
                        {
                            isEdgeSettingsToBeUpdated = true;
                            main.edges_settings.uRightBorder = uRightBorder;
                        }

                        // setSettings_Edges is called at most once, and only when at least one
                        // edge value differed. A repeated call with the same limits therefore
                        // writes nothing.
                        if(isEdgeSettingsToBeUpdated)
                            cStanda.setSettings_Edges(main.edges_settings);
                    } // Restriction Setter
                    else
                    {
                        // Without restriction only BorderFlags is restored to the preset; the
                        // border positions are left as they are.
                        if (main.edges_settings.BorderFlags != mainSPreset.edges_settings.BorderFlags)
                        {
                            main.edges_settings.BorderFlags = mainSPreset.edges_settings.BorderFlags;
                            cStanda.setSettings_Edges(main.edges_settings);
                        }
                    }

                    
                #endregion
                // EnderFlags belongs to the same edges block but, unlike BorderFlags, still counts
                // toward validity.
                if (main.edges_settings.EnderFlags != mainSPreset.edges_settings.EnderFlags) return false;
                if (main.ctp_settings.CTPFlags != mainSPreset.ctp_settings.CTPFlags) return false;
                if (main.ctp_settings.CTPMinError != mainSPreset.ctp_settings.CTPMinError) return false;
                if (main.engine_settings.Antiplay != mainSPreset.engine_settings.Antiplay) return false;
                if (main.engine_settings.EngineFlags != mainSPreset.engine_settings.EngineFlags) return false;
                if (main.engine_settings.MicrostepMode != mainSPreset.engine_settings.MicrostepMode) return false;
                if (main.engine_settings.NomCurrent != mainSPreset.engine_settings.NomCurrent) return false;
                if (main.engine_settings.NomSpeed != mainSPreset.engine_settings.NomSpeed) return false;
                if (main.engine_settings.NomVoltage != mainSPreset.engine_settings.NomVoltage) return false;
                if (main.engine_settings.StepsPerRev != mainSPreset.engine_settings.StepsPerRev) return false;
                if (main.engine_settings.uNomSpeed != mainSPreset.engine_settings.uNomSpeed) return false;
                if (main.entype_settings.DriverType != mainSPreset.entype_settings.DriverType) return false;
                if (main.entype_settings.EngineType != mainSPreset.entype_settings.EngineType) return false;
                if (main.extio_settings.EXTIOModeFlags != mainSPreset.extio_settings.EXTIOModeFlags) return false;
                if (main.extio_settings.EXTIOSetupFlags != mainSPreset.extio_settings.EXTIOSetupFlags) return false;
                if (main.feedback_settings.FeedbackFlags != mainSPreset.feedback_settings.FeedbackFlags) return false;
                if (main.feedback_settings.FeedbackType != mainSPreset.feedback_settings.FeedbackType) return false;
                if (main.feedback_settings.HallShift != mainSPreset.feedback_settings.HallShift) return false;
                if (main.feedback_settings.HallSPR != mainSPreset.feedback_settings.HallSPR) return false;
                if (main.feedback_settings.IPS != mainSPreset.feedback_settings.IPS) return false;
                if (main.home_settings.FastHome != mainSPreset.home_settings.FastHome) return false;
                if (main.home_settings.HomeDelta != mainSPreset.home_settings.HomeDelta) return false;
                if (main.home_settings.HomeFlags != mainSPreset.home_settings.HomeFlags) return false;
                if (main.home_settings.SlowHome != mainSPreset.home_settings.SlowHome) return false;
                if (main.home_settings.uFastHome != mainSPreset.home_settings.uFastHome) return false;
                if (main.home_settings.uHomeDelta != mainSPreset.home_settings.uHomeDelta) return false;
                if (main.home_settings.uSlowHome != mainSPreset.home_settings.uSlowHome) return false;
                if (main.joystick_settings.DeadZone != mainSPreset.joystick_settings.DeadZone) return false;
                if (main.joystick_settings.ExpFactor != mainSPreset.joystick_settings.ExpFactor) return false;
                if (main.joystick_settings.JoyCenter != mainSPreset.joystick_settings.JoyCenter) return false;
                if (main.joystick_settings.JoyFlags != mainSPreset.joystick_settings.JoyFlags) return false;
                if (main.joystick_settings.JoyHighEnd != mainSPreset.joystick_settings.JoyHighEnd) return false;
                if (main.joystick_settings.JoyLowEnd != mainSPreset.joystick_settings.JoyLowEnd) return false;
                if (main.move_settings.Accel != mainSPreset.move_settings.Accel) return false;
                if (main.move_settings.AntiplaySpeed != mainSPreset.move_settings.AntiplaySpeed) return false;
                if (main.move_settings.Decel != mainSPreset.move_settings.Decel) return false;
                if (main.move_settings.Speed != mainSPreset.move_settings.Speed) return false;
                if (main.move_settings.uAntiplaySpeed != mainSPreset.move_settings.uAntiplaySpeed) return false;
                if (main.move_settings.uSpeed != mainSPreset.move_settings.uSpeed) return false;
                if (main.pid_settings.KdU != mainSPreset.pid_settings.KdU) return false;
                if (main.pid_settings.KiU != mainSPreset.pid_settings.KiU) return false;
                if (main.pid_settings.KpU != mainSPreset.pid_settings.KpU) return false;
                if (main.power_settings.CurrentSetTime != mainSPreset.power_settings.CurrentSetTime) return false;
                if (main.power_settings.CurrReductDelay != mainSPreset.power_settings.CurrReductDelay) return false;
                if (main.power_settings.HoldCurrent != mainSPreset.power_settings.HoldCurrent) return false;
                if (main.power_settings.PowerFlags != mainSPreset.power_settings.PowerFlags) return false;
                if (main.power_settings.PowerOffDelay != mainSPreset.power_settings.PowerOffDelay) return false;
                if (main.secure_settings.CriticalIpwr != mainSPreset.secure_settings.CriticalIpwr) return false;
                if (main.secure_settings.CriticalIusb != mainSPreset.secure_settings.CriticalIusb) return false;
                if (main.secure_settings.CriticalT != mainSPreset.secure_settings.CriticalT) return false;
                if (main.secure_settings.CriticalUpwr != mainSPreset.secure_settings.CriticalUpwr) return false;
                if (main.secure_settings.CriticalUusb != mainSPreset.secure_settings.CriticalUusb) return false;
                if (main.secure_settings.Flags != mainSPreset.secure_settings.Flags) return false;
                if (main.secure_settings.LowUpwrOff != mainSPreset.secure_settings.LowUpwrOff) return false;
                if (main.secure_settings.MinimumUusb != mainSPreset.secure_settings.MinimumUusb) return false;
                if (main.sync_in_settings.ClutterTime != mainSPreset.sync_in_settings.ClutterTime) return false;
                if (main.sync_in_settings.Position != mainSPreset.sync_in_settings.Position) return false;
                if (main.sync_in_settings.SyncInFlags != mainSPreset.sync_in_settings.SyncInFlags) return false;
                if (main.sync_in_settings.Speed != mainSPreset.sync_in_settings.Speed) return false;
                if (main.sync_in_settings.uPosition != mainSPreset.sync_in_settings.uPosition) return false;
                if (main.sync_in_settings.uSpeed != mainSPreset.sync_in_settings.uSpeed) return false;
                if (main.sync_out_settings.Accuracy != mainSPreset.sync_out_settings.Accuracy) return false;
                if (main.sync_out_settings.SyncOutFlags != mainSPreset.sync_out_settings.SyncOutFlags) return false;
                if (main.sync_out_settings.SyncOutPeriod != mainSPreset.sync_out_settings.SyncOutPeriod) return false;
                if (main.sync_out_settings.SyncOutPulseSteps != mainSPreset.sync_out_settings.SyncOutPulseSteps) return false;
                if (main.sync_out_settings.uAccuracy != mainSPreset.sync_out_settings.uAccuracy) return false;
                if (main.uart_settings.Speed != mainSPreset.uart_settings.Speed) return false;
                if (main.uart_settings.UARTSetupFlags != mainSPreset.uart_settings.UARTSetupFlags) return false;
                return true;
            }
            else
            {
                // A UscController is valid when the motor is enabled, pwm_motion is 114,
                // pwm_standby is 36, pwm_ttl is 114 and both zp flags are off. Any other value
                // returns false.
                UscController.UscParameters_Main main = cUsc.settings_Hw.mainSett;
                if (!main.enableMotor || main.pwm_motion != 114 || main.pwm_standby != 36 || main.pwm_ttl != 114 || main.zpReportCoordinateU || main.zpResetStepsU)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// This command and those after it forward to the active inner controller with the same
        /// arguments. The wrapper adds no checks of its own.
        /// </summary>
        public void Disconnect()
        {
            if (isStanda)
                cStanda.Disconnect();
            else
                cUsc.Disconnect();
        }
        public void Stop()
        {
            if (isStanda)
                cStanda.Stop();
            else
                cUsc.Stop();
        }
        public void MoveXRel(int pos)
        {
            if (isStanda)
                cStanda.MoveXRel(pos);
            else
                cUsc.MoveXRel(pos);
        }
        public void MoveXAbs(int pos)
        {
            if (isStanda)
                cStanda.MoveXAbs(pos);
            else
                cUsc.MoveXAbs(pos);
        }
        public void GotoZeroPosition()
        {
            if (isStanda)
                cStanda.GotoZeroPosition();
            else
                cUsc.GotoZeroPosition();
        }
        public void SetStepPosition(int stepPosition)
        {
            if (isStanda)
                cStanda.SetStepPosition(stepPosition);
            else
                cUsc.SetStepPosition(stepPosition);
        }
        /// <summary>
        /// The StandaController path has no bootloader check here and reports false.
        /// </summary>
        public bool checkBootloaderState()
        {
            if (isStanda)
                return false;
            else
                return cUsc.checkBootloaderState();
        }
        public void SetHome()
        {
            if (isStanda)
                cStanda.SetHome();
            else
                cUsc.SetHome();
        }

        /// <summary>
        /// On the StandaController path the jog is set through jogger parameters, and
        /// Download_y_Status is then called with its result discarded. The UscController path has a
        /// direct jog call.
        /// </summary>
        public void MoveInJoggingMode(UscController.DIRECTIONS dir)
        {
            if (isStanda)
            {
                cStanda.SetJoggerParamsJogDir(dir);
                Download_y_Status();
            }
            else
                cUsc.MoveInJoggingMode(dir);
        }

        /// <summary>
        /// Same pattern as MoveInJoggingMode, but with an absolute step target.
        /// </summary>
        public void MoveInJoggingModeTo(int absoluteSteps)
        {
            if (isStanda)
            {
                cStanda.SetJoggerParamsJogTo(absoluteSteps);
                Download_y_Status();
            }
            else
                cUsc.MoveInJoggingModeTo(absoluteSteps);
        }

        public bool Download_y_Status()
        {
            if (isStanda)
                return cStanda.Download_y_Status();
            else
                return cUsc.Download_y_Status();
        }

        /// <summary>
        /// StandaController names are written through setSettings_Name, and UscController names
        /// through SetName.
        /// </summary>
        public void SetName(string name)
        {
            if (isStanda)
                cStanda.setSettings_Name(name);
            else
                cUsc.SetName(name);
        }

        /// <summary>
        /// Holds no values of its own. Each property checks the outer controller's isStanda on
        /// every read and returns what the active controller's settings_Hw holds at that moment. As
        /// a nested class it can read the outer object's private fields.
        /// </summary>
        public class WpControllerSettings
        {
            WPController c;

            public WpControllerSettings(WPController WpController)
            {
                c = WpController;
            }
            public STEPPER_COMMON.RESOLUTIONS Resolution
            {
                get
                {
                    if (c.isStanda)
                        return c.cStanda.settings_Hw.Resolution;
                    else
                        return c.cUsc.settings_Hw.mainSett.resolution;
                }
            }

            /// <summary>
            /// On the UscController path, position and run state come from statusWp rather than
            /// mainSett.
            /// </summary>
            public int Position
            {
                get
                {
                    if (c.isStanda)
                        return c.cStanda.settings_Hw.StepPosition;
                    else
                        return c.cUsc.settings_Hw.statusWp.stepPosition;
                }
            }

            public UscController.RUN_STATES RunState
            {
                get
                {
                    if (c.isStanda)
                        return c.cStanda.settings_Hw.RunState;
                    else
                        return c.cUsc.settings_Hw.statusWp.runState;
                }
            }
            public string ControllerName
            {
                get
                {
                    if (c.isStanda)
                        return c.cStanda.settings_Hw.ControllerName;
                    else
                        return c.cUsc.settings_Hw.ControllerName;
                }
            }
        }
        /// <summary>
        /// Gives direct access to the inner UscController. Casting a wrapper on the
        /// StandaController path throws a plain Exception instead of returning null.
        /// </summary>
        public static explicit operator UscController(WPController WpController)
        {
            if (!WpController.IsStanda)
                return WpController.cUsc;
            throw new Exception("Cannot convert to USC because controller is not USC type");
        }

        /// <summary>
        /// Mirror of the UscController cast: a wrapper on the UscController path throws.
        /// </summary>
        public static explicit operator Standa.StandaController(WPController WpController)
        {
            if (WpController.IsStanda)
                return WpController.cStanda;
            throw new Exception("Cannot convert to 8SMC4 because controller is USC type");
        }
    }
}
