using System;
using System.Windows.Forms;
using System.Threading;

namespace MainFormSource
{
    static class Program
    {
        private static Mutex _m;
        /// <summary>
        /// OpenExisting throws when no instance holds the name, so only the catch path creates the
        /// mutex, and owns it unless another instance created it first.
        /// </summary>
        static bool IsSingleInstance()
        {
            try
            {
                Mutex.OpenExisting("Watt_Pilot_Selector");                              //this mutex name can be longer but all exe which are using same mutex must have same name
                return false;
            }
            catch
            {
                bool createdNew;
                _m = new Mutex(true, "Watt_Pilot_Selector", out createdNew);
                return createdNew;
            }
        }

        [STAThread]
        static void Main()
        {
            if (!IsSingleInstance())
            {
                // A second instance only signals the running one through this named event, then
                // exits.
                EventWaitHandle wh = new EventWaitHandle(false, EventResetMode.AutoReset, FormDeviceSelector.FormDeviceSelector.const_WindowRestoreEvent);
                wh.Set();
                wh.Close();
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormDeviceSelector.FormDeviceSelector	("Watt Pilot Selector"));
            // Keeps the owned mutex reachable until Run returns, so another instance cannot start
            // meanwhile.
            GC.KeepAlive(_m);
        }
    }
}
