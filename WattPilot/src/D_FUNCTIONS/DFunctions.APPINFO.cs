using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace D_FUNCTIONS
{
    class D_APPINFO
    {
        // The all-users application data folder of the program, without a trailing separator.
        public static string GetAllUsersAppDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Watt Pilot"); }
        }

        public static string FileVersionString
        {
            get { return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion; }
        }

        // Numbers are parsed and printed the same way whatever the system locale.
        public static void setCultureInfoForThread()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-GB");
        }
    }
}
