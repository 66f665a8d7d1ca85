namespace AttConstants
{
    public static class ATT_CONSTANTS
    {
        // Steps per degree of the waveplate before the resolution factor, as setp uses.
        public const double StepsPerUnit_USC_Default = 43.333333333333336;
        // Not known from the code: these two only need to differ from the default and each other.
        public const double StepsPerUnit_USC_BigAperture = 86.666666666666671;
        public const double StepsPerUnit_STANDA_PowerXp = 100.0;
    }

    public static class WPDEFAULTS_Standa
    {
        // The settings a Standa controller is checked against and loaded with. Only the array
        // lengths the callers index and a valid microstep mode are known.
        public static Standa.StandaController.SettingsStanda DefaultSettingsPowerXp()
        {
            Standa.StandaController.SettingsStanda s = new Standa.StandaController.SettingsStanda();
            s.control_settings.MaxSpeed = new uint[10];
            s.control_settings.uMaxSpeed = new uint[10];
            s.control_settings.Timeout = new uint[9];
            s.engine_settings.MicrostepMode = 9;
            return s;
        }
    }
}
