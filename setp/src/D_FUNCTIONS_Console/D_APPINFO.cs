using System;
using System.IO;

namespace D_FUNCTIONS_Console
{
    class D_APPINFO
    {
        // The all-users application data folder of the program, without a trailing separator.
        public static String GetAllUsersAppDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Watt Pilot"); }
        }
    }
}
