namespace STEPPER_COMMON
{
    // The hardware family, named by the serial-number prefix (or by the Standa scan). The default
    // value reads as unknown.
    public enum HARDWARE_VERSIONS : byte
    {
        Unknown_Or_RS232 = 0,
        Hub = 1,
        v20 = 20,
        v21 = 21,
        v22 = 22,
        v23 = 23,
        v24 = 24,
        v26 = 26,
        v24RS,
        Standa_SM_USB_Generic,
        Standa_SM_USB_DedicatedPowerXpSn
    }

    // Microsteps per full step, used as a multiplier. Standa controllers report up to 256, so the
    // underlying type is int.
    public enum RESOLUTIONS : int
    {
        FULL = 1,
        HALF = 2,
        QUARTER = 4,
        EIGHT = 8,
        SIXTEEN = 16
    }
}
