// Stand-in for System.Management (WMI) for WattPilot under mono on Linux, where the framework's
// throws NotImplementedException on queries and in ManagementEventWatcher's finalizer.
// Holds only the members WattPilot calls. ManagementObjectSearcher answers
// "SELECT * FROM Win32_SerialPort" in root\CIMV2 from the device folder (the current working
// directory): one port per COM<n>.usbid file (one line, the PNP device ID) whose COM<n> symlink
// resolves. Other classes give an empty collection; WHERE clauses are not supported.
// ManagementEventWatcher never raises EventArrived (no device-change events here).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message) { }
    }

    public class EnumerationOptions
    {
        public bool ReturnImmediately { get; set; }
    }

    public class ManagementBaseObject
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            foreach (KeyValuePair<string, object> p in properties)
                this.properties.Add(p.Key, p.Value);
        }

        public object this[string propertyName]
        {
            get
            {
                object value;
                if (!properties.TryGetValue(propertyName, out value))
                    throw new ManagementException("Not found");
                return value;
            }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(Dictionary<string, object> properties) : base(properties) { }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        const string CP210X_PREFIX = @"USB\VID_10C4&PID_EA60\";

        readonly string scope;
        readonly string queryString;

        public ManagementObjectSearcher(string scope, string queryString) : this(scope, queryString, null) { }

        /// <summary>
        /// options is ignored in this stub, while the real searcher uses it to decide how results
        /// are returned, for example ReturnImmediately.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString, EnumerationOptions options)
        {
            this.scope = scope;
            this.queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(queryString, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*(WHERE\b.*)?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success)
                throw new ManagementException("Invalid query");
            if (m.Groups[2].Success)
                throw new NotSupportedException("WHERE clauses are not supported by the System.Management stand-in: " + queryString);

            List<ManagementObject> objects = new List<ManagementObject>();
            // Only root\CIMV2 answers here, after leading backslashes and dots are cut, so
            // \\.\root\CIMV2 matches. Real WMI also serves other namespaces.
            bool cimv2 = string.Equals(scope.TrimStart('\\', '.'), @"root\CIMV2", StringComparison.OrdinalIgnoreCase);
            if (cimv2 && string.Equals(m.Groups[1].Value, "Win32_SerialPort", StringComparison.OrdinalIgnoreCase))
                objects = SerialPorts();
            return new ManagementObjectCollection(objects);
        }

        // access() follows the symlink; mono's File.Exists also reports a dangling one.
        const int F_OK = 0;
        [DllImport("libc")]
        static extern int access(string path, int mode);

        // One Win32_SerialPort per COM<n>.usbid in the working directory whose COM<n> link resolves.
        static List<ManagementObject> SerialPorts()
        {
            SortedDictionary<long, ManagementObject> found = new SortedDictionary<long, ManagementObject>();
            foreach (string path in Directory.GetFiles(Directory.GetCurrentDirectory(), "COM*.usbid"))
            {
                Match m = Regex.Match(Path.GetFileName(path), @"^(COM([0-9]{1,9}))\.usbid$");
                if (!m.Success)
                    continue;
                string port = m.Groups[1].Value;
                if (access(port, F_OK) != 0)
                    continue;

                string pnpId;
                using (StreamReader r = new StreamReader(path))
                    pnpId = (r.ReadLine() ?? "").Trim();
                if (pnpId.Length == 0)
                    continue;

                string description = pnpId.StartsWith(CP210X_PREFIX, StringComparison.OrdinalIgnoreCase)
                    ? "Silicon Labs CP210x USB to UART Bridge" : "USB Serial Device";
                string name = description + " (" + port + ")";

                // These five properties are the only ones present. The real Win32_SerialPort has
                // more, such as MaxBaudRate, and reading one of those here throws
                // ManagementException.
                Dictionary<string, object> p = new Dictionary<string, object>();
                p["DeviceID"] = port;
                p["PNPDeviceID"] = pnpId;
                p["Description"] = description;
                p["Caption"] = name;
                p["Name"] = name;
                found[long.Parse(m.Groups[2].Value)] = new ManagementObject(p);
            }
            return new List<ManagementObject>(found.Values);
        }

        public void Dispose() { }
    }

    public class EventQuery
    {
        public EventQuery(string queryOrClassName)
        {
            QueryString = queryOrClassName;
        }

        public string QueryString { get; set; }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs() { }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementEventWatcher : IDisposable
    {
        public EventQuery Query { get; set; }

        // Nothing ever arrives, so handlers are not kept.
        public event EventArrivedEventHandler EventArrived
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Start and Stop do nothing in this stub, whereas the real watcher starts and stops
        /// listening for the query's events.
        /// </summary>
        public void Start() { }

        public void Stop() { }

        public void Dispose() { }
    }
}
