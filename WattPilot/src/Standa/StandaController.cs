/*
 * Wraps one motor controller opened through the ximc library and keeps a local picture of it in
 * settings_Hw. Connect must run first, because it stores the device handle that every later call
 * passes to the library. The settings getters and setters, Stop and SaveSettings do nothing or
 * return defaults while that handle is -1. Positions are kept in microsteps and split into the
 * library's whole-step plus microstep pairs using Resolution, so
 * DownloadSettings_pc_UscParameters_Main or DownloadSettings_ALL has to run before any move or
 * status read. Moves and status reads update StepPosition and RunState. The nested Jogger turns
 * repeated Download_y_Status calls into timed jog steps.
 */
using STEPPER_COMMON;
using System;
using System.Timers;
using System.Runtime.CompilerServices;


namespace Standa
{
        
	public class StandaController
    {

        private string serialNumber;
        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
        }
        private HARDWARE_VERSIONS hardwareVersion;
        public HARDWARE_VERSIONS HardwareVersion
        {
            get
            {
                return hardwareVersion;
            }
        }
        private string portName;
        public string PortName
        {
            get
            {
                return portName;
        }
        }
        /// <summary>
        /// Set only by Connect and cleared by Disconnect; it is true while open_device has returned
        /// a handle other than -1.
        /// </summary>
        private bool isConnected = false;
        public bool IsConnected
        {
            get { return isConnected; }
        }
        // Descriptor of the USB device. = -1 if USB device is not connected
        int device = -1;

        /// <summary>
        /// Snapshot of every settings group. DownloadSettings_ALL fills each field through the
        /// matching getSettings_ method, and a group holds default values if the device was not
        /// open at that time.
        /// </summary>
        public struct SettingsStanda
        {
            public ximc.feedback_settings_t feedback_settings;          // тип и параметры сигнала обратной связи.
            public ximc.home_settings_t home_settings;                  // флаги и скорость для хоуминга.
            public ximc.move_settings_t move_settings;                  // скорость и ускорение для функций MOVE и MOVR.
            public ximc.motor_settings_t motorSettings;               // последний установленный тип двигателя и параметры двигателя.
            public ximc.engine_settings_t engine_settings;              // основные настройки двигателя.
            public ximc.entype_settings_t entype_settings;              // тип двигателя и драйвера.
            public ximc.power_settings_t power_settings;                // настройки гашения для уменьшения потребляемого тока.
            public ximc.secure_settings_t secure_settings;              // настройки для предотвращения запрещенных действий и диагностики.
            public ximc.edges_settings_t edges_settings;                // границы для предотвращения запрещенных исходов.
            public ximc.pid_settings_t pid_settings;                    // внутренние величины для пид регулятора.
            public ximc.sync_in_settings_t sync_in_settings;            // внешний вход синхронизации.
            public ximc.sync_out_settings_t sync_out_settings;          // внешний выход синхронизации.
            public ximc.extio_settings_t extio_settings;                // настройки конфигурации внешнего IO.
            public ximc.brake_settings_t brake_settings;                // настройки тормоза.
            public ximc.control_settings_t control_settings;            // настройки управления мотором.
            public ximc.joystick_settings_t joystick_settings;          // настройки джойстика.
            public ximc.ctp_settings_t ctp_settings;                    // для внутренних настроек контроллера позиции.
            public ximc.uart_settings_t uart_settings;                  // настройки UART.
            
        }

        /// <summary>
        /// Local controller state: Download_O_Status refreshes StepPosition and RunState,
        /// DownloadSettings_pc_UscParameters_Main sets Resolution, and getSettings_Name sets
        /// ControllerName.
        /// </summary>
        public struct Settings_Hw
        {
            public string ControllerName;       // имя контроллера.
            public string SerialNumber_Sw;      // 16 символов
            public byte FirmwareVersion;        // версия прошивки.
            public int StepPosition;            // позиция в микрошагах.
            public RESOLUTIONS Resolution;      // число микрошагов на шаг.
            public UscController.RUN_STATES RunState;     // если привод стоит или едет.

            public SettingsStanda settingsStanda;
        }

        /// <summary>
        /// Starts with every member at its default, Resolution included, so microstep conversions
        /// only work after a settings download.
        /// </summary>
        public Settings_Hw settings_Hw = new Settings_Hw();
        /// <summary>
        /// Created once in the constructor and bound to this controller; it stays disarmed until
        /// one of the SetJoggerParams methods is called.
        /// </summary>
        private Jogger jogger;

        // Конструктор.
        public StandaController(UsbInfo controllerUsbInfo)
        {
            // убегаем из регионального расположения. юзаем английский.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-GB");

            // Only the device identity is copied here, and no device is opened until Connect. The
            // culture change above applies only to the thread that builds the controller, while
            // Jogger's timer callbacks run on thread-pool threads.
            portName = controllerUsbInfo.portName;
            serialNumber = controllerUsbInfo.serialNumber;
            hardwareVersion = controllerUsbInfo.hardwareVersion;

            jogger = new Jogger(this);     // связываем со стэндой.
        }

        private static void MyLog(ximc.API.LogLevel loglevel, string message)
        {
        }

        /// <summary>
        /// Command codes 1 to 8 fit in the low bits, while ERROR (0x40) and RUNNING (0x80) are
        /// separate bit flags that can be combined with a code; Download_O_Status tests only
        /// RUNNING.
        /// </summary>
        enum MvCmdSts
        {
            MVCMD_UKNWN = 0x00,
            MVCMD_MOVE = 0x01,
            MVCMD_MOVR = 0x02,
            MVCMD_LEFT = 0x03,
            MVCMD_RIGHT = 0x04,
            MVCMD_STOP = 0x05,
            MVCMD_HOME = 0x06,
            MVCMD_LOFT = 0x07,
            MVCMD_SSTP = 0x08,
            MVCMD_ERROR = 0x40,
            MVCMD_RUNNING = 0x80
        }

        // функция вызывается перед использованием контроллера.
        public bool Connect()
        {
            try
            {
                string name_device;
                // указатель на список.
                IntPtr device_enumeration_ptr = ximc.API.enumerate_devices(0);

                Int32 device_count = ximc.API.get_device_count(device_enumeration_ptr);
                for (int i = 0; i < device_count; ++i)
                {
                    name_device = ximc.API.get_device_name(device_enumeration_ptr, i);
                    // Matching is by suffix, so an enumerated name only has to end with the stored
                    // port name. The first match decides the result, depending on whether
                    // open_device returned a handle.
                    if (name_device.EndsWith(portName))
                    {
                        device = ximc.API.open_device(name_device);
                        
                        if (device == -1)
                        {
                            isConnected = false;
                            return false;
                        }
                        else
                        {
                            isConnected = true;
                            return true;
                        }
                    }
                }

            }
            catch
            {
                // Any exception from enumeration or opening is reported as a failed connect and
                // leaves device and isConnected as they were.
                return false;
            }
            // Reached when no enumerated device name ends with portName, including when the device
            // count is zero.
            return false;
        }

        /// <summary>
        /// Arms the jogger to keep moving in one direction; nothing moves until Download_y_Status
        /// calls Continue.
        /// </summary>
        public void SetJoggerParamsJogDir(UscController.DIRECTIONS dir)
        {
            jogger.setParamsJog(dir);
        }
        /// <summary>
        /// Arms the jogger to approach an absolute microstep position, at most one full step per
        /// timer tick.
        /// </summary>
        public void SetJoggerParamsJogTo(int absolutePosition)
        {
            jogger.setParamsJogTo(absolutePosition);
        }

        public bool DownloadSettings_pc_UscParameters_Main()
        {
            ximc.Result _result = ximc.API.get_engine_settings(device, out var engineSettings);
            // MicrostepMode counts from 1, and each step up doubles the microsteps per full step:
            // mode 1 gives 1 << 0 = 1 and mode 5 gives 1 << 4 = 16. Resolution is assigned only
            // when the read succeeded.
            if (_result == ximc.Result.Ok)
                settings_Hw.Resolution = (RESOLUTIONS)(1 << ((int)engineSettings.MicrostepMode - 1));

            if (_result == ximc.Result.Ok)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Does not wait for homing to finish. It stops any current move, pauses 10 ms, sends the
        /// home command and refreshes status once, 20 ms later.
        /// </summary>
        public void GotoZeroPosition()
        {
            ximc.API.command_stop(device);
            System.Threading.Thread.Sleep(10);
            ximc.API.command_home(device);
            System.Threading.Thread.Sleep(20);
            Download_O_Status();
        }

        public void DownloadSettings_ALL()
        {
            // Resolution is read by DownloadSettings_pc_UscParameters_Main, and position
            // conversions depend on it, so it is read before Download_O_Status.
            DownloadSettings_pc_UscParameters_Main();
            Download_O_Status();
            // The remaining groups do not depend on Resolution. Each getter returns defaults if
            // the device is not open and does not report read errors.
            getSettings_Name();
            settings_Hw.settingsStanda.brake_settings       = getSettings_Brake();
            settings_Hw.settingsStanda.control_settings     = getSettings_Control();
            settings_Hw.settingsStanda.ctp_settings         = getSettings_CTP();
            settings_Hw.settingsStanda.edges_settings       = getSettings_Edges();
            settings_Hw.settingsStanda.engine_settings      = getSettings_Engine();
            settings_Hw.settingsStanda.entype_settings      = getSettings_Entype();
            settings_Hw.settingsStanda.extio_settings       = getSettings_Extio();
            settings_Hw.settingsStanda.feedback_settings    = getSettings_Feedback();
            settings_Hw.settingsStanda.home_settings        = getSettings_Home();
            settings_Hw.settingsStanda.joystick_settings    = getSettings_Joystick();
            settings_Hw.settingsStanda.motorSettings        = getSettings_Motor();
            settings_Hw.settingsStanda.move_settings        = getSettings_Move();
            settings_Hw.settingsStanda.pid_settings         = getSettings_Pid();
            settings_Hw.settingsStanda.power_settings       = getSettings_Power();
            settings_Hw.settingsStanda.secure_settings      = getSettings_Secure();
            settings_Hw.settingsStanda.sync_in_settings     = getSettings_SyncIn();
            settings_Hw.settingsStanda.sync_out_settings    = getSettings_SyncOut();
            settings_Hw.settingsStanda.uart_settings        = getSettings_Uart();
            
        }

        /// <summary>
        /// Redefines the current position as zero by writing all-zero position fields, without
        /// moving the motor. Status is read again after 5 ms so StepPosition reflects the new
        /// origin.
        /// </summary>
        public void SetHome()
        {
            ximc.set_position_t set_position = new ximc.set_position_t
            {
                EncPosition = 0,
                PosFlags = 0x00,
                Position = 0,
                uPosition = 0
            };
            
            ximc.API.set_position(device, ref set_position);
            System.Threading.Thread.Sleep(5);
            Download_O_Status();
        }
        /// <summary>
        /// Like SetHome but writes a given microstep count, split with the current Resolution: 37
        /// at Resolution 16 becomes Position 2 and uPosition 5.
        /// </summary>
        public void SetStepPosition(int stepPosition)
        {
            ximc.set_position_t set_position = new ximc.set_position_t();
            getuStepsFromSteps(stepPosition, out set_position.Position, out set_position.uPosition);
            
            ximc.API.set_position(device, ref set_position);
            Download_O_Status();
        }

        // combines whole steps and microsteps into one position in microsteps.
        private int getStepsFromMicrosteps(int steps, int uSteps)
        {
            // Example: at Resolution 16, 3 steps and 5 microsteps give 3 * 16 + 5 = 53.
            return steps * (int)settings_Hw.Resolution + uSteps;
        }

        /// <summary>
        /// Reads the status once. On success it updates StepPosition and RunState; on failure it
        /// leaves both unchanged and returns false.
        /// </summary>
        public bool Download_O_Status()
        {
            ximc.status_t status;
            ximc.Result _result = ximc.API.get_status(device, out status);
            if (_result == ximc.Result.Ok)
            {
                settings_Hw.StepPosition = getStepsFromMicrosteps(status.CurPosition, status.uCurPosition);
                
                
                // Counts as running if MoveSts is nonzero or the RUNNING bit of MvCmdSts is set.
                // For example, MvCmdSts 0x81 (MOVE plus RUNNING) gives RUN even while MoveSts is
                // 0.
                if (status.MoveSts != 0 || (status.MvCmdSts & (int)MvCmdSts.MVCMD_RUNNING) == (int)MvCmdSts.MVCMD_RUNNING)
                    settings_Hw.RunState = UscController.RUN_STATES.RUN;
                else
                    settings_Hw.RunState = UscController.RUN_STATES.STOP;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The flag is cleared before closing, so it is false even if close throws. The handle is
        /// reset to -1 in every case, which turns the later getters, setters, Stop and SaveSettings
        /// into no-ops.
        /// </summary>
        public void Disconnect()
        {
            isConnected = false;
            try
            {
                if (device != -1)
                    ximc.API.close_device(ref device);
            }
            catch
            {

            }
            device = -1;
        }

        /// <summary>
        /// Does nothing while no device is open, and does not refresh RunState.
        /// </summary>
        public void Stop()
        {
            if (device != -1)
                ximc.API.command_stop(device);
        }

        // splits a position in microsteps into whole steps and microsteps.
        public void getuStepsFromSteps(int pos, out int steps, out int uSteps)
        {
            // Division truncates toward zero, so a negative position gives a negative remainder:
            // -37 at Resolution 16 gives steps -2 and uSteps -5. While Resolution still holds its
            // default of 0, this throws DivideByZeroException.
            steps = pos / (int)settings_Hw.Resolution;
            uSteps = pos - (steps * (int)settings_Hw.Resolution);
        }

        // move ABSOLUTE, position in microsteps.
        public void MoveXAbs(int pos)
        {
            if (pos > Int32.MaxValue)
                throw new Exception($"Position {pos} is too high! Valid range: {Int32.MinValue}..{Int32.MaxValue} steps.");
            if (pos < Int32.MinValue)
                throw new Exception($"Position {pos} is too low! Valid range: {Int32.MinValue}..{Int32.MaxValue} steps.");

            int steps, uSteps;
            // Example: pos 50 at Resolution 16 gives steps 3 and uSteps 2, because 50 - 3 * 16 =
            // 2.
            getuStepsFromSteps(pos, out steps, out uSteps);

            // Move the motor given steps.
            ximc.API.command_move(device, steps, uSteps);
            System.Threading.Thread.Sleep(10);  // ждем 10 мс.
            // The pause gives the command time to start before the status read that sets RunState.
            Download_O_Status();
        }

        // move RELATIVE
        public void MoveXRel(int pos)   // steps
        {
            // StepPosition is refreshed here only for the range checks below; the relative command
            // itself is sent with pos alone.
            Download_O_Status();
            int absolutePos = settings_Hw.StepPosition;
            if (absolutePos + pos > Int32.MaxValue)
                throw new Exception($"Relative move {pos} is too high! Valid range: {Int32.MinValue}..{Int32.MaxValue} steps.");
            if (absolutePos + pos < Int32.MinValue)
                throw new Exception($"Relative move {pos} is too low! Valid range: {Int32.MinValue}..{Int32.MaxValue} steps.");

            int steps, uSteps;
            // pos is split with Resolution just like an absolute position, so it is a distance in
            // microsteps: 16 at Resolution 16 moves one full step.
            getuStepsFromSteps(pos, out steps, out uSteps);

            ximc.API.command_movr(device, steps, uSteps);
            System.Threading.Thread.Sleep(10);  // ждем 10 мс.
            Download_O_Status();
        }

        /// <summary>
        /// Each setSettings_ method writes one group to the controller and returns silently when no
        /// device is open. The library result is discarded, and no setter updates the
        /// settingsStanda snapshot.
        /// </summary>
        public void setSettings_Brake(ximc.brake_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_brake_settings(device, ref c);
        }
        /// <summary>
        /// Each getSettings_ method starts from a default struct and overwrites it only when a
        /// device is open. The library result is ignored, so a failed read cannot be told apart
        /// from default values.
        /// </summary>
        public ximc.brake_settings_t getSettings_Brake()
        {
            ximc.brake_settings_t c = new ximc.brake_settings_t();
            if (device != -1)
                ximc.API.get_brake_settings(device, out c);
            return c;
        }
        public void setSettings_Control(ximc.control_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_control_settings(device, ref c);
        }
        public ximc.control_settings_t getSettings_Control()
        {
            ximc.control_settings_t c = new ximc.control_settings_t();
            if (device != -1)
                ximc.API.get_control_settings(device, out c);
            return c;
        }
        public void setSettings_CTP(ximc.ctp_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_ctp_settings(device, ref c);
        }
        public ximc.ctp_settings_t getSettings_CTP()
        {
            ximc.ctp_settings_t c = new ximc.ctp_settings_t();
            if (device != -1)
                ximc.API.get_ctp_settings(device, out c);
            return c;
        }
        public ximc.edges_settings_t getSettings_Edges()
        {
            ximc.edges_settings_t c = new ximc.edges_settings_t();
            if (device != -1)
                ximc.API.get_edges_settings(device, out c);

            return c;
        }
        public void setSettings_Edges(ximc.edges_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_edges_settings(device, ref c);
        }
        public ximc.engine_settings_t getSettings_Engine()
        {
            ximc.engine_settings_t c = new ximc.engine_settings_t();
            if (device != -1)
                ximc.API.get_engine_settings(device, out c);
            return c;
        }

        public void setSettings_Engine(ximc.engine_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_engine_settings(device, ref c);
        }
        public ximc.entype_settings_t getSettings_Entype()
        {
            ximc.entype_settings_t c = new ximc.entype_settings_t();
            if (device != -1)
                ximc.API.get_entype_settings(device, out c);
            return c;
        }
        public void setSettings_Entype(ximc.entype_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_entype_settings(device, ref c);
        }
        public ximc.extio_settings_t getSettings_Extio()
        {
            ximc.extio_settings_t c = new ximc.extio_settings_t();
            if (device != -1)
                ximc.API.get_extio_settings(device, out c);
            return c;
        }
        public void setSettings_Extio(ximc.extio_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_extio_settings(device, ref c);
        }
        public ximc.feedback_settings_t getSettings_Feedback()
        {
            ximc.feedback_settings_t c = new ximc.feedback_settings_t();
            if (device != -1)
                ximc.API.get_feedback_settings(device, out c);
            return c;
        }
        public void setSettings_Feedback(ximc.feedback_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_feedback_settings(device, ref c);
        }
        public ximc.home_settings_t getSettings_Home()
        {
            ximc.home_settings_t c = new ximc.home_settings_t();
            if (device != -1)
                ximc.API.get_home_settings(device, out c);

            return c;
        }
        public void setSettings_Home(ximc.home_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_home_settings(device, ref c);
        }
        public ximc.joystick_settings_t getSettings_Joystick()
        {
            ximc.joystick_settings_t c = new ximc.joystick_settings_t();
            if (device != -1)
                ximc.API.get_joystick_settings(device, out c);
            return c;
        }
        public void setSettings_Joystick(ximc.joystick_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_joystick_settings(device, ref c);
        }
        public ximc.move_settings_t getSettings_Move()
        {
            ximc.move_settings_t c = new ximc.move_settings_t();
            if (device != -1)
                ximc.API.get_move_settings(device, out c);
            return c;
        }
        public void setSettings_Move(ximc.move_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_move_settings(device, ref c);
        }
        public ximc.motor_settings_t getSettings_Motor()
        {
            ximc.motor_settings_t c = new ximc.motor_settings_t();
            if (device != -1)
                ximc.API.get_motor_settings(device, out c);
            return c;
        }
        public void setSettings_Motor(ximc.motor_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_motor_settings(device, ref c);
        }
        public ximc.pid_settings_t getSettings_Pid()
        {
            ximc.pid_settings_t c = new ximc.pid_settings_t();
            if (device != -1)
                ximc.API.get_pid_settings(device, out c);
            return c;
        }
        public void setSettings_Pid(ximc.pid_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_pid_settings(device, ref c);
        }
        public ximc.power_settings_t getSettings_Power()
        {
            ximc.power_settings_t c = new ximc.power_settings_t();
            if (device != -1)
                ximc.API.get_power_settings(device, out c);
            return c;
        }
        public void setSettings_Power(ximc.power_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_power_settings(device, ref c);
        }
        public ximc.secure_settings_t getSettings_Secure()
        {
            ximc.secure_settings_t c = new ximc.secure_settings_t();
            if (device != -1)
                ximc.API.get_secure_settings(device, out c);
            return c;

        }
        public void setSettings_Secure(ximc.secure_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_secure_settings(device, ref c);
        }
        public ximc.sync_in_settings_t getSettings_SyncIn()
        {
            ximc.sync_in_settings_t c = new ximc.sync_in_settings_t();
            if (device != -1)
                ximc.API.get_sync_in_settings(device, out c);
            return c;
        }

        public void setSettings_SyncIn(ximc.sync_in_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_sync_in_settings(device, ref c);
        }
        public ximc.sync_out_settings_t getSettings_SyncOut()
        {
            ximc.sync_out_settings_t c = new ximc.sync_out_settings_t();
            if (device != -1)
                ximc.API.get_sync_out_settings(device, out c);
            return c;
        }
        public void setSettings_SyncOut(ximc.sync_out_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_sync_out_settings(device, ref c);
        }
        public ximc.uart_settings_t getSettings_Uart()
        {
            ximc.uart_settings_t c = new ximc.uart_settings_t();
            if (device != -1)
                ximc.API.get_uart_settings(device, out c);
            return c;
        }
        public void setSettings_Uart(ximc.uart_settings_t c)
        {
            if (device == -1) { return; }
            ximc.API.set_uart_settings(device, ref c);
        }

        /// <summary>
        /// Unlike the other getters, this one reports failure and stores the name in
        /// settings_Hw.ControllerName instead of returning it.
        /// </summary>
        public bool getSettings_Name()
        {
            if (device == -1) { return false; }
            ximc.controller_name_t name = new ximc.controller_name_t();
            ximc.Result _result = ximc.API.get_controller_name(device, out name);
            if (_result != ximc.Result.Ok) return false;
            settings_Hw.ControllerName = name.ControllerName;
            return true;
        }
        /// <summary>
        /// Writes the name with CtrlFlags set to 1, then reads the name back whatever the write
        /// result was, so ControllerName shows what the controller holds afterwards.
        /// </summary>
        public bool setSettings_Name(string name_17_chars)
        {
            if (device == -1) { return false; }
            ximc.controller_name_t name = new ximc.controller_name_t();
            name.ControllerName = name_17_chars;
            name.CtrlFlags = 1;
            ximc.Result _result = ximc.API.set_controller_name(device, ref name);
            getSettings_Name();
            if (_result != ximc.Result.Ok) return false;
            return true;
        }

        /// <summary>
        /// One jog tick in a fixed direction, moving by one full step, which is Resolution
        /// microsteps. FORWARD uses a negative distance: at Resolution 16, FORWARD sends
        /// MoveXRel(-16) and any other direction sends MoveXRel(16).
        /// </summary>
        public void MoveInJoggingMode(UscController.DIRECTIONS dir)
        {
            int pos = 1;
            if (dir == UscController.DIRECTIONS.FORWARD) { pos = -1 * pos; }
            pos = pos * (int)settings_Hw.Resolution;
            MoveXRel(pos);
        }

        /// <summary>
        /// One jog tick toward a target in microsteps. Far from the target it moves one full step;
        /// within two full steps it stops and finishes with an absolute move. Example at Resolution
        /// 16 and position 100: target 200 gives delta 100 and MoveXRel(16), while target 120 gives
        /// delta 20 &lt;= 32 and MoveXAbs(120).
        /// </summary>
        public void MoveInJoggingModeTo(int absoluteSteps)
        {
            int step = 1;
            step = step * (int)settings_Hw.Resolution;

            int delta = 0;

            Download_O_Status();
            try
            {
                // checked makes an out-of-range difference throw OverflowException instead of
                // wrapping around.
                checked { delta = absoluteSteps - settings_Hw.StepPosition; }
            }
            catch (OverflowException)
            {
                MoveXAbs(Int32.MinValue);
            }

            // A delta of 0 means the target is reached, so the stop command ends any motion still
            // in progress.
            if (delta == 0)
            {
                ximc.API.command_stop(device);
                return;
            }
            else if (Math.Abs(delta) <= step + step)
            {
                ximc.API.command_stop(device);
                MoveXAbs(absoluteSteps);
                return;
            }

            if (delta > 0)
            {
                MoveXRel(step);
            }
            else
            {
                MoveXRel(-step);
            }

        }

        /// <summary>
        /// Asks the controller to store its current settings; skipped when no device is open.
        /// </summary>
        public void SaveSettings()
        {
            if (device != -1)
            {
                ximc.API.command_save_settings(device);
            }
        }

        /// <summary>
        /// Each call refreshes status and then requests one more jog step. It returns false when
        /// the jogger is not armed, which is the case before any SetJoggerParams call and after a
        /// tick that stopped the motor.
        /// </summary>
        public bool Download_y_Status()
        {
            Download_O_Status();
            return jogger.Continue();
        }

        /// <summary>
        /// Turns polling into timed steps. Continue sets a request flag and starts a 42 ms timer.
        /// When the timer fires, the handler consumes the flag and performs one jog step, or
        /// disarms and stops the motor if no request was pending. locker guards the flag, the armed
        /// state and the step itself.
        /// </summary>
        private class Jogger
        {
            #region Variables
            private object locker = new object();
            /// <summary>
            /// 0 selects moving toward absPos and 1 selects moving in dir; the setParams methods
            /// set it.
            /// </summary>
            private int jogMethod;
            private int absPos;
            private UscController.DIRECTIONS dir;
            private System.Timers.Timer timerJog;
            private StandaController controller;
            /// <summary>
            /// Pending request recorded by Continue and consumed by the next timer tick.
            /// </summary>
            private bool contin;
            /// <summary>
            /// Armed state: set by either setParams method and cleared when a tick finds no pending
            /// request.
            /// </summary>
            private bool isInitialized = false;
            public bool IsInitialized { get { return isInitialized; } }
            #endregion

            #region Constructor
            public Jogger(StandaController standaController)
            {
                controller = standaController;
                // 42 ms interval. With the default AutoReset the timer would repeat, so the
                // handler stops it on entry and only Continue starts it again.
                timerJog = new System.Timers.Timer(42);
                timerJog.Elapsed += new ElapsedEventHandler(jogTimer_Elapsed);
            }
            #endregion

            #region Methods
            /// <summary>
            /// Сработал таймер: если было запрошено продолжение, делаю следующий шаг перемещения, иначе останавливаю привод.
            /// </summary>
            private void jogTimer_Elapsed(object sender, ElapsedEventArgs e)
            {
                // Stopping first means each restart by Continue produces one tick.
                timerJog.Stop();
                // The flag is read and cleared in one step before stepping, so one call to Continue
                // buys exactly one step.
                bool go;
                lock (locker)
                {
                    go = contin;
                    contin = false;
                }
                if (go)
                {
                    if (jogMethod == 0)   // двигается к определенному положению.
                    {
                        lock (locker)
                        {
                            // The step runs under the lock, so Continue waits until the move and
                            // its status reads, including their 10 ms pauses, have finished.
                            controller.MoveInJoggingModeTo(absPos);
                        }
                    } else
                    {
                        lock (locker)
                        {
                            controller.MoveInJoggingMode(dir);    // continue
                        }
                    }
                }
                else
                {
                    // No request arrived since the previous tick, so jogging ends: the jogger
                    // disarms and the motor is stopped.
                    lock (locker)
                    {
                        isInitialized = false;
                        controller.Stop();      // stop jogging.
                    }
                }
            }

            /// <summary>
            /// Returns whether the jogger is armed. Only an armed jogger records the request and
            /// restarts the timer, so an unarmed jogger stays idle.
            /// </summary>
            public bool Continue()
            {
                bool initialized;
                lock (locker)
                {
                    initialized = isInitialized;
                }
                if (initialized)
                {
                    lock (locker)
                    {
                        contin = true;
                        timerJog.Enabled = true;
                    }
                }
                return initialized;
            }

            /// <summary>
            /// Arms approach mode; motion begins only with the next Continue.
            /// </summary>
            public void setParamsJogTo(int AbsPos)
            {
                absPos = AbsPos;
                jogMethod = 0;
                lock (locker)
                {
                    isInitialized = true;
                }
            }

            /// <summary>
            /// Arms direction mode; each later Continue yields one full-step move in Dir.
            /// </summary>
            public void setParamsJog(UscController.DIRECTIONS Dir)
            {
                dir = Dir;
                jogMethod = 1;
                lock (locker)
                {
                    isInitialized = true;
                }
            }
            #endregion
        }
    }
}
