// Stand-in for the motor-controller vendor's .NET wrapper (namespace ximc), written only from the
// callers in WattPilot/src (Standa/StandaController.cs, WattPilot/WPController.cs,
// WattPilot/FormSettings_PowerXp.cs). It behaves like the library with no device attached: the
// enumeration is empty, open_device fails with -1, every other call does nothing and returns a
// Result other than Ok, and out-structs are left default (array fields null).
// Only the members those callers use are present.
using System;

namespace ximc
{
    /// <summary>
    /// Only Ok, error and no_device are defined here. The library's Result also has not_implemented
    /// (-2) and value_error (-3), so a caller's switch over Result cannot be exercised for those
    /// codes in this stub.
    /// </summary>
    public enum Result { Ok = 0, error = -1, no_device = -4 }

    public struct feedback_settings_t { public uint IPS, FeedbackType, FeedbackFlags, HallSPR; public int HallShift; }
    public struct home_settings_t { public uint FastHome, SlowHome, HomeFlags; public int uFastHome, uSlowHome, HomeDelta, uHomeDelta; }
    public struct move_settings_t { public uint Speed, Accel, Decel, AntiplaySpeed; public int uSpeed, uAntiplaySpeed; }
    /// <summary>
    /// This struct has no fields here, while the library's motor_settings_t carries the motor
    /// parameters. A get/set round trip through it moves no data in this stub.
    /// </summary>
    public struct motor_settings_t { }
    public struct engine_settings_t { public uint MicrostepMode, NomCurrent, NomSpeed, NomVoltage, EngineFlags, StepsPerRev; public int uNomSpeed, Antiplay; }
    public struct entype_settings_t { public uint EngineType, DriverType; }
    public struct power_settings_t { public uint HoldCurrent, CurrReductDelay, PowerOffDelay, CurrentSetTime, PowerFlags; }
    public struct secure_settings_t { public uint LowUpwrOff, CriticalIpwr, CriticalUpwr, CriticalT, CriticalIusb, CriticalUusb, MinimumUusb, Flags; }
    public struct edges_settings_t { public uint BorderFlags, EnderFlags; public int LeftBorder, uLeftBorder, RightBorder, uRightBorder; }
    public struct pid_settings_t { public uint KpU, KiU, KdU; }
    public struct sync_in_settings_t { public uint SyncInFlags, ClutterTime, Speed; public int Position, uPosition, uSpeed; }
    public struct sync_out_settings_t { public uint SyncOutFlags, SyncOutPulseSteps, SyncOutPeriod, Accuracy; public int uAccuracy; }
    public struct extio_settings_t { public uint EXTIOSetupFlags, EXTIOModeFlags; }
    public struct brake_settings_t { public uint t1, t2, t3, t4, BrakeFlags; }

    /// <summary>MaxSpeed/uMaxSpeed (10 entries) and Timeout (9 entries) are arrays; whoever fills the
    /// struct must allocate them, a default struct holds null.</summary>
    public struct control_settings_t
    {
        public uint[] MaxSpeed, uMaxSpeed, Timeout;
        public uint MaxClickTime, Flags;
        public int DeltaPosition, uDeltaPosition;
    }

    public struct joystick_settings_t { public uint JoyLowEnd, JoyCenter, JoyHighEnd, ExpFactor, DeadZone, JoyFlags; }
    public struct ctp_settings_t { public uint CTPMinError, CTPFlags; }
    public struct uart_settings_t { public uint Speed, UARTSetupFlags; }
    public struct controller_name_t { public string ControllerName; public uint CtrlFlags; }
    public struct set_position_t { public int Position, uPosition; public long EncPosition; public uint PosFlags; }
    public struct status_t { public uint MoveSts, MvCmdSts; public int CurPosition, uCurPosition; }

    public static class API
    {
        public enum LogLevel { Error = 1, Warning, Info, Debug }

        const Result NoDevice = Result.no_device;

        public static IntPtr enumerate_devices(int enumerate_flags) { return IntPtr.Zero; }
        public static int get_device_count(IntPtr device_enumeration) { return 0; }
        public static string get_device_name(IntPtr device_enumeration, int device_index) { return null; }
        /// <summary>
        /// The uri is ignored and -1 is always returned. The library opens the device named by the
        /// uri and returns its id.
        /// </summary>
        public static int open_device(string uri) { return -1; }
        public static Result close_device(ref int id) { return NoDevice; }

        public static Result command_stop(int id) { return NoDevice; }
        public static Result command_home(int id) { return NoDevice; }
        public static Result command_save_settings(int id) { return NoDevice; }
        public static Result command_move(int id, int Position, int uPosition) { return NoDevice; }
        public static Result command_movr(int id, int DeltaPosition, int uDeltaPosition) { return NoDevice; }
        public static Result set_position(int id, ref set_position_t p) { return NoDevice; }
        public static Result get_status(int id, out status_t s) { s = default(status_t); return NoDevice; }
        public static Result get_controller_name(int id, out controller_name_t s) { s = default(controller_name_t); return NoDevice; }
        public static Result set_controller_name(int id, ref controller_name_t s) { return NoDevice; }

        public static Result get_brake_settings(int id, out brake_settings_t s) { s = default(brake_settings_t); return NoDevice; }
        public static Result set_brake_settings(int id, ref brake_settings_t s) { return NoDevice; }
        public static Result get_control_settings(int id, out control_settings_t s) { s = default(control_settings_t); return NoDevice; }
        public static Result set_control_settings(int id, ref control_settings_t s) { return NoDevice; }
        public static Result get_ctp_settings(int id, out ctp_settings_t s) { s = default(ctp_settings_t); return NoDevice; }
        public static Result set_ctp_settings(int id, ref ctp_settings_t s) { return NoDevice; }
        public static Result get_edges_settings(int id, out edges_settings_t s) { s = default(edges_settings_t); return NoDevice; }
        public static Result set_edges_settings(int id, ref edges_settings_t s) { return NoDevice; }
        public static Result get_engine_settings(int id, out engine_settings_t s) { s = default(engine_settings_t); return NoDevice; }
        public static Result set_engine_settings(int id, ref engine_settings_t s) { return NoDevice; }
        public static Result get_entype_settings(int id, out entype_settings_t s) { s = default(entype_settings_t); return NoDevice; }
        public static Result set_entype_settings(int id, ref entype_settings_t s) { return NoDevice; }
        public static Result get_extio_settings(int id, out extio_settings_t s) { s = default(extio_settings_t); return NoDevice; }
        public static Result set_extio_settings(int id, ref extio_settings_t s) { return NoDevice; }
        public static Result get_feedback_settings(int id, out feedback_settings_t s) { s = default(feedback_settings_t); return NoDevice; }
        public static Result set_feedback_settings(int id, ref feedback_settings_t s) { return NoDevice; }
        public static Result get_home_settings(int id, out home_settings_t s) { s = default(home_settings_t); return NoDevice; }
        public static Result set_home_settings(int id, ref home_settings_t s) { return NoDevice; }
        public static Result get_joystick_settings(int id, out joystick_settings_t s) { s = default(joystick_settings_t); return NoDevice; }
        public static Result set_joystick_settings(int id, ref joystick_settings_t s) { return NoDevice; }
        public static Result get_move_settings(int id, out move_settings_t s) { s = default(move_settings_t); return NoDevice; }
        public static Result set_move_settings(int id, ref move_settings_t s) { return NoDevice; }
        public static Result get_motor_settings(int id, out motor_settings_t s) { s = default(motor_settings_t); return NoDevice; }
        public static Result set_motor_settings(int id, ref motor_settings_t s) { return NoDevice; }
        public static Result get_pid_settings(int id, out pid_settings_t s) { s = default(pid_settings_t); return NoDevice; }
        public static Result set_pid_settings(int id, ref pid_settings_t s) { return NoDevice; }
        public static Result get_power_settings(int id, out power_settings_t s) { s = default(power_settings_t); return NoDevice; }
        public static Result set_power_settings(int id, ref power_settings_t s) { return NoDevice; }
        public static Result get_secure_settings(int id, out secure_settings_t s) { s = default(secure_settings_t); return NoDevice; }
        public static Result set_secure_settings(int id, ref secure_settings_t s) { return NoDevice; }
        public static Result get_sync_in_settings(int id, out sync_in_settings_t s) { s = default(sync_in_settings_t); return NoDevice; }
        public static Result set_sync_in_settings(int id, ref sync_in_settings_t s) { return NoDevice; }
        public static Result get_sync_out_settings(int id, out sync_out_settings_t s) { s = default(sync_out_settings_t); return NoDevice; }
        public static Result set_sync_out_settings(int id, ref sync_out_settings_t s) { return NoDevice; }
        public static Result get_uart_settings(int id, out uart_settings_t s) { s = default(uart_settings_t); return NoDevice; }
        public static Result set_uart_settings(int id, ref uart_settings_t s) { return NoDevice; }
    }
}
