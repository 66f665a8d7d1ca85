/*
 * Controls a serial-attached stepper controller through short ASCII command lines, keeping a local
 * copy of the device's settings and status in settings_Hw. Connect opens the port, runs a 'p'/'U'
 * handshake, downloads every setting group and then starts a WMI watcher that raises OnDeviceLost
 * when the port disappears. Every command passes through ExecuteCmd, which chooses one of two
 * protocols from isMoTex: a plain echo-and-line protocol, or a protocol whose replies end in a "
 * >" prompt. Most setters send their command and then re-download the matching group, so the cache
 * shows the value the device holds. Call Connect before anything else, because the command paths
 * return empty strings while isConnected is false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Management;
using System.IO;
using System.Globalization;
using D_FUNCTIONS;

/// <summary>
/// One instance serves one port. Its public surface is the settings_Hw cache, the allowLockingMove
/// switch for blocking moves, retryCountOnError, and the OnDeviceLost callback.
/// </summary>
public class UscController
{
    /// <summary>
    /// Each command code is an ASCII character, sent as the character after "+FLB " by Flb and
    /// GetADC. For example, GetAdcValue is '9', which is why GetADC sends "+FLB 9".
    /// </summary>
    enum FlbCmd : byte
    {
        GetLedIntensity1    = (byte)'1',
        SetLedIntensity1    = (byte)'2',
        GetLedIntensity2    = (byte)'3',
        SetLedIntensity2    = (byte)'4',
        SetAttNumber        = (byte)'5',
        GetAttNumber        = (byte)'6',
        GetSwitchState      = (byte)'7',
        SetSwitchState      = (byte)'8',
        GetAdcValue         = (byte)'9',
        SetAdcStart         = (byte)':',
        SetAdcStop          = (byte)';',
        Connect             = (byte)'<',
    }

    /// <summary>
    /// Several names share a value, because each implicit member is one more than the member before
    /// it. CCW, FORWARD, NEGATIVE and NEG are 0, and CW, POSITIVE and POS are 1. The byte value is
    /// sent as text, as in "y 0" or "H1 1;...", and it is read back from the ph reply.
    /// </summary>
    public enum DIRECTIONS : byte
    {
        CCW = 0,
        FORWARD = 0,
        CW,

        NEGATIVE = 0,
        POSITIVE,
        NEG = 0,
        POS,
    }

    /// <summary>
    /// This is cast straight from the first status token. ParseCoordinatesAndRunningStatus only
    /// tests it for zero, so ACCEL, DECEL and RUN all count as running there.
    /// </summary>
    public enum RUN_STATES : byte
    {
        STOP,
        ACCEL,
        DECEL,
        RUN
    }

    /// <summary>
    /// This is cast from a reply byte without range checking, so a number above 3 becomes an
    /// unnamed enum value rather than an error. It is used for both calibrationState and the zoom
    /// hwLimitState.
    /// </summary>
    public enum CALIBRATION_STATES : byte
    {
        OK,
        NEG,
        POS,
        BOTH,
    }

    /// <summary>
    /// This is cast from token 6 of the MoTex status reply. The reply's numbers 0 to 5 map in
    /// declaration order.
    /// </summary>
    public enum HOMING_STATES_v24 : byte
    {
        HOMING_0_NOT_HOMING,
        HOMING_1_START_CHECK_ACTIVE_LIMIT_AND_GO_TO_LIMIT,
        HOMING_2_WAIT_FOR_ACTIVE_LIMIT_TO_OCCUR_MOVING,
        HOMING_3_STEP_OFF_FROM_ACTIVE_LIMIT,
        HOMING_4_FINISH_MOVE_TO_OFFSET,
        HOMING_5_FINISHED_HOMING,
    }

    /// <summary>
    /// This is cast from token 7 of the MoTex status reply. ClearError sends the command that the
    /// device acts on, and the next status download shows the result.
    /// </summary>
    public enum ERROR_STATES : byte
    {
        ERR_NONE = 0,
        ERR_BTN = 1,
        ERR_CCW_MOTION_BLOCKED_BY_SOFTWARE_LIMIT = 2,
        ERR_CW_MOTION_BLOCKED_BY_SOFTWARE_LIMIT = 3,
        ERR_CCW_MOTION_BLOCKED_BY_HARDWARE_LIMIT = 4,
        ERR_CW_MOTION_BLOCKED_BY_HARDWARE_LIMIT = 5,
        ERR_HOMING_ERROR = 6,
    }

    /// <summary>
    /// The values 0 to 5 match the six Calibration_Value fields. SetSettings_sf_CalibrationValues
    /// takes the constant number as a plain byte, so a caller can pass
    /// (byte)CALIBRATION_CONSTANTS.k3 to address k3.
    /// </summary>
    public enum CALIBRATION_CONSTANTS : byte
    {
        k0,
        k1,
        k2,
        k3,
        k4,
        k5,
    }

    /// <summary>
    /// This is the local mirror of the device. Each Download method assigns its group only after
    /// the reply has parsed completely, so a failed download keeps the previous contents instead of
    /// clearing them.
    /// </summary>
    public struct Settings_Hw
    {
        public string ControllerName;
        public string SerialNumber_Sw;
        /// <summary>
        /// This stays 0 until Download_FirmwareVersion succeeds, and it gates behaviour at the
        /// thresholds 10, 11, 12 and 13. DownloadSettings_ALL runs Download_O_Status before reading
        /// the version. That first MoTex status parse therefore sees version 0 and takes the short
        /// nine-token branch.
        /// </summary>
        public byte FirmwareVersion;

        public UscParameters_ZoomLimits zoomLimits;
        public UscParameters_CalibrationValues calibrationConstants;
        public UscParameters_LimitSwitches limitSwSett;
        public UscParameters_Homing homingSett;
        public UscParameters_Main mainSett;
        public DeviceStatus_Be statusBe;
        public DeviceStatus_Wp statusWp;
        public DeviceStatus_Zoom statusZoom;
    }

    /// <summary>
    /// ParseParameters fills this from the semicolon list in the "pc" reply. The field order here
    /// differs from the token order, so use the indices in ParseParameters, not this declaration,
    /// when the reply layout changes.
    /// </summary>
    public struct UscParameters_Main
    {
        public ushort speed;
        public byte accel;
        public byte decel;

        public byte pwm_standby;
        public byte pwm_motion;
        public byte pwm_ttl;

        /// <summary>
        /// On the wire this is the single character '1', '2', '4', '8' or '6', with '6' standing
        /// for SIXTEEN, both in ParseParameters and in SetSettings_r_Resolution.
        /// </summary>
        public STEPPER_COMMON.RESOLUTIONS resolution;

        public bool softwareDirT;
        public bool softwareEnableT;
        public bool softwaresleepT;

        public bool dirT;
        public bool enableT;
        public bool sleepT;
        public bool countStepsT;
        public bool zpResetStepsT;
        public bool zpReportCoordinateT;
        public bool zpStopT;
        public bool enableMotor;
        public bool zpResetStepsU;
        public bool zpReportCoordinateU;
        public bool sleepU;
        public bool zpStopU;
        public bool countStepsU;
    }

    /// <summary>
    /// Tokens 0 to 9 of the "pl" reply fill this. SetSettings_k1_LimitSwitchSettings writes the
    /// eight booleans back in that same token order, which is not the declaration order used here.
    /// </summary>
    public struct UscParameters_LimitSwitches
    {
        public bool bLimit_AbortOnPositiveEnable;
        public bool bLimit_AbortOnNegativeEnable;
        public bool bLimit_NegativeSwActiveLevel;
        public bool bLimit_PositiveSwActiveLevel;
        public bool bLimit_AllowMotionAboveHardwareLimitPos;
        public bool bLimit_AllowMotionAboveHardwareLimitNeg;
        public bool bLimit_AllowMotionAboveSoftwareLimitLimitPos;
        public bool bLimit_AllowMotionAboveSoftwareLimitLimitNeg;
        /// <summary>
        /// These are step counts, changed by the Lp and Ln commands. The device may adjust one to
        /// keep negative at or below positive, so read them back after setting them.
        /// </summary>
        public int lLimit_SoftwareLimitPosValue;
        public int lLimit_SoftwareLimitNegValue;
    }

    /// <summary>
    /// Downloaded from the three "ph" tokens. The direction and offset are written together by H1,
    /// and the value by H2.
    /// </summary>
    public struct UscParameters_Homing
    {
        public DIRECTIONS bHoming_HomingDirection;
        public int lHoming_OffsetValue;
        public int lHoming_Value;
    }

    public struct UscParameters_CalibrationValues
    {
        public double Calibration_Value_k0;
        public double Calibration_Value_k1;
        public double Calibration_Value_k2;
        public double Calibration_Value_k3;
        public double Calibration_Value_k4;
        public double Calibration_Value_k5;
    }

    /// <summary>
    /// Filled from the two "zl" tokens, min then max, only on MoTex hardware with firmware 13 or
    /// later.
    /// </summary>
    public struct UscParameters_ZoomLimits
    {
        public ushort zoomMin;
        public ushort zoomMax;
    }

    /// <summary>
    /// Filled from the MoTex "O" or "y" reply. Tokens 0 to 8 are always read, and tokens 9 to 12
    /// only when FirmwareVersion is above 10; otherwise calibrationState is OK and the three
    /// dummies are false.
    /// </summary>
    public struct DeviceStatus_Be
    {
        public RUN_STATES runState;
        public Int32 stepPosition;
        public bool isActiveLimitHwPos;
        public bool isActiveLimitHwNeg;
        public bool isActiveLimitSwPos;
        public bool isActiveLimitSwNeg;
        public HOMING_STATES_v24 homingState;
        public ERROR_STATES error;
        public bool isActiveJogging;
        public CALIBRATION_STATES calibrationState;
        public bool dummy1;
        public bool dummy2;
        public bool dummy3;
    }

    /// <summary>
    /// The non-MoTex status reply to "o" carries only the run state and the step position.
    /// </summary>
    public struct DeviceStatus_Wp
    {
        public RUN_STATES runState;
        public Int32 stepPosition;
    }

    /// <summary>
    /// Filled from the "zg" reply: a running flag, the zoom value and a limit state, in that token
    /// order.
    /// </summary>
    public struct DeviceStatus_Zoom
    {
        public bool isRunning;
        public UInt16 zoom;
        public CALIBRATION_STATES hwLimitState;
    }

    /// <summary>
    /// The polling loops of blocking moves use this snapshot, built by
    /// ParseCoordinatesAndRunningStatus from the first two status tokens.
    /// </summary>
    public struct AttDeviceStatus
    {
        public bool isRunning;
        public bool isUsbMode;
        public int StepPosition;
    }

    public delegate void DeviceLostEventHandler(string serialPort, string serialNumber);
    /// <summary>
    /// This is invoked from watcher_EventArrived. ManagementEventWatcher raises that event on a
    /// background thread, so a handler that touches WinForms controls has to marshal to the UI
    /// thread.
    /// </summary>
    public DeviceLostEventHandler OnDeviceLost = null;

    /// <summary>
    /// A 70 ms timeout for ordinary command replies and the connect handshake. The 1000 ms value is
    /// used for buffer reads, MoveXAbs and the Flb connect.
    /// </summary>
    private const int SpReadTimeout_fast = 70;
    private const int SpReadTimeout_long = 1000;
    private const int SpWriteTimeout = 500;

    /// <summary>
    /// The pause after motion commands on non-MoTex hardware before the status is queried again.
    /// </summary>
    private const int CONST_SLEEP_AFTER_MOVE_WP = 20;
    private const int WM_DEVICECHANGE = 0x0219; // 537

    /// <summary>
    /// When this is true, MoveXAbs, MoveXRel and WaitTillStops poll until the motor stops. Each
    /// loop re-checks the flag on every pass, so clearing it from another thread ends the polling.
    /// </summary>
    public bool allowLockingMove;
    /// <summary>
    /// The one port that every command, raw read and handshake uses. Callers change its ReadTimeout
    /// before particular reads and never restore it, so the timeout in force is whatever the last
    /// caller set.
    /// </summary>
    private SerialPort sp = new SerialPort();          

    /// <summary>
    /// True only for v24 and v24RS. It selects the ExecuteCmd protocol, "O" or "o" for status, and
    /// whether the ph, pl, pf, zg and zl downloads send anything at all.
    /// </summary>
    private bool isMoTex;
    private ManagementEventWatcher watcher = new ManagementEventWatcher();

    /// <summary>
    /// The number of attempts ExecuteCmd makes. With 3, a command is written at most three times
    /// before an empty result is returned.
    /// </summary>
    public int retryCountOnError = 3;
    private D_FUNCTIONS.D_LOGGER_fake logger = new D_FUNCTIONS.D_LOGGER_fake();

    public Settings_Hw settings_Hw = new Settings_Hw();

    public UscController(STEPPER_COMMON.UsbInfo controllerUsbInfo)
    {
        System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-GB");

        sp = new SerialPort();

        portName = controllerUsbInfo.portName;
        serialNumber = controllerUsbInfo.serialNumber;
        hardwareVersion = controllerUsbInfo.hardwareVersion;

        // The hardware version is fixed for the life of the object, so this protocol choice never
        // changes after construction.
        if (hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24 || hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24RS)
            isMoTex = true;

        logger.Path = D_FUNCTIONS.D_APPINFO.GetAllUsersAppDataPath + @"\Logs\";
        // An empty USB serial number gives the log file UnknownSerial.log. A serial number
        // downloaded later by Download_pw_SerialNumber does not rename the log file.
        if (SerialNumber.Length > 0)
            logger.filename = SerialNumber + "-d.log";
        else
            logger.filename = "UnknownSerial.log";

        logger.log("\r\n---------------- USC Created. ----------------\r\n", true);
    }

    // Returns GPIO state
    public bool GetADC(ref double a1, ref double a2, ref double a3, ref double a4)
    {
        // The reply must hold at least four semicolon-separated hex fields, which are assigned to
        // a1 to a4 in reply order. Any parse failure, including an empty reply while disconnected,
        // propagates as an exception, so the method never returns false.
        string res = ExecuteCmd("+FLB 9\r", CMD_TYPES.WaitForResponse);
        // GPIO3 GPIO2 GPIO1 GPIO0 //
        string[] sArr =res.Split(';');
        double dd = 0d;
        dd = int.Parse(sArr[0], NumberStyles.AllowHexSpecifier);
        // The factor is 5/65535. For example, the field "8000" is 32768, which gives about 2.50 V,
        // and "FFFF" is 65535, which gives 5.0 V.
        dd = 0.0000762951094834821d * dd; // 0-65536 => 0-5V		0.0000762951094834821008453414759446
        a1 = dd;
        dd = int.Parse(sArr[1], NumberStyles.AllowHexSpecifier);
        dd = 0.0000762951094834821d * dd; // 0-65536 => 0-5V
        a2 = dd;
        dd = int.Parse(sArr[2], NumberStyles.AllowHexSpecifier);
        dd = 0.0000762951094834821d * dd; // 0-65536 => 0-5V
        a3 = dd;
        dd = int.Parse(sArr[3], NumberStyles.AllowHexSpecifier);
        dd = 0.0000762951094834821d * dd; // 0-65536 => 0-5V
        a4 = dd;

        return true;
    }

    /// <summary>
    /// The text is logged before the write, so the log shows the attempted command even when Write
    /// throws.
    /// </summary>
    private void spWrite(string str)
    {
        logger.log("\r\n*-->" + str, false);
        sp.Write(str);
    }

    private string spReadline()
    {
        // ReadLine blocks for up to ReadTimeout and throws TimeoutException. It stops at NewLine,
        // which defaults to "\n", so a '\r' the device sends before it stays in the returned text.
        string res = sp.ReadLine();
        logger.log("\r\n*<--" + res, false);
        return res;
    }


    // Checks if the controller is in Bootloader state.
    public bool checkBootloaderState()
    {
        // Disconnect runs first so the port object is closed before it is reconfigured with the
        // same 38400 8N1 settings that Connect uses.
        Disconnect();
        try
        {
            sp.PortName = portName;
            sp.BaudRate = 38400;
            sp.Parity = Parity.None;
            sp.DataBits = 8;
            sp.StopBits = StopBits.One;               
            sp.ReadTimeout = SpReadTimeout_fast;
            sp.WriteTimeout = SpWriteTimeout;
            sp.Open();

            // Perform first read to check if device is already in BL state.

            spWrite("p\r");

            // This reads one byte within 70 ms. Only 'S' returns true; any other byte gives false,
            // and a timeout gives false after a message box. The port is closed on both exits.
            int resp1 = sp.ReadByte();
            if (resp1 == (byte)'S')
            {
                Disconnect();
                return true;
            }
        }
        catch (Exception ex1)
        {
            MessageBox.Show(ex1.Message);
            logger.log("\r\nCheck bootloader state #1 (" + portName + "):\r\n" + ex1.ToString() + "\r\n", true);
        }
        Disconnect();
        return false;
    }

    // Tries to connect to controller. There is no retry mechanis. This function should be put in loop 
    // when this function is used for connection retry.
    public bool Connect()
    {
        // Disconnect resets isConnected and the port before reopening, so a failed earlier attempt
        // leaves no state behind.
        Disconnect();

        // Open serial port
        try
        {
            sp.PortName = portName;
            sp.BaudRate = 38400;
            sp.Parity = Parity.None;
            sp.DataBits = 8;
            sp.StopBits = StopBits.One;               
            // The short timeout makes each handshake ReadByte fail within 70 ms instead of
            // hanging, which lets callers retry this method in a loop.
            sp.ReadTimeout = SpReadTimeout_fast;
            sp.WriteTimeout = SpWriteTimeout;
            sp.Open();
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message);
            logger.log("\r\nConnect error #1 (" + portName + "):\r\n" + e.ToString() + "\r\n", true);
            Disconnect();
            return false;
        }

        // 4) Supply command 'p' to ACK the CDC virtual RS232 port.
        // 5) Receive "p" echo(from device).
        // 6) Receive "U" (from device).
        try
        {
            // Two empty writes with pauses come first, then the input buffer is discarded again.
            // Whatever the device sent in between is therefore gone before the 'p' probe, and the
            // next bytes read are the probe's answer.
            sp.DiscardInBuffer();
            spWrite("");
            Thread.Sleep(5);
            spWrite("");
            Thread.Sleep(10);
            sp.DiscardInBuffer();
            Thread.Sleep(5);
            spWrite("p\r");
            Thread.Sleep(10);
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message);
            logger.log("\r\nConnect error #2 (" + portName + "):\r\n" + e.ToString() + "\r\n", true);
            Disconnect();
            return false;
        }


        int data1;
        int data2;
        try
        {
            // The device must echo 'p' and then send 'U'. Any other first byte leads to error #5,
            // any other second byte to error #4, and a timeout on either byte to error #3; every
            // path closes the port.
            data1 = sp.ReadByte();

            if (data1 == (byte)'p')
            {
                data2 = sp.ReadByte();

                if (data2 == (byte)'U')
                {
                    sp.DiscardInBuffer();

                    // isConnected has to be set before DownloadSettings_ALL, because ExecuteCmd
                    // returns at once with an empty string while it is false, and every download
                    // would then fail.
                    isConnected = true;

                    DownloadSettings_ALL();

                    // Removing the handler before adding it keeps repeated Connect calls from
                    // attaching it twice, which would make OnDeviceLost fire more than once.
                    watcher.EventArrived -= watcher_EventArrived;
                    watcher.EventArrived += watcher_EventArrived;
                    // EventType 3 limits the events to device removals. Any removal on the machine
                    // triggers the handler, which then checks whether this port is the one that
                    // went away.
                    watcher.Query = new EventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3");
                    watcher.Start();

                    return true;
                }

                MessageBox.Show("Controller did not respond with 'USB mode...'. Try reconnecting\r\ncontroller power supply or reflash firmware using firmware tool.", "Connect error");
                logger.log("\r\nConnect error #4 (" + portName + "):\r\nController did not respond. Try reconnecting controller power supply or reflash firmwareusing firmware tool.\r\n", true);
                Disconnect();
                return false;
            }

            MessageBox.Show("Controller did not respond to 'p' command. Try reconnecting\r\ncontroller power supply or reflash firmware using firmware tool.", "Connect error");
            logger.log("\r\nConnect error #5 (" + portName + "):\r\nController did not respond. Try reconnecting controller power supply or reflash firmware using firmware tool.\r\n", true);
            Disconnect();
            return false;
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message);
            logger.log("\r\nConnect error #3 (" + portName + "):\r\n" + e.ToString() + "\r\n", true);
            Disconnect();
            return false;
        }
    }

    // There was an error with serial port. Probably device was disconnected. We have to call event outside of this async handler.
    private void watcher_EventArrived(object sender, EventArrivedEventArgs e)
    {
        // A removal of some other device leaves this port in the list, so the handler returns
        // without doing anything. The local variable sp shadows the port field inside the loop.
        string[] serialPorts = SerialPort.GetPortNames();
        foreach (string sp in serialPorts)
            if (sp == portName) return;

        // The port is closed first, and then OnDeviceLost receives the stored port name and serial
        // number. The serial number may have been replaced by Download_pw_SerialNumber after
        // connecting.
        Disconnect();
        // device is not there anymore. trigger event
        if (OnDeviceLost != null)
            OnDeviceLost(portName, serialNumber);
    }
        
    /// <summary>
    /// The order matters. Status runs before the firmware version, so its parse sees version 0; the
    /// zoom limits come after the version because they need version 13 or later; and the serial
    /// number comes last because it may replace serialNumber. Each return value is ignored, so one
    /// failed group does not stop the others.
    /// </summary>
    public void DownloadSettings_ALL()
    {
        Download_O_Status();
        Download_zg_Status();
        Download_FirmwareVersion();
        DownloadSettings_pc_UscParameters_Main();
        DownloadSettings_pf_CalibrationConstants();
        DownloadSettings_ph_HomingSettings();
        DownloadSettings_pl_LimitSwitchSettings();
        DownloadSettings_zl_ZoomLimitsSettings();
        Download_n_Name();
        Download_pw_SerialNumber();
    }
  
    String portName;
    public String PortName { get{return portName;} }

    bool isConnected = false;
    public bool IsConnected { get{return isConnected;} }

    String serialNumber;
    public String SerialNumber { get{return serialNumber;} }

    STEPPER_COMMON.HARDWARE_VERSIONS hardwareVersion;

    public STEPPER_COMMON.HARDWARE_VERSIONS HardwareVersion { get { return hardwareVersion; } }

    public void Disconnect()
    {
        // Clearing the flag first makes any ExecuteCmd that runs during teardown return early
        // instead of touching a disposed port.
        isConnected = false;
        try
        {
            sp.Dispose();
        }
        catch (Exception e) 
        {
            logger.log("\r\nDisconnect error:\r\n" + e.Message + "\r\n", true);
        }

        try
        {
            // Errors from stopping the watcher are ignored, so Disconnect also works before the
            // watcher has ever started.
            watcher.Stop();
            watcher.Dispose();
        }
        catch 
        { 
          
        }

    }

    /// <summary>
    /// WaitForResponse writes a command and reads one reply line with retries. DoNotWaitResponse
    /// only writes. ReadBuffer reads one line without writing. The MoTex path ignores this value
    /// and always writes and then reads.
    /// </summary>
    private enum CMD_TYPES : byte
    {
        WaitForResponse,
        DoNotWaitResponse,
        ReadBuffer
    }

    /// <summary>
    /// The previous command and its type, printed in the Err2 console message to show what preceded
    /// a failed exchange.
    /// </summary>
    private struct DEBUG_STRUCT
    {
        public string previousCmd;
        public CMD_TYPES previousCmdType;
    }

    private DEBUG_STRUCT debugStruct = new DEBUG_STRUCT();

    /// <summary>
    /// The result is the reply text with the command echo and framing removed, or an empty string
    /// when the device is disconnected or every attempt fails. The non-MoTex path returns error
    /// text from two of its failure branches instead of throwing. Callers therefore detect failure
    /// only when the text does not parse.
    /// </summary>
    private string ExecuteCmd(String cmd,CMD_TYPES cmdType)
    {
        string ret = "";
        int retryCnt=0;

        if (!isMoTex)
        {
            ret = "";
            retryCnt = 0;

            // While disconnected, the command is recorded and never written, so every caller
            // receives an empty reply.
            if (!IsConnected)
            {
                debugStruct.previousCmd = cmd;
                debugStruct.previousCmdType = cmdType;
                return "";
            }

            if (cmdType == CMD_TYPES.ReadBuffer)
            {
                try
                {
                    // The long timeout stays in force after this read, so later commands keep
                    // waiting up to 1000 ms until a caller lowers it again.
                    sp.ReadTimeout = SpReadTimeout_long;
                    ret = spReadline();
                    ret = ret.TrimStart(new char[] { '\r' });
                    ret = ret.TrimEnd(new char[] { '\r' });
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Err1 (" + cmd + ", " + cmdType.ToString() + ": " + e.Message);
                    // A failed read returns this text instead of throwing. A caller that parses it
                    // then fails with a parse error rather than a timeout.
                    ret = "Error #2 in ExecuteCmd (cannot read)";
                }
            }
            else
            {
                // Wait for response - default
                if (cmdType == CMD_TYPES.WaitForResponse)
                {
                    while (retryCnt < retryCountOnError)
                    {
                        try
                        {
                            // Each attempt discards stale input, writes the command and reads one
                            // line with the 70 ms timeout. A timeout or write error waits 60 ms
                            // and tries again. Three failures take about 390 ms and leave ret
                            // empty.
                            sp.DiscardInBuffer();
                            sp.ReadTimeout = SpReadTimeout_fast;
                            spWrite(cmd);                    
                            ret = spReadline();
                            // This removes the device's echo of the command. For "pc\r" with the
                            // reply "pc 1;2;3\r", the echo "pc" is cut off and the leading space
                            // is trimmed, which leaves "1;2;3\r". A reply that does not start with
                            // the echo is returned unchanged.
                            if (ret.StartsWith(cmd.TrimEnd(new char[] { '\r' })) || ret.StartsWith(cmd))
                            {
                                ret = ret.Substring(cmd.TrimEnd(new char[] { '\r' }).Length).TrimStart(new char[] { ' ', '\r' });
                            }
                        }
                        catch (Exception e)
                        {
                            System.Console.WriteLine("Err2 (" + cmd + ", " + cmdType.ToString() + "\r\nPrevious: " + debugStruct.previousCmd + debugStruct.previousCmdType.ToString() + ";\r\n" + e.Message);
                            retryCnt++;
                            Thread.Sleep(60);
                            continue;
                        }
                        break;
                    }
                }
                else
                {
                    try
                    {
                        // A write-only command records no reply. On failure the returned text is
                        // an error message, which callers of write-only commands mostly ignore.
                        spWrite(cmd);                  
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("Err3 (" + cmd + ", " + cmdType.ToString() + ": " + e.Message);
                        ret = "Error #4 in ExecuteCmd (cannot write";
                    }
                }
            }
            logger.log(ret, false);
            debugStruct.previousCmd = cmd;
            debugStruct.previousCmdType = cmdType;
            return ret;
        }

        #region motex

        // On MoTex hardware every command, including write-only ones, waits for a reply line. The
        // read timeout is whatever the port currently holds: 70 ms after Connect, or 1000 ms after
        // MoveXAbs has set it.
        ret = "";
        retryCnt = 0;
        string rxData = "";
        while (retryCnt < retryCountOnError)
        {
            // A Disconnect from another thread during the retries stops the loop with an empty
            // reply.
            if (!IsConnected)
            {
                return ret;
            }
            try
            {
                sp.DiscardInBuffer();
                spWrite(cmd);

                rxData = spReadline();
                int len2 = rxData.Length;
                if (rxData.Length > 3)
                {
                    // A reply counts as complete only when it ends in space, '>', '\r'. For "O\r"
                    // with the reply "O 0;123;0 >\r", the echo is stripped and the trailing " >\r"
                    // trimmed, which leaves "0;123;0". A line without that ending uses up one
                    // attempt.
                    if ((rxData[len2 - 3] == ' ') && (rxData[len2 - 1] == '\r') && (rxData[len2 - 2] == '>'))
                    {
                        ret = rxData.StartsWith(cmd.TrimEnd(new char[] { '\r' })) ? rxData.Substring(cmd.TrimEnd(new char[] { '\r' }).Length).TrimStart(new char[] { ' ', '\r' }) : rxData;
                        ret = ret.TrimEnd(new char[] { ' ', '>', '\r' });
                        return ret;
                    }
                }
                else
                {
                    // Replies of three characters or fewer are logged. Longer replies without the
                    // prompt are not logged, but they still use up an attempt.
                    logger.log("\r\nError:\r\nExecCmd: Response bad. Response was:" + rxData, true);
                }
                retryCnt++;
            }
            catch (Exception)
            {
                // Timeouts and write errors use up an attempt with no pause between attempts,
                // unlike the 60 ms wait on the non-MoTex path.
                retryCnt++;
                continue;
            }
        }
        #endregion motex

        return ret;
    }

    #region Basic Responses

    public bool Download_FirmwareVersion()
    {
        try
        {
            // Execute command
            string resp = ExecuteCmd("v\r", CMD_TYPES.WaitForResponse);

            // A short pause after the version query before the next command is sent to the device.
            Thread.Sleep(10);

            // A non-numeric reply or a number above 255 throws here, so the method returns false
            // and FirmwareVersion keeps its previous value.
            settings_Hw.FirmwareVersion = Convert.ToByte(resp);

            return true;
        }
        catch
        {
            return false;
        }
    }

    public UscParameters_Main ParseParameters(string response)
    {
        UscParameters_Main parameters = new UscParameters_Main();

        // The reply needs at least 24 tokens. Tokens 0 and 1 are not read, and tokens 2 to 23 map
        // to the fields by the indices below. Too few tokens throws IndexOutOfRangeException,
        // which DownloadSettings_pc_UscParameters_Main catches.
        string[] parsed = response.Split(';');
        
        // Software settings.   Numbers are hardware version(v24)
        parameters.accel = Convert.ToByte(parsed[2]);
        parameters.countStepsT = D_FUNCTIONS.D_Conversion.CharToBool(parsed[15]);
        parameters.decel = Convert.ToByte(parsed[3]);
        parameters.dirT = D_FUNCTIONS.D_Conversion.CharToBool(parsed[16]);
        parameters.enableT = D_FUNCTIONS.D_Conversion.CharToBool(parsed[17]);
        parameters.pwm_motion = Convert.ToByte(parsed[5]);
        parameters.pwm_standby = Convert.ToByte(parsed[6]);
        parameters.pwm_ttl = Convert.ToByte(parsed[7]);
        parameters.sleepT = D_FUNCTIONS.D_Conversion.CharToBool(parsed[18]);
        parameters.softwareDirT = D_FUNCTIONS.D_Conversion.CharToBool(parsed[19]);
        parameters.softwareEnableT = D_FUNCTIONS.D_Conversion.CharToBool(parsed[20]);
        parameters.speed = Convert.ToUInt16(parsed[4]);
        parameters.zpReportCoordinateT = D_FUNCTIONS.D_Conversion.CharToBool(parsed[21]);
        parameters.zpResetStepsT = D_FUNCTIONS.D_Conversion.CharToBool(parsed[22]);
        parameters.zpStopT = D_FUNCTIONS.D_Conversion.CharToBool(parsed[23]);

        parameters.countStepsU = D_FUNCTIONS.D_Conversion.CharToBool(parsed[13]);
        parameters.enableMotor = D_FUNCTIONS.D_Conversion.CharToBool(parsed[9]);
        parameters.sleepU = D_FUNCTIONS.D_Conversion.CharToBool(parsed[10]);
        parameters.zpReportCoordinateU = D_FUNCTIONS.D_Conversion.CharToBool(parsed[12]);
        parameters.zpResetStepsU = D_FUNCTIONS.D_Conversion.CharToBool(parsed[11]);
        parameters.zpStopU = D_FUNCTIONS.D_Conversion.CharToBool(parsed[14]);

        // Convert.ToChar(string) throws unless token 8 is exactly one character. An unlisted
        // character throws as well, so no partial structure is ever returned.
        switch (Convert.ToChar(parsed[8]))
        {
            case ('1'):
                parameters.resolution = STEPPER_COMMON.RESOLUTIONS.FULL;
                break;
            case('2'):
                parameters.resolution = STEPPER_COMMON.RESOLUTIONS.HALF;
                break;
            case ('4'):
                parameters.resolution = STEPPER_COMMON.RESOLUTIONS.QUARTER;
                break;
            case ('8'):
                parameters.resolution = STEPPER_COMMON.RESOLUTIONS.EIGHT;
                break;
            case ('6'):
                parameters.resolution = STEPPER_COMMON.RESOLUTIONS.SIXTEEN;
                break;
            default:
                throw new Exception("Parameter not correct!");
        }
        return parameters;
    }

    public void MoveInJoggingMode(DIRECTIONS dir)
    {
        // On MoTex hardware the direction byte is sent as "y 0" or "y 1".
        if (isMoTex)
        {
            ExecuteCmd(string.Format("y {0}\r", (byte)dir), CMD_TYPES.DoNotWaitResponse);
        }
        else
        {
            // Firmware below 12 returns without sending a command or refreshing the status.
            if (settings_Hw.FirmwareVersion < 12)
                return;

            if (settings_Hw.FirmwareVersion == 12)
            {
                // Old jogging
                ExecuteCmd(string.Format("y {0}\r", (byte)dir), CMD_TYPES.DoNotWaitResponse);
                if (!isMoTex) System.Threading.Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
            }
            else if (settings_Hw.FirmwareVersion >= 13)
            {
                // New jogging
                int pos = 0;
                // Firmware 13 and later jogs by sending an absolute target far beyond any normal
                // position, 1073741823 for CW and -1073741824 otherwise, on the same "y" command
                // that MoveInJoggingModeTo uses.
                if (dir == DIRECTIONS.CW)
                    pos = 1073741823;
                else
                    pos = -1073741824;

                ExecuteCmd(string.Format("y {0}\r", pos), CMD_TYPES.DoNotWaitResponse);
                if (!isMoTex) System.Threading.Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
            }
        }

        // The status is refreshed after a jog starts, so settings_Hw shows the device's state from
        // just after the command.
        Download_O_Status();
    }

    public void MoveInJoggingModeTo(int absoluteSteps)
    {
        // The firmware check comes before any hardware check, so MoTex hardware with firmware
        // below 12 also sends nothing.
        if (settings_Hw.FirmwareVersion < 13)
            return;
       
        ExecuteCmd(string.Format("y {0}\r", absoluteSteps), CMD_TYPES.DoNotWaitResponse);
        if (!isMoTex) System.Threading.Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);

        Download_O_Status();
    }

    public void MoveXAbs(Int32 pos)
    {
        if (pos > Int32.MaxValue)
            throw new Exception("Position " + pos + " is too high! Valid range: " + Int32.MinValue.ToString() + ".." + Int32.MaxValue.ToString() + " steps.");
        if (pos < Int32.MinValue)
            throw new Exception("Position " + pos + " is too low! Valid range: " + Int32.MinValue.ToString() + ".." + Int32.MaxValue.ToString() + " steps.");

        // The long timeout is set before the "g" command, so on MoTex hardware the wait for the
        // command's prompt line uses 1000 ms.
        sp.ReadTimeout = SpReadTimeout_long;
        ExecuteCmd(string.Format("g {0}\r", pos), CMD_TYPES.DoNotWaitResponse);
        // sleep is needed, but 10ms is not enough. Status would return invalid position.
        if (isMoTex) Thread.Sleep(10);
        else Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
        // This refresh comes after a pause of 10 ms on MoTex and 20 ms otherwise, and only then
        // does polling start.
        Download_O_Status();

        if (allowLockingMove)
        {
            // motion message might got lost - do status polling
            sp.ReadTimeout = SpReadTimeout_long;
            // This first poll is outside the try block, so a reply without ';' throws the parse
            // exception directly to the caller.
            AttDeviceStatus status = ParseCoordinatesAndRunningStatus(ExecuteCmd("o\r", CMD_TYPES.WaitForResponse));

            bool keepPolling = true;
            while (status.isRunning && keepPolling == true && allowLockingMove)
            {
                // The status is polled every 401 ms until the run state reads 0. Any failure
                // inside the loop is turned into the "No response while moving Absolute"
                // exception.
                Thread.Sleep(401);
                sp.ReadTimeout = SpReadTimeout_fast;
                try
                {
                    status = ParseCoordinatesAndRunningStatus(ExecuteCmd("o\r", CMD_TYPES.WaitForResponse));
                }
                catch
                {
                    keepPolling = false;
                    throw new Exception("No response while moving Absolute");
                }
            }
        }
    }

    public void MoveXRel(Int32 pos)
    {
        // update status
        Download_O_Status();

        // This is the step position from the status refresh just above, used to check that the
        // target stays within Int32.
        Int32 curPos = settings_Hw.statusBe.stepPosition;

        // The sum is computed in long so it cannot wrap. For example, curPos 2147483000 plus pos
        // 1000 is 2147484000, which is above Int32.MaxValue, so the method throws before anything
        // is sent.
        if (((long)curPos + pos) > Int32.MaxValue)
            throw new Exception("Relative move " + pos + " is too high! Valid range: " + Int32.MinValue.ToString() + ".." + Int32.MaxValue.ToString() + " steps.");
        if (((long)curPos + pos) < Int32.MinValue)
            throw new Exception("Relative move " + pos + " is too low! Valid range: " + Int32.MinValue.ToString() + ".." + Int32.MaxValue.ToString() + " steps.");

        string st = ExecuteCmd(string.Format("m {0}\r", pos), CMD_TYPES.DoNotWaitResponse);                   
        // sleep is needed, but 10ms is not enough. Status would return invalid position.
        if (isMoTex) Thread.Sleep(10);
        else Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);

        Download_O_Status();

        AttDeviceStatus status = new AttDeviceStatus();
        if (allowLockingMove)
        {
            // motion message might got lost - do status polling
            status.isRunning = true;
            status.StepPosition = 0;
            int cnt = 0;
            bool keepPolling = true;

            while (status.isRunning && keepPolling == true && allowLockingMove)
            {
                sp.ReadTimeout = SpReadTimeout_fast;

                // This loop has no sleep between polls. cnt is never reset, so failures add up
                // across passes, and once three have happened in total the outer loop stops
                // without throwing.
                while (cnt < 10)
                {
                    try
                    {
                        st = ExecuteCmd("o\r", CMD_TYPES.WaitForResponse);
                        status = ParseCoordinatesAndRunningStatus(st);
                    }
                    catch (Exception)
                    {
                        cnt++;
                        continue;
                    }
                    break;
                }

                if (cnt > 2)
                    keepPolling = false;
            }
        }
    }

    #endregion

    #region Motor Parameters Download

    public bool DownloadSettings_pc_UscParameters_Main()
    {

        try
        {
            // The method returns false on a missing reply, bad tokens or an unknown resolution
            // character, and mainSett keeps its old value in each case. ResetDevice relies on this
            // false result to detect that the device is not answering yet.
            settings_Hw.mainSett = ParseParameters(ExecuteCmd("pc\r", CMD_TYPES.WaitForResponse));

            return true;
        }
        catch (Exception e)
        {
            logger.log("\r\nError DownloadSettings_pc_UscParameters_Main, catch: " + e.Message + "\r\n", true);
            return false;
        }

     }


    bool parse_status_zoom(string response, out DeviceStatus_Zoom status)
    {
        // This check sits outside the try block, so non-MoTex callers get an exception instead of
        // a false result.
        if (!isMoTex)
            throw new Exception("Cannot parse status with \"parse_status\". Device is not MoTex");

        try
        {
            if (response.Contains(";"))
            {
                string[] tokens = response.Split(';');

                // The reply needs three tokens: the running flag, the zoom as an unsigned 16-bit
                // number, and a limit state cast to CALIBRATION_STATES.
                status.isRunning = D_FUNCTIONS.D_Conversion.CharToBool(tokens[0]);
                status.zoom = Convert.ToUInt16(tokens[1]);
                status.hwLimitState = (CALIBRATION_STATES)(Convert.ToByte(tokens[2]));

                return true;
            }
            else
            {
                logger.log("\r\nError! parse_status - no Catch:\r\npassed string was:\r\n" + response + "\r\n", true);
                status = new DeviceStatus_Zoom();
                return false;
            }
        }
        catch (Exception exc)
        {
            logger.log("\r\nError! parse_status:\r\n" + exc.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
            status = new DeviceStatus_Zoom();
            return false;
        }

    }

    public bool Download_zg_Status()
    {
        // Non-MoTex hardware reports success without sending anything, so statusZoom stays at its
        // default there.
        if (!isMoTex) return true;

        DeviceStatus_Zoom status = new DeviceStatus_Zoom();
        string response = "";
        try
        {
            if (isMoTex)
            {
                response = ExecuteCmd("zg\r", CMD_TYPES.WaitForResponse);

                if (parse_status_zoom(response, out status))
                {
                    settings_Hw.statusZoom = status;
                    return true;
                }
                return false;
            } 
            else
            {
                throw new Exception("download_zg_Status: Device is not Motex.");
            }
            
        }
        catch (Exception exc)
        {
            logger.log("\r\nError! Download_zg_Status:\r\n" + exc.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
            return false;

        }
    }

    /// <summary>
    /// Only v24 and v24RS accept this. Other hardware throws before anything is sent. After a 10 ms
    /// pause the zoom status is read back into statusZoom.
    /// </summary>
    public void setZoom(int zoom)
    {
        // check whether controller can use command...
        if (hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24 || hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24RS)
        {
            //set zoom
            ExecuteCmd(string.Format("zs {0}\r", zoom), CMD_TYPES.DoNotWaitResponse);
            System.Threading.Thread.Sleep(10);
            //read zoom
            Download_zg_Status();
        }
        else
            throw new Exception("GetZoom(): Device is not Motex.");
    }

    /// <summary>
    /// The frequency is the divisor divided by (65535 minus speed). On v24 and v24RS, speed 47103
    /// leaves 18432, so 18432000/18432 gives 1000. Elsewhere, speed 57535 leaves 8000, so
    /// 8000000/8000 gives 1000. Speed 65535 divides by zero and gives +Infinity.
    /// </summary>
    public double GetFrequencyFromSpeed(UInt16 speed)
    {
        double frequency;
        if (hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24 || hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24RS)
            frequency = 1d / ((0xFFFF - speed)/(18432000.0d));
        else
            frequency = 1d / ((0xFFFF - speed)/(8000000.0d));

        return frequency;
    }

    /// <summary>
    /// This is the inverse of GetFrequencyFromSpeed, truncated toward zero by the cast. On v24, f =
    /// 1000 gives 47103. Elsewhere, f = 3000 gives 62868.33, which becomes 62868.
    /// </summary>
    public UInt16 GetSpeedFromFrequency(double f)
    {
        double speed;
        if (hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24 || hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24RS)
            speed = 0xFFFF - (18432000.0d) / f;
        else
            speed = 0xFFFF - (8000000.0d) / f;

        // Frequencies too low to fit give a negative speed, and those return 1. For example, f =
        // 200 on v24 gives 65535 - 92160. f = 0 gives negative infinity and also returns 1.
        if (speed < 0) return 1;
        return (UInt16)(speed);
    }    

    #endregion

    #region USC DC specific functions

    //h
    public void SetHome()
    {
        ExecuteCmd("h\r", CMD_TYPES.DoNotWaitResponse);
        // Only non-MoTex hardware pauses here, for 2 ms, because the MoTex path already waits for
        // the prompt before returning.
        if (!isMoTex) System.Threading.Thread.Sleep(2);

        Download_O_Status();
    }

    //s {number}
    public void SetSpeed(ushort param)
    {
        // The device's pc parameters are read back so mainSett.speed holds what the device
        // accepted, not what was requested.
        ExecuteCmd("s " + param + "\r", CMD_TYPES.DoNotWaitResponse);

        // Note, setting absolute speed will change current speed settings.
        DownloadSettings_pc_UscParameters_Main();
    }

    //a {number}
    public void SetAcceleration(byte param)
    {
        ExecuteCmd("a " + param + "\r", CMD_TYPES.DoNotWaitResponse);

        DownloadSettings_pc_UscParameters_Main();
    }

    //d {number}
    public void SetDeceleration(byte param)
    {
        ExecuteCmd("d " + param + "\r", CMD_TYPES.DoNotWaitResponse);

        DownloadSettings_pc_UscParameters_Main();
    }

    //ws {number}
    public void SetStandbyPower(byte param)
    {
        ExecuteCmd("ws " + param + "\r", CMD_TYPES.DoNotWaitResponse);

        DownloadSettings_pc_UscParameters_Main();
    }

    //wm {number}
    public void SetMotionPower(byte param)
    {
        ExecuteCmd("wm " + param + "\r", CMD_TYPES.DoNotWaitResponse);

        DownloadSettings_pc_UscParameters_Main();
    }

    //wt {number}
    public void SetTtlPower(byte param)
    {
        ExecuteCmd("wt " + param + "\r", CMD_TYPES.DoNotWaitResponse);

        DownloadSettings_pc_UscParameters_Main();
    }

    //Stop.
    public void Stop()
    {
        // Stop and Break send their command without refreshing the status. Call Download_O_Status
        // or WaitTillStops afterwards to see the result.
        ExecuteCmd("stop\r", CMD_TYPES.DoNotWaitResponse);
    }

    //Wait till stopped
    public void WaitTillStops()
    {
        AttDeviceStatus status = new AttDeviceStatus();

        // When allowLockingMove is false, the method returns at once without checking anything.
        if (allowLockingMove)
        {
            // motion message might got lost - do status polling
            
            status.isRunning = true;

            string st;
            bool keepPolling = true;
            while (status.isRunning && keepPolling == true && allowLockingMove)
            {
                // The status is polled every 204 ms until the run state reads 0. A reply without
                // ';', such as the empty string ExecuteCmd returns after failed retries, throws
                // "No response while waiting stop".
                Thread.Sleep(204);
                sp.ReadTimeout = SpReadTimeout_fast;
                try               
                {
                    st = ExecuteCmd("o\r", CMD_TYPES.WaitForResponse);
                }
                catch
                {
                    keepPolling = false;
                    throw new Exception("Error: No response while waiting stop");
                }

                if (st.Contains(";"))
                    status = ParseCoordinatesAndRunningStatus(st);
                else
                    throw new Exception("Error: No response while waiting stop");
            }
        }
    }
    public void SetStepPosition(Int32 stepPosition)
    {
        // "i" followed by the number, such as "i -500", is sent. The status is then refreshed so
        // stepPosition shows the new value.
        ExecuteCmd("i " + stepPosition + "\r", CMD_TYPES.DoNotWaitResponse);
        Download_O_Status();
    }

    //Break.
    public void Break()
    {
        ExecuteCmd("b\r", CMD_TYPES.DoNotWaitResponse);
    }

    #endregion

    #region USC DC Settings Download & Upload

    //>Lp n
    //    positive software limit in steps (32 bit)
    //    should be > -2147483647
    //    must be >= negative limit otherwise value will be fixed to negative value
    //
    public void SetSettings_Lp_LimitSoftwarePositiveValue(int positiveValue)
    {
        ExecuteCmd("Lp " + positiveValue.ToString() + "\r", CMD_TYPES.DoNotWaitResponse);
        // The limit settings are read back because the device may replace the value. On non-MoTex
        // hardware this read returns true without sending anything.
        DownloadSettings_pl_LimitSwitchSettings();
    }

    //>Ln n
    //    negative software limit in steps (32 bit)
    //    should be < 2147483647
    //    must be <=  positive limit, otherwise value will be fixed to positive value
    public void SetSettings_Ln_LimitSoftwareNegativeValue(int negativeValue)
    {
        // Unlike Lp, this waits for and discards a reply line before the limits are read back.
        ExecuteCmd("Ln " + negativeValue.ToString() + "\r", CMD_TYPES.WaitForResponse);
        DownloadSettings_pl_LimitSwitchSettings();
    }

    //>sf n v
    //    n - constant number (byte)
    //    v - value(double)
    public bool SetSettings_sf_CalibrationValues(byte constantNum, decimal value)
    {
        // The command is sent only if a status download succeeds first. The value uses
        // decimal.ToString with the current culture, so it reads, for example, "sf 2 0.125" under
        // en-GB.
        if (Download_y_Status())
        {
            ExecuteCmd("sf " + constantNum.ToString() + " " + value.ToString() + "\r", CMD_TYPES.DoNotWaitResponse);
            return true;
        }
        return false;
    }

    public void SetSettings_H1_HomingDirAndOffset(UscParameters_Homing parameters)
    {
        // The direction byte and offset are joined with ';'. For example, POSITIVE with offset 500
        // gives "H1 1;500\r".
        ExecuteCmd("H1 " + ((byte)parameters.bHoming_HomingDirection).ToString() + ";" + parameters.lHoming_OffsetValue.ToString() + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_ph_HomingSettings();
    }

    public void SetSettings_H2_HomeToValue(Int32 steps)
    {
        ExecuteCmd("H2 " + steps.ToString() + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_ph_HomingSettings();
    }

    //j
    // if no response confirmation is received, after certain amount of time, this fcn will
    // return false, indicating reset failure => should be retried.
    public bool ResetDevice(bool waitForRespond)
    {
        // Up to 1000 pc downloads are tried while the device restarts. Each failure already
        // includes ExecuteCmd's own retries, so the wait can be long before false is returned.
        int attemptsLeft = 1000;

        ExecuteCmd("j\r", CMD_TYPES.DoNotWaitResponse);
        if (waitForRespond)
        {
            // Firmware below 11 is given a fixed 3-second wait. For it the method always returns
            // true, whether or not the device came back.
            if (settings_Hw.FirmwareVersion < 11)
            {
                System.Threading.Thread.Sleep(3000);
            }
            else
            {
                while (true)
                {
                    if (waitForRespond)
                    {
                        if (DownloadSettings_pc_UscParameters_Main() == false)
                        {
                            attemptsLeft--;
                            if (attemptsLeft == 0)
                                return false;
                            continue;
                        }
                    }
                    break;
                }
            }
        }
        return true;
    }

    //zp
    public void GotoZeroPosition()
    {
        if (isMoTex)
        {
            // MoTex waits for the prompt before returning. Non-MoTex only writes and then pauses
            // for the fixed motion delay.
            ExecuteCmd("zp\r", CMD_TYPES.WaitForResponse);
        }
        else
        {
            ExecuteCmd("zp\r", CMD_TYPES.DoNotWaitResponse);
            // sleep is needed to prevent sending commands to controller while it's already jogging
            System.Threading.Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
        }

        Download_O_Status();
    }

    //dir
    public void SetDirT(string param)
    {
        // The text is passed to the device without any checking, and mainSett is then read back to
        // show what the device accepted.
        ExecuteCmd("dir " + param + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //ent
    public void SetEnT(string param)
    {
        ExecuteCmd("ent " + param + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //en
    public void SetEnU(bool isMotorEnabled)
    {
        // The flag is converted to a single character by D_Conversion.BoolToChar before it is
        // sent.
        ExecuteCmd("en " + D_Conversion.BoolToChar(isMotorEnabled) + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //u
    public void ClearError()
    {
        // After "u" the status is refreshed so statusBe.error shows whether the error was cleared.
        ExecuteCmd("u\r", CMD_TYPES.DoNotWaitResponse);
        Download_O_Status();
    }

    //zl
    public bool DownloadSettings_zl_ZoomLimitsSettings()
    {
        // Both checks return true without a request. This includes the case where FirmwareVersion
        // is still 0 because the version download failed.
        if (!isMoTex) return true;
        if (settings_Hw.FirmwareVersion < 13) return true;

        UscParameters_ZoomLimits zoomLimits = new UscParameters_ZoomLimits();

        string rxData = "";
        try
        {
            rxData = ExecuteCmd("zl\r", CMD_TYPES.WaitForResponse);
            // A reply without ';' returns false without logging. Only exceptions from parsing are
            // logged.
            if (rxData.Contains(";"))
            {
                string[] parseStr = rxData.Split(';');

                zoomLimits.zoomMin = Convert.ToUInt16(parseStr[0]);
                zoomLimits.zoomMax = Convert.ToUInt16(parseStr[1]);

                settings_Hw.zoomLimits = zoomLimits;
                return true;
            }
        }
        catch (Exception exc)
        {
            logger.log("\r\nError! GetLimitSwitchSettings:\r\n" + exc.Message + "\r\nReceived string was:\r\n" + rxData + "\r\n", true);
        }
        return false;
    }

    //xxx
    public void SendString(string str)
    {
        // The string is sent as it stands with "\r" added, and no reply is awaited on non-MoTex
        // hardware and nothing is refreshed. The cache therefore does not reflect what the command
        // changed.
        ExecuteCmd(str + "\r", CMD_TYPES.DoNotWaitResponse);
    }

    public bool DownloadSettings_ph_HomingSettings()
    {
        if (!isMoTex) return true;

        UscParameters_Homing homingS = new UscParameters_Homing();

        string rxData = "";
        try
        {
            // The reply needs three tokens, in this order: direction byte, offset and home value.
            rxData = ExecuteCmd("ph\r", CMD_TYPES.WaitForResponse);
            if (rxData.Contains(";"))
            {
                string[] parseStr = rxData.Split(';');

                homingS.bHoming_HomingDirection = (DIRECTIONS)Convert.ToByte(parseStr[0]);
                homingS.lHoming_OffsetValue = Convert.ToInt32(parseStr[1]);
                homingS.lHoming_Value = Convert.ToInt32(parseStr[2]);

                settings_Hw.homingSett = homingS;

                return true;
            }
            else
            {
                logger.log("\r\nError! DownloadSettings_ph_HomingSettings - no Catch:\r\nReceived string was:\r\n" + rxData + "\r\n", true);
                return false;
            }
        }
        catch (Exception exc)
        {
            logger.log("\r\nError! DownloadSettings_ph_HomingSettings:\r\n" + exc.Message + "\r\nReceived string was:\r\n" + rxData + "\r\n", true);
            return false;
        }
    }

    public bool DownloadSettings_pl_LimitSwitchSettings()
    {
        if (!isMoTex) return true;

        UscParameters_LimitSwitches limitS = new UscParameters_LimitSwitches();

        string rxData = "";
        try
        {
            // The reply needs ten tokens: eight flags and then the negative and positive limits.
            // The token order is not the field declaration order, so keep this mapping and the k1
            // builder below in step.
            rxData = ExecuteCmd("pl\r", CMD_TYPES.WaitForResponse);
            if (rxData.Contains(";"))
            {
                string[] parseStr = rxData.Split(';');

                limitS.bLimit_AbortOnPositiveEnable = D_FUNCTIONS.D_Conversion.CharToBool(parseStr[0]);
                limitS.bLimit_AbortOnNegativeEnable = D_FUNCTIONS.D_Conversion.CharToBool(parseStr[1]);
                limitS.bLimit_AllowMotionAboveHardwareLimitNeg = D_FUNCTIONS.D_Conversion.CharToBool(parseStr[2]);
                limitS.bLimit_AllowMotionAboveHardwareLimitPos = D_FUNCTIONS.D_Conversion.CharToBool(parseStr[3]);
                limitS.bLimit_AllowMotionAboveSoftwareLimitLimitNeg = D_FUNCTIONS.D_Conversion.CharToBool(parseStr[4]);
                limitS.bLimit_AllowMotionAboveSoftwareLimitLimitPos = D_FUNCTIONS.D_Conversion.CharToBool(parseStr[5]);
                limitS.bLimit_NegativeSwActiveLevel = D_FUNCTIONS.D_Conversion.CharToBool(parseStr[6]);
                limitS.bLimit_PositiveSwActiveLevel = D_FUNCTIONS.D_Conversion.CharToBool(parseStr[7]);
                limitS.lLimit_SoftwareLimitNegValue = Convert.ToInt32(parseStr[8]);
                limitS.lLimit_SoftwareLimitPosValue = Convert.ToInt32(parseStr[9]);

                settings_Hw.limitSwSett = limitS;
                                   
                return true;
            }
        }
        catch (Exception exc)
        {
            logger.log("\r\nError! GetLimitSwitchSettings:\r\n" + exc.Message + "\r\nReceived string was:\r\n" + rxData + "\r\n", true);
        }
        return false;
    }

    //>k1 n
    public void SetSettings_k1_LimitSwitchSettings(UscParameters_LimitSwitches parameters)
    {
        // This builds 16 characters with flags at the even positions and ';' at the odd ones,
        // ending in ';'. For example, it yields "1;0;1;0;0;0;1;1;". Nothing is read back
        // afterwards, so call DownloadSettings_pl_LimitSwitchSettings to refresh the cache.
        char[] settingsStr = new char[16];

        for (int i = 1; i < 16; i += 2)
            settingsStr[i] = ';';

        settingsStr[0] = D_FUNCTIONS.D_Conversion.BoolToChar(parameters.bLimit_AbortOnPositiveEnable);
        settingsStr[2] = D_FUNCTIONS.D_Conversion.BoolToChar(parameters.bLimit_AbortOnNegativeEnable);
        settingsStr[4] = D_FUNCTIONS.D_Conversion.BoolToChar(parameters.bLimit_AllowMotionAboveHardwareLimitNeg);
        settingsStr[6] = D_FUNCTIONS.D_Conversion.BoolToChar(parameters.bLimit_AllowMotionAboveHardwareLimitPos);
        settingsStr[8] = D_FUNCTIONS.D_Conversion.BoolToChar(parameters.bLimit_AllowMotionAboveSoftwareLimitLimitNeg);
        settingsStr[10] = D_FUNCTIONS.D_Conversion.BoolToChar(parameters.bLimit_AllowMotionAboveSoftwareLimitLimitPos);
        settingsStr[12] = D_FUNCTIONS.D_Conversion.BoolToChar(parameters.bLimit_NegativeSwActiveLevel);
        settingsStr[14] = D_FUNCTIONS.D_Conversion.BoolToChar(parameters.bLimit_PositiveSwActiveLevel);

        ExecuteCmd("k1 " + new string(settingsStr) + "\r", CMD_TYPES.DoNotWaitResponse);
    }

    public void SetSettings_r_Resolution(STEPPER_COMMON.RESOLUTIONS r)
    {
        // The default of 2 covers any enum value not listed below. SIXTEEN is sent as 6, matching
        // the character that ParseParameters reads.
        byte val = 2;
        //dr,d,d/2,d/4,d/8
        switch (r)
        {
            case STEPPER_COMMON.RESOLUTIONS.FULL:
                val = 1;
                break;
            case STEPPER_COMMON.RESOLUTIONS.HALF:
                val = 2;
                break;
            case STEPPER_COMMON.RESOLUTIONS.QUARTER:
                val = 4;
                break;
            case STEPPER_COMMON.RESOLUTIONS.EIGHT:
                val = 8;
                break;
            case STEPPER_COMMON.RESOLUTIONS.SIXTEEN:
                val = 6;
                break;
        }
        ExecuteCmd("r " + val + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //cst
    public void SetCountStepsT(string param)
    {
        // Like the other flag setters below, this sends one short command and then re-downloads
        // the pc parameters so mainSett stays in step.
        ExecuteCmd("cst " + param + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //zr
    public void SetZpReportU(bool param)
    {
        ExecuteCmd("zr " + D_FUNCTIONS.D_Conversion.BoolToChar(param) + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //zrt
    public void SetZpReportT(bool param)
    {
        ExecuteCmd("zrt " + D_FUNCTIONS.D_Conversion.BoolToChar(param) + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //zst
    public void SetZpResetT(string param)
    {
        ExecuteCmd("zst " + param + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //zs
    public void SetZpResetU(bool param)
    {
        ExecuteCmd("zs " + D_FUNCTIONS.D_Conversion.BoolToChar(param) + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //zb
    public void SetZpBreakU(bool param)
    {
        ExecuteCmd("zb " + D_FUNCTIONS.D_Conversion.BoolToChar(param) + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //zbt
    public void SetZpBreakT(bool param)
    {
        ExecuteCmd("zbt " + D_FUNCTIONS.D_Conversion.BoolToChar(param) + "\r", CMD_TYPES.DoNotWaitResponse);        
        DownloadSettings_pc_UscParameters_Main();
    }

    //sl
    public void SetSleep(bool param)
    {
        ExecuteCmd("sl " + D_FUNCTIONS.D_Conversion.BoolToChar(param) + "\r", CMD_TYPES.DoNotWaitResponse);
        DownloadSettings_pc_UscParameters_Main();
    }

    //ss
    public void SaveSettings()
    {
        ExecuteCmd("ss\r", CMD_TYPES.DoNotWaitResponse);
        // The fixed pause gives the device time after the save before the parameters are read
        // back.
        System.Threading.Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
        DownloadSettings_pc_UscParameters_Main();
    }

    //so
    public void SavePosition()
    {
        ExecuteCmd("so\r", CMD_TYPES.DoNotWaitResponse);
        System.Threading.Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
        // The status is refreshed after the position save, following the same fixed pause.
        Download_O_Status();
    }

    //fw u
    public void FwUpgrade()
    {
        // Only the command is sent. Nothing is read back afterwards.
        ExecuteCmd("fw u\r", CMD_TYPES.DoNotWaitResponse);
    }

    //n
    public bool Download_n_Name()
    {
        string resp1 = ExecuteCmd("n\r", CMD_TYPES.WaitForResponse);

        // The reply is cut to 20 characters and trailing spaces are removed. That undoes the
        // padding SetName adds.
        if (resp1.Length > 20)
            resp1 = resp1.Remove(20);

        resp1 = resp1.TrimEnd(new char[] { ' ' });

        string resp2 = "";
        // Remove blabol in response
        for (int i = 0; i < resp1.Length; ++i)
        {
            // Copying stops at the first NUL, and only characters 32 to 126 are kept. For example,
            // "Stage A\0xy" becomes "Stage A".
            if ((byte)resp1[i] == 0) break;

            // Only printable chars
            if ((byte)resp1[i] > 31 && (byte)resp1[i] < 127)
                resp2 += resp1[i];
        }

        // An empty result leaves ControllerName unchanged and returns false.
        if (resp2.Length > 0)
        {
            settings_Hw.ControllerName = resp2;
            return true;
        }
        return false;
    }

    //sw
    public bool SetSettings_sw_HardwareSerialNumber(string name_16_chars)
    {
        // Names longer than 16 characters are cut. Unlike SetName, shorter ones are not padded.
        if (name_16_chars.Length > 16)
            name_16_chars = name_16_chars.Remove(16);

        // The serial number is written only after a successful status download. It is then read
        // back into SerialNumber_Sw and serialNumber.
        if (Download_y_Status())
        {
            ExecuteCmd("sw " + name_16_chars + "\r", CMD_TYPES.DoNotWaitResponse);
            Download_pw_SerialNumber();
            return true;
        }
        return false;
    }

    //pw
    public bool Download_pw_SerialNumber()
    {
        // Only MoTex hardware and v26 are queried. Everything else returns false without sending a
        // command.
        if (!isMoTex && hardwareVersion != STEPPER_COMMON.HARDWARE_VERSIONS.v26) return false;

        string resp1 = ExecuteCmd("pw\r", CMD_TYPES.WaitForResponse);

        if (resp1.Length > 16)
            resp1 = resp1.Remove(16);

        resp1 = resp1.TrimEnd(new char[] { ' ' });

        if (resp1.Length > 0)
        {
            settings_Hw.SerialNumber_Sw = resp1;

            // From this point on, SerialNumber and OnDeviceLost report the downloaded serial
            // number instead of the one from the USB information.
            serialNumber = resp1;

            return true;
        }
        return false;
    }

    //>n
    public void SetName(string name_20_chars)
    {
        // The name is always sent as exactly 20 characters. For example, "Lab1" goes out as "Lab1"
        // followed by 16 spaces.
        if (name_20_chars.Length > 20)
            name_20_chars = name_20_chars.Remove(20);
        else if (name_20_chars.Length < 20)
            name_20_chars = name_20_chars.PadRight(20, ' ');

        ExecuteCmd("sn " + name_20_chars + "\r", CMD_TYPES.DoNotWaitResponse);
        Download_n_Name();
    }

    // in the new attenuators the pwm was changed from 5% (original 8 bit pwm value of 13) to 22%
    // so the current sent to the motor can be changed
    public int GetPwmFromCurrent(double Current_0mA_2000mA, bool fitRange)
    {
        // The result is linear in the requested current and then rounded and clamped to 0 to 255.
        // On the v24, v24RS and v26 branch with fitRange, the factor is 255·8·0.05/0.85 = 120, so
        // 0.5 gives 60; without fitRange, 0.5 gives 54.84, which rounds to 55.
        double pwm;
        // the PWM settings of the standby(pwm_standby), motion(pwm_motion) and ttl(pwm_ttl) have all the same limits between 0 and 255
        if (hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24 || hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24RS || hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v26)
        {
            // pwm is 8 bit: 0-255//  Vref=1.22V
            // Current adjustable: 0(nothing flow) ~ 0.85A
            /*
             * UsbStepperControlV1.10.doc: vref=pwm/51=1.22
             * vref=RTX*ITRIP=0.05Ω*ITRIP=1V//ITRIP: peak current through the coil               
             * ITRIP=16*IFS//IFS: full scale peak current through the current-sense resistor
             * ITRIP=pwm*1.22/51/0.05=pwm*16/255=16*pwm/255
             * I_mA=ITRIP*2000/3.3
             * I=(ITRIP*2000/3.3)*0.638(that means 255)
             * I = (16*pwm/255)*2000/3.3*0.638 = 765*pwm/255 = 3*pwm
             * I = 3*pwm (265mA(max) ~ 765mA(min)//min pwm=88)
             * considering: the new motor 
             */
            if (fitRange)
                pwm = (255d * Current_0mA_2000mA * 8 * 0.05d) / 0.85d;
            else
                pwm = (255d * Current_0mA_2000mA * 8 * 0.05d) / 0.93d;
        }
        else
        {
            // pwm is 8 bit: 0-255// Vref=0.64V
            // Current adjustable: 0(nothing flow) ~ 2.0A
            /*
             * UsbStepperControlV1.12.doc: vref=pwm/390=0.66
             * vref=RTX*ITRIP=0.22Ω*ITRIP=0.66V//ITRIP: peak current through the coil               
             * ITRIP=pwm*0.66/255/0.22
             * I_mA=ITRIP*2000/3.3
             * I=(ITRIP*2000/3.3)
             * I = pwm*0.66/255/0.22*2000/3.3
             * I = pwm*1.576/15.79131 =0.09981*pwm
             * I = 0.1*pwm (00mA(min) ~ 1.76A(max)//min pwm=10)
             */
            if (fitRange)
                pwm = (255d * Current_0mA_2000mA * 8 * 0.22d) / 3.75d;
            else
                pwm = (255d * Current_0mA_2000mA * 8 * 0.25d) / 3.75d;
        }

        // round pwm to the nearest integer
        int Pwm = (int)Math.Round(pwm, 0);
        // limit the value between 0 and 255
        if (Pwm > 255)
            Pwm = 255;
        else if (Pwm < 0)
            Pwm = 0;

        // The upper clamp means large requests all map to 255. For example, 3.0 on the v24 branch
        // with fitRange gives 360, which is returned as 255.
        return Pwm;
    }

    public double GetCurrentFromPwm(int Pwm_0_255, bool fitRange)
    {
        // This is the inverse of GetPwmFromCurrent with the same constants, but without rounding
        // or clamping. On the v24 branch with fitRange, 60 gives 0.5. On the other branch with
        // fitRange, 120 gives about 1.0027.
        double current;
        // the PWM settings of the standby(pwm_standby), motion(pwm_motion) and ttl(pwm_ttl) have all the same limits between 0 and 255
        if (hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24 || hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v24RS || hardwareVersion == STEPPER_COMMON.HARDWARE_VERSIONS.v26)
        {
            // pwm is 8 bit: 0-255//  Vref=1.22V
            // Current adjustable: 0(nothing flow) ~ 0.85V
            /*
             * UsbStepperControlV1.10.doc: vref=pwm/51=1.22
             * vref=RTX*ITRIP=0.05Ω*ITRIP=1V//ITRIP: peak current through the coil               
             * ITRIP=16*IFS//IFS: full scale peak current through the current-sense resistor
             * ITRIP=pwm*1.22/51/0.05=pwm*16/255=16*pwm/255
             * I_mA=ITRIP*2000/3.3
             * I=(ITRIP*2000/3.3)*0.638(that means 255)
             * I = (16*pwm/255)*2000/3.3*0.638 = 765*pwm/255 = 3*pwm
             * I = 3*pwm (265mA(max) ~ 765mA(min)//min pwm=88)
             * considering: the new motor 
             */
            if (fitRange)
                current = (0.85d / 255d * Pwm_0_255) / (8 * 0.05d);
            else
                current = (0.93d / 255d * Pwm_0_255) / (8 * 0.05d);
        }
        else
        {
            // pwm is 8 bit: 0-255// Vref=0.64V
            // Current adjustable: 0(nothing flow) ~ 2.0A
            /*
             * UsbStepperControlV1.12.doc: vref=pwm/390=0.66
             * vref=RTX*ITRIP=0.22Ω*ITRIP=0.66V//ITRIP: peak current through the coil               
             * ITRIP=pwm*0.66/255/0.22
             * I_mA=ITRIP*2000/3.3
             * I=(ITRIP*2000/3.3)
             * I = pwm*0.66/255/0.22*2000/3.3
             * I = pwm*1.576/15.79131 =0.09981*pwm
             * I = 0.1*pwm (00mA(min) ~ 1.76A(max)//min pwm=10)
             */
            if (fitRange)
                current = (3.75d / 255d * Pwm_0_255) / (8 * 0.22d);
            else
                current = (3.75d / 255d * Pwm_0_255) / (8 * 0.25d);
        }

        return current;
    }

    #endregion

    #region Status Download and Parse

    //pf
    public bool DownloadSettings_pf_CalibrationConstants()
    {
        // Non-MoTex hardware returns true without a request, so calibrationConstants stays at its
        // default there.
        if (!isMoTex) return true;

        UscParameters_CalibrationValues cal = new UscParameters_CalibrationValues();

        string rxData = "";
        try
        {
            rxData = ExecuteCmd("pf\r", CMD_TYPES.WaitForResponse);
            if (rxData.Contains(";"))
            {
                string[] parseStr = rxData.Split(';');

                // Six tokens are parsed as doubles with the current culture. Too few tokens, or a
                // value that does not parse, is caught below and returns false.
                cal.Calibration_Value_k0 = Convert.ToDouble(parseStr[0]);
                cal.Calibration_Value_k1 = Convert.ToDouble(parseStr[1]);
                cal.Calibration_Value_k2 = Convert.ToDouble(parseStr[2]);
                cal.Calibration_Value_k3 = Convert.ToDouble(parseStr[3]);
                cal.Calibration_Value_k4 = Convert.ToDouble(parseStr[4]);
                cal.Calibration_Value_k5 = Convert.ToDouble(parseStr[5]);

                settings_Hw.calibrationConstants = cal;
                return true;
            }
            else
            {
                logger.log("\r\nError! GetSettings_pf_CalibrationConstants - no Catch:\r\nReceived string was:\r\n" + rxData + "\r\n", true);
                return false;
            }
        }
        catch (Exception exc)
        {
            logger.log("\r\nError! GetSettings_pf_CalibrationConstants:\r\n" + exc.Message + "\r\nReceived string was:\r\n" + rxData + "\r\n", true);
            return false;
        }

     }

    //O
    public bool Download_O_Status()
    {
        // Each call updates only one cache: statusBe on MoTex hardware, through the "O" reply, or
        // statusWp otherwise, through "o". Code reading the other one sees stale values.
        DeviceStatus_Be be_ret = new DeviceStatus_Be();
        DeviceStatus_Wp wp_ret = new DeviceStatus_Wp();
        string response = "";
        try
        {
            if (isMoTex)
            {
                response = ExecuteCmd("O\r", CMD_TYPES.WaitForResponse);

                if (parse_status(response, out be_ret))
                {
                    settings_Hw.statusBe = be_ret;
                    return true;
                }
                return false;
            }
            response = ExecuteCmd("o\r", CMD_TYPES.WaitForResponse);
            if (parse_status_wp(response, out wp_ret))
            {
                settings_Hw.statusWp = wp_ret;
                return true;
            }
            return false;
            
        }
        catch (Exception exc)
        {
            logger.log("\r\nError! Download_o_Status:\r\n" + exc.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
            return false;

        }
    }

    //parse string, return true if parsing was successful
    bool parse_status(string response, out DeviceStatus_Be status)
    {
        if (!isMoTex)
            throw new Exception("Cannot parse status with \"parse_status\". Device is not MoTex");

        try
        {
            if (response.Contains(";"))
            {
                // For example, "0;1500;0;0;0;0;5;0;0" with firmware 10 gives STOP, position 1500,
                // HOMING_5_FINISHED_HOMING and ERR_NONE. The flags go through
                // D_Conversion.CharToBool.
                string[] tokens = response.Split(';'); 
                status.runState = (RUN_STATES)(Convert.ToByte(tokens[0]));
                status.stepPosition = Convert.ToInt32(tokens[1]);
                status.isActiveLimitHwNeg = D_FUNCTIONS.D_Conversion.CharToBool(tokens[2]);
                status.isActiveLimitHwPos = D_FUNCTIONS.D_Conversion.CharToBool(tokens[3]);
                status.isActiveLimitSwNeg = D_FUNCTIONS.D_Conversion.CharToBool(tokens[4]);
                status.isActiveLimitSwPos = D_FUNCTIONS.D_Conversion.CharToBool(tokens[5]);
                status.homingState = (HOMING_STATES_v24)(Convert.ToByte(tokens[6]));
                status.error = (ERROR_STATES)(Convert.ToByte(tokens[7]));
                status.isActiveJogging = D_FUNCTIONS.D_Conversion.CharToBool(tokens[8]);
                // Firmware above 10 needs 13 tokens. A shorter reply throws
                // IndexOutOfRangeException, which the catch turns into false, leaving statusBe
                // unchanged.
                if (settings_Hw.FirmwareVersion > 10)
                {
                    status.calibrationState = (CALIBRATION_STATES)(Convert.ToByte(tokens[9]));
                    status.dummy1 = D_FUNCTIONS.D_Conversion.CharToBool(tokens[10]);
                    status.dummy2 = D_FUNCTIONS.D_Conversion.CharToBool(tokens[11]);
                    status.dummy3 = D_FUNCTIONS.D_Conversion.CharToBool(tokens[12]);
                }
                else
                {
                    status.calibrationState = CALIBRATION_STATES.OK;
                    status.dummy1 = status.dummy2 = status.dummy3 = false;
                }
                return true;
            }
            else
            {
                logger.log("\r\nError! parse_status - no Catch:\r\npassed string was:\r\n" + response + "\r\n", true);
                status = new DeviceStatus_Be();
                return false;
            }
        }
        catch (Exception exc)
        {
            logger.log("\r\nError! parse_status:\r\n" + exc.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
            status = new DeviceStatus_Be();
            return false;
        }

    }

    //parse string, return true if parsing was successful
    bool parse_status_wp(string response, out DeviceStatus_Wp status)
    {
        // This check sits outside the try block, so MoTex callers get an exception instead of a
        // false result.
        if (isMoTex)
            throw new Exception("Cannot parse status with \"parse_status_wp\". Device is not Watt Pilot.");

        try
        {
            if (response.Contains(";"))
            {
                string[] tokens = response.Split(';');
                // The reply needs only the first two tokens. Any further tokens are ignored.
                status.runState = (RUN_STATES)(Convert.ToByte(tokens[0]));
                status.stepPosition = Convert.ToInt32(tokens[1]);
                return true;
            }
            else
            {
                logger.log("\r\nError! parse_status - no Catch:\r\npassed string was:\r\n" + response + "\r\n", true);
                status = new DeviceStatus_Wp();
                return false;
            }
        }
        catch (Exception exc)
        {
            logger.log("\r\nError! parse_status:\r\n" + exc.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
            status = new DeviceStatus_Wp();
            return false;
        }
    }

    public bool Download_y_Status()
    {
        DeviceStatus_Be be_ret = new DeviceStatus_Be();
        DeviceStatus_Wp wp_ret = new DeviceStatus_Wp();
        string response = "";
        try
        {
            // MoTex answers "y" with a full status line. Non-MoTex gets "y" as a write-only
            // command followed by an "o" status query 10 ms later. Both sf and sw use this method
            // as a gate before writing.
            if (isMoTex)
            {
                response = ExecuteCmd("y\r", CMD_TYPES.WaitForResponse);

                if (parse_status(response, out be_ret))
                {
                    settings_Hw.statusBe = be_ret;
                    return true;
                }
                return false;
            }
            ExecuteCmd("y\r", CMD_TYPES.DoNotWaitResponse); Thread.Sleep(10);
            response = ExecuteCmd("o\r", CMD_TYPES.WaitForResponse);
            if (parse_status_wp(response, out wp_ret))
            {
                settings_Hw.statusWp = wp_ret;
                return true;
            }
            return false;

        }
        catch (Exception exc)
        {
            logger.log("\r\nError! Download_y_Status:\r\n" + exc.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
            return false;

        }
    }
    #endregion

    #region gpio

    public AttDeviceStatus ParseCoordinatesAndRunningStatus(string response)
    {
        AttDeviceStatus status = new AttDeviceStatus();
        status.isRunning = false;
        // A reply without ';' throws. That includes the empty string ExecuteCmd returns after
        // failed retries, and it is how the polling loops notice a missing reply.
        if (response.Contains(";"))
        {
            string[] tokens = response.Split(';');

            // Any nonzero run state counts as running. For example, "3;-200" gives isRunning true
            // and StepPosition -200.
            int runstate = Convert.ToInt16(tokens[0]);
            if (runstate != 0) status.isRunning = true;
            else status.isRunning = false;


            status.StepPosition = Convert.ToInt32(tokens[1]);
        }
        else throw new Exception("Error while parsing coordinates: " + response);
        return status;
    }

    #endregion

    #region MoTex

    int Flb(byte Cmd, int Parameter)
    {
        int ret = 0;
        string strRx;

        // Only SetAttNumber, SetLedIntensity2, GetLedIntensity2, SetSwitchState and Connect are
        // handled. Every other code falls to default, sends nothing and returns 0.
        switch (Cmd)
        {
            case (byte)FlbCmd.SetAttNumber:
                // The parameter is formatted as two uppercase hex digits. For example,
                // SetAttNumber with 10 sends "+FLB 5 0A\r". Only this setter returns 1.
                ExecuteCmd(string.Format("+FLB {0} {1:X2}\r", (char)Cmd, Parameter), CMD_TYPES.DoNotWaitResponse);
                ret = 1; // No return value.
                break;

            case (byte)FlbCmd.SetLedIntensity2:
                ExecuteCmd(string.Format("+FLB {0} {1:X2}\r", (char)Cmd, Parameter), CMD_TYPES.DoNotWaitResponse);
                break;

            case (byte)FlbCmd.GetLedIntensity2:
                // The request goes out as a write-only command, and six raw bytes are then read
                // straight from the port. Each ReadByte waits up to the current ReadTimeout.
                ExecuteCmd(string.Concat("+FLB ", (char)Cmd, "\r"), CMD_TYPES.DoNotWaitResponse);
                ret = Convert.ToInt16(sp.ReadByte());//output LSB
                ret = Convert.ToInt16(sp.ReadByte());//output MSB
                ret = Convert.ToInt16(sp.ReadByte());//GPIO0 LSB input
                ret = Convert.ToInt16(sp.ReadByte());//GPIO0 MSB input
                ret = Convert.ToInt16(sp.ReadByte());//GPIO1 LSB input   
                ret = Convert.ToInt16(sp.ReadByte());//GPIO1 MSB input
                break;

            case (byte)FlbCmd.SetSwitchState:
                ExecuteCmd(string.Format("+FLB {0} {1:X2}\r", (char)Cmd, Parameter), CMD_TYPES.DoNotWaitResponse);
                break;

            case (byte)FlbCmd.Connect:
                Disconnect();

                // The parameter is a port number, so 3 opens "COM3". The long timeout applies to
                // the reply read below.
                sp.PortName = "COM" + Parameter.ToString();
                sp.BaudRate = 38400;
                sp.Parity = Parity.None;
                sp.DataBits = 8;
                sp.StopBits = StopBits.One;
                sp.ReadTimeout = SpReadTimeout_long;
                sp.WriteTimeout = SpWriteTimeout;
                if (!sp.IsOpen)
                    sp.Open();


                sp.DiscardInBuffer();
                System.Threading.Thread.Sleep(10);
                try
                {
                    spWrite(string.Format("+FLB {0}\r", (char)FlbCmd.Connect));

                    strRx = spReadline();

                    // Only an exact match with this reply string sets isConnected and returns 1.
                    // This path neither downloads settings nor starts the removal watcher.
                    if (strRx == "-Femto")
                    {
                        this.isConnected = true;
                        ret = 1;
                    }
                    else
                    {
                        MessageBox.Show("No Hub Connected.");
                        ret = 0;
                    }
                }
                catch
                {
                    // Any write or read failure, including a timeout, is turned into this one
                    // exception.
                    throw new Exception("Error: FLB");
                }
                break;

            default:
                break;

        }
        return ret;
    }

    void rxLoop()
    {
        // This opens its own port, separate from sp, with the default infinite read timeout. Each
        // ReadLine therefore blocks until a full line arrives, and the loop never returns, so it
        // has to run on its own thread.
        SerialPort sp_rx = new SerialPort("COM4", 38400);
        sp_rx.Open();
        string rxStr;

        while (true)
        {
            Thread.Sleep(10);
            try
            {
                rxStr = sp_rx.ReadLine();

                // Each received line is shown in a modal message box. A read error is ignored and
                // the loop continues after the 10 ms sleep.
                MessageBox.Show(rxStr);
            }
            catch
            {
            }
        }
    }
    #endregion
}
