/*
 * Finds USB-attached motion controllers among the machine's serial ports and keeps the current set
 * in one list that callers read through ConnectedControllerList. Each Rescan method gets candidate
 * ports from either the SetupAPI walk in GetPorts or a WMI Win32_SerialPort query, filters them
 * with a CheckIfIs predicate where one applies, and then clears and refills that list. Hardware
 * type is never read from the device; GetHwInfoFromSerial derives it only from the serial number
 * text taken from the Windows device instance ID. AddController appends entries to the same list,
 * so they last only until the next rescan clears it. The registry helpers at the end take a known
 * VID, PID and serial and look up the COM port name.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Management;

using D_FUNCTIONS;
using STEPPER_COMMON;
using SETUPAPI;

namespace UsbConnectivityChecker
{
    /// <summary>
    /// Each Rescan method replaces the whole contents of list_ConnectedControllerData, so callers
    /// see the result of the most recent rescan plus any controllers added through AddController
    /// since then.
    /// </summary>
    public class ControllerConnectivityChecker
    {   
        // note that we can't filter on any CP210x PIDs because we have no idea what they'll use when bought by another company...
        const string CP_VID = "10c4";
        /// <summary>
        /// CP_VID and CP_PID are used only by the getComPortNumberFrom helpers, which build
        /// registry key names from them; registry key lookups are case-insensitive, so lower-case
        /// hex still matches keys such as Vid_10C4.
        /// </summary>
        const string CP_PID = "ea60";


        // ONLY USED FOR LIVE UPDATES: Not for use in the MAIN CYCLE:
        private List<UsbInfo> list_ConnectedControllerData = new List<UsbInfo>();
        public List<UsbInfo> ConnectedControllerList
        {
            // Returns the live list itself rather than a copy, so a caller holding it sees later
            // rescans, and any change the caller makes alters this checker's state.
            get { return list_ConnectedControllerData; }
        }





        //=====================================================================
        //=====================================================================

        public ControllerConnectivityChecker() { }




        //==============================================================================
        public void AddController(UsbInfo data)
        {
            // The caller's object is flagged as well as stored; every scanning path sets
            // isForceAdded to false, which is how manual entries can be told apart. A following
            // Rescan call clears the list and removes this entry.
            data.isForceAdded = true;
            this.list_ConnectedControllerData.Add(data);
        }
        //=====================================================
        private bool CheckIfIsMoTex(UsbInfo i)
        {
            // Both MoTex versions come from GetHwInfoFromSerial: serials starting "1MOT" or "24ST"
            // give v24, and "1MRS" gives v24RS.
            if (i.hardwareVersion == HARDWARE_VERSIONS.v24 ||
                i.hardwareVersion == HARDWARE_VERSIONS.v24RS)
            {
                return true;
            }
            else { return false; }
        }

        private bool CheckIfIsPowerXp(UsbInfo i)
        {
            // Only Standa devices whose numeric serial is in 10000001..10005001, or is exactly
            // 3082, reach this version, so generic Standa units are rejected.
            if (i.hardwareVersion == HARDWARE_VERSIONS.Standa_SM_USB_DedicatedPowerXpSn)
            {
                return true;
            }
            else { return false; }
        }

        private bool CheckIfIsWattPilot(UsbInfo i)
        {
            // Accepts the three WattPilot versions, which GetHwInfoFromSerial assigns to the
            // serial prefixes "4ATT", "5ATT" and "6ATT".
            if (i.hardwareVersion == HARDWARE_VERSIONS.v21)
            {
                return true;
            }

            else if (i.hardwareVersion == HARDWARE_VERSIONS.v22)
            {
                return true;
            }

            else if (i.hardwareVersion == HARDWARE_VERSIONS.v26)
            {
                return true;
            }
            else { return false; }

        }

        //=====================================================
        public static HARDWARE_VERSIONS GetHwInfoFromSerial(string sn, bool isStanda)
        {
            //SPECIAL CASE:
            HARDWARE_VERSIONS hv = HARDWARE_VERSIONS.Unknown_Or_RS232;

            // Standa serials are classified by numeric value and all others by a four-character
            // prefix. Example: isStanda true with sn "10000042" parses to 10000042, which is in
            // range, so the result is DedicatedPowerXpSn. "3082" gives the same result, while
            // "A12" fails to parse and stays Standa_SM_USB_Generic.
            if (isStanda)
            {
                hv = HARDWARE_VERSIONS.Standa_SM_USB_Generic;

                //special serialnumber defintiions:
                uint snAsNumeric;
                // TryParse fails on letters, a sign or values above 4294967295, and in those cases
                // the generic Standa version is kept.
                if (uint.TryParse(sn, out snAsNumeric))
                {
                    if (snAsNumeric >= 10000001 && snAsNumeric <= 10005001)
                    {
                        hv = HARDWARE_VERSIONS.Standa_SM_USB_DedicatedPowerXpSn;
                    }
                    else if (snAsNumeric == 3082)
                    {
                        hv = HARDWARE_VERSIONS.Standa_SM_USB_DedicatedPowerXpSn;
                    }
                }
            }
            else
            {
                // The prefixes are checked in order with case-sensitive StartsWith, so "5att01"
                // matches nothing and returns Unknown_Or_RS232. Example: "5ATT0123" gives v22.
                // "1MOT" and "24ST" both map to v24.
                if (sn.StartsWith("4ATT"))
                    hv = HARDWARE_VERSIONS.v21;
                else if (sn.StartsWith("5ATT"))
                    hv = HARDWARE_VERSIONS.v22;
                else if (sn.StartsWith("6ATT"))
                    hv = HARDWARE_VERSIONS.v26;
                else if (sn.StartsWith("1MOT"))
                    hv = HARDWARE_VERSIONS.v24;
                else if (sn.StartsWith("24ST"))
                    hv = HARDWARE_VERSIONS.v24;
                else if (sn.StartsWith("1MRS"))
                    hv = HARDWARE_VERSIONS.v24RS;
            }
            
            return hv;
        }

        //=================================================
        private List<UsbInfo> GetPorts(bool searchSilabs, bool searchStanda)
        {
            // Walks every present device of one setup class and reads the instance ID of each
            // device and of its parent. It keeps devices whose IDs carry the requested vendor tag
            // and that have a friendly name holding a port name. The list is sorted before it is
            // returned, which relies on UsbInfo being comparable, because List.Sort without a
            // comparer uses IComparable.
            List<UsbInfo> ret = new List<UsbInfo>();
           
            SetupAPI.SP_DEVINFO_DATA devInfoData = new SetupAPI.SP_DEVINFO_DATA();
            // This is the standard setup class GUID for Ports (COM & LPT), so only serial-port
            // device nodes are enumerated.
            Guid ClassGuid = new Guid("4D36E978-E325-11CE-BFC1-08002BE10318");
            UInt32 i = 0;
            // DIGCF_PRESENT limits the set to devices that are currently attached, so unplugged
            // controllers never appear even if Windows still remembers them.
            IntPtr deviceInfoSet = SetupAPI.SetupDiGetClassDevs(ref ClassGuid, null, IntPtr.Zero, SetupAPI.DIGCF_PRESENT);
            // The same 512-byte buffer is reused for every device ID and parent ID; it is freed in
            // the finally block.
            int bufSize = 512;
            IntPtr buffer = Marshal.AllocHGlobal(bufSize);

            try
            {
              

                bool keepGoing = true;

                while (keepGoing)
                {
                    // SetupAPI requires cbSize to hold the structure size before every
                    // SetupDiEnumDeviceInfo call; without it the call fails and the loop ends at
                    // once.
                    devInfoData.cbSize = (UInt32)Marshal.SizeOf(typeof(SetupAPI.SP_DEVINFO_DATA));
                    keepGoing = SetupAPI.SetupDiEnumDeviceInfo(deviceInfoSet, i, ref devInfoData);
                    // Advanced here, so a device skipped with continue is not enumerated again.
                    i++;

                    // SetupDiEnumDeviceInfo returns false once the index passes the last device,
                    // and this is the normal way out of the loop. The finally block still runs
                    // after this return, so the buffer and device list are released.
                    if (!keepGoing)
                    {
                        ret.Sort();
                        return ret;
                    }



                    string DeviceID = "";   // Direct coupled to USB
                    string ParentID = "";   // Through H/L



                    //------------------------------------------------------------------------
                    // CON = 10-C4... how does this work with PowerXp and Standa...???

                    UInt32 parentHandle;
                    string friendlyName = null;
                    int hr = 0;

                    // A device without a friendly name is skipped entirely, because the port name
                    // is later parsed from that string by D_STRINGS.ParseStringFromParentheses.
                    friendlyName = SetupAPI.SetupDiGetDeviceRegistryProperty(deviceInfoSet, ref devInfoData, SetupAPI.SPDRP_FRIENDLYNAME);

                    if (friendlyName != null)
                    {
                        //-----------------------------------------------------
                        //dynamically find out the serial number of the controller...
                        hr = SetupAPI.CM_Get_Device_ID(devInfoData.DevInst, buffer, bufSize, 0);
                        if (hr == SetupAPI.CR_SUCCESS)
                        {
                            DeviceID = Marshal.PtrToStringAuto(buffer);
                            
                        }
                        else
                            {
                                DeviceID = "";
                                continue;
                            }
                        


                        //-------------------------------------------------------
                        //get parent id....
                       
                        hr = SetupAPI.CM_Get_Parent(out parentHandle, devInfoData.DevInst, 0);
                        // The parent's ID is required for every device, Silabs ones included, even
                        // though only the Standa branch reads it; a device whose parent or parent
                        // ID cannot be obtained is skipped.
                        if (hr == SetupAPI.CR_SUCCESS)
                        {
                            //....so parentHandle is itself pointing to...(a numeral integer)
                            hr = SetupAPI.CM_Get_Device_ID(parentHandle, buffer, bufSize, 0);
                            
                            if (hr == SetupAPI.CR_SUCCESS)
                            {
                                //...this...parentID:
                                ParentID = Marshal.PtrToStringAuto(buffer);
                            }
                            else
                            {
                                ParentID = "";
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }


                        // SILABS_TAG ends in a backslash, so what follows it in the device's own
                        // ID is the serial. STANDA_TAG has no trailing backslash, so it also
                        // matches interface IDs that continue with "&MI_", and the Standa serial
                        // is taken from the parent ID after "tag\" instead.
                        const string SILABS_TAG = @"USB\VID_10C4&PID_EA60\";
                        const string STANDA_TAG = @"USB\VID_1CBE&PID_0007";

                        //SKIP TESTING PARENT (10C4) because   it seems it's a NAME, not an ID... wth?
                        //^ for CP210x...

                        string sn = null;
                        string portName = null;
                        bool standaFound = false;




                        //SILABS:
                        if (searchSilabs && DeviceID.StartsWith(SILABS_TAG))
                        {
                                sn = D_STRINGS.TrimStart(DeviceID, SILABS_TAG);
                                portName = D_STRINGS.ParseStringFromParentheses(friendlyName);
                        }

                        // The two tags begin with different vendor IDs, so at most one of the
                        // branches can match a given device. A Standa device must match the tag on
                        // both its own ID and its parent ID.
                        if (searchStanda && 
                            DeviceID.StartsWith(STANDA_TAG) && 
                            ParentID.StartsWith(STANDA_TAG))
                        {
                                sn = D_STRINGS.TrimStart(ParentID, STANDA_TAG + "\\");
                                portName = D_STRINGS.ParseStringFromParentheses(friendlyName);
                                standaFound = true;
                        }

                        // A device matching neither requested tag leaves sn and portName null and
                        // is dropped. isStanda decides whether GetHwInfoFromSerial uses the
                        // numeric or the prefix scheme.
                        if (sn != null && portName != null)
                        {
                            UsbInfo z = new UsbInfo();
                            z.serialNumber = sn;
                            z.portName = portName;
                            z.isStanda = standaFound;
                            z.hardwareVersion = GetHwInfoFromSerial(z.serialNumber, z.isStanda);
                            z.isForceAdded = false;

                            ret.Add(z);
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the return inside the loop and any exception, so
                // the unmanaged buffer and the SetupAPI device list are always released.
                Marshal.FreeHGlobal(buffer);
                SetupAPI.SetupDiDestroyDeviceInfoList(deviceInfoSet);
            }
            
            ret.Sort();
            return ret;
        }

        /// <summary>
        /// A WMI-based variant. When only one family is requested it delegates to the matching
        /// helper, when neither is requested it throws, and when both are requested it queries
        /// Win32_SerialPort once with a PNPDeviceID filter for both tags.
        /// </summary>
        private List<UsbInfo> GetPorts_OBSOLETE(bool silabs, bool standa)
        {
            if (!silabs && !standa)
            {
                throw new Exception("None ports defined.");
            }
            else if (silabs && !standa)
            {
                return GetAllAttachedSilabsPorts();
            }
            else if (!silabs && standa)
            {
                return GetAllStandaPorts();
            }

            //USB\VID_10C4&PID_EA60\2391393AF174
            //USBSTANDA\VID_04D8&PID_FC04\72
            //USB\VIDSTANDA\VID_04D8&PID_FC04\72
            const string StandaTag = @"USB\\VID_1CBE&PID_0007&MI_00\\"; 		//windows wants 4 backslashes for stm devices
            const string WattPilotTag = @"USB\\VID_10C4&PID_EA60\\"; 		//.........only 2 for 10c4's seemingly.

            List<UsbInfo> ret = new List<UsbInfo>();

            Dictionary<String, String> properties = new Dictionary<String, String>();

            EnumerationOptions options = new EnumerationOptions();
            options.ReturnImmediately = true;

            using (ManagementObjectSearcher searcher =
                new ManagementObjectSearcher("root\\CIMV2",
                "SELECT * FROM Win32_SerialPort WHERE PNPDeviceID LIKE '" + StandaTag + "%' OR PNPDeviceID LIKE '" + WattPilotTag + "%'", options)) 
            {
                ManagementObjectCollection queryCollection = searcher.Get();

                if (queryCollection.Count > 0)
                {
                    foreach (ManagementObject m in queryCollection)
                    {
                        // An exception on one port, such as a missing property making ToString
                        // throw, is caught and drops only that port; the rest of the collection is
                        // still processed.
                        try
                        {
                            string tmpStandaTag = StandaTag.Replace(@"\\", @"\");
                            string tmpWpTag = WattPilotTag.Replace(@"\\", @"\");

                            //but the SN needs to be parsed out:
                            string s = m["PNPDeviceID"].ToString();
                            string comN = m["DeviceID"].ToString();

                            UsbInfo z = new UsbInfo();
                            // Only the Standa tag contains "&MI_00", so a PNPDeviceID containing
                            // it is treated as Standa and every other result of the query as
                            // Silabs. The serial is what remains after the tag text is removed.
                            if (s.Contains(tmpStandaTag))
                            {
                                z.isStanda = true;
                                s = s.Replace(tmpStandaTag, "");
                            }
                            else
                            {
                                z.isStanda = false;
                                s = s.Replace(tmpWpTag, "");
                            }

                            z.serialNumber = s;
                            z.portName = comN;

                            //Actually could get some useful version info from the individual ports...
                            //it depends on the protocols used...
                            //so bit of a lottery...
                            //OK: Identifications will be based on the serial numbers themselves.
                            z.hardwareVersion = GetHwInfoFromSerial(z.serialNumber, z.isStanda);
                            z.isForceAdded = false;
                            ret.Add(z);
                        }
                        catch { }
                    }
                }
            }

            return ret;
        }

        //==============================================================================
        private List<UsbInfo> GetAllStandaPorts()
        {
            //USB\VID_1CBE&PID_0007&Mi_00\7&2bcb7205&0&0000
            //USB\VIDSTANDA\VID_04D8&PID_FC04\72
            //0\DeviceParameters
            //value = port name


            List<UsbInfo> ret = new List<UsbInfo>();

            Dictionary<String, String> properties = new Dictionary<String, String>();

            using (ManagementObjectSearcher searcher =
                new ManagementObjectSearcher("root\\CIMV2",
                "SELECT * FROM Win32_SerialPort WHERE DeviceID LIKE ''"))
            {
                ManagementObjectCollection queryCollection = searcher.Get();

                if (queryCollection.Count > 0)
                {
                    foreach (ManagementObject m in queryCollection)
                    {
                        try
                        {
                            string s = m["PNPDeviceID"].ToString();
                            string comN = m["DeviceID"].ToString();

                            MessageBox.Show("OK:\r\n" + s + "\r\n" + comN);


                        }
                        catch { }
                    }
                }
                else
                {
                    MessageBox.Show("FAIL...");
                }
            }
            return ret;
        }

        //==============================================================================
        public void RescanConnectedPowerXp()
        {
            // Scans for Standa devices only, then keeps those classified as PowerXp. The list is
            // cleared only after GetPorts returns, so an exception during the scan leaves the
            // previous contents in place.
            List<UsbInfo> list = GetPorts(false, true);

            Object thisLock = new Object();
            // Clearing also removes controllers added through AddController.
            this.list_ConnectedControllerData.Clear();

            if (list.Count > 0)
            {
                foreach (UsbInfo i in list)
                {
                    if (CheckIfIsPowerXp(i))
                    {
                        lock (thisLock)
                        {
                            this.list_ConnectedControllerData.Add(i);
                        }
                    }
                }
                
            }
        }

        //These are not used yet...
        private List<UsbInfo> GetPortsPowerXpLib()
        {
            List<UsbInfo> ret = new List<UsbInfo>();
            return ret;
        }

        //Not used.
        public void RescanConnectedPowerXpLib()
        {
            List<UsbInfo> list = GetPortsPowerXpLib();

            Object thisLock = new Object();
            this.list_ConnectedControllerData.Clear();

            if (list.Count > 0)
            {
                foreach (UsbInfo i in list)
                {
                    if (CheckIfIsPowerXp(i))
                    {
                        lock (thisLock)
                        {
                            this.list_ConnectedControllerData.Add(i);
                        }
                    }
                }
            }
        }



        public void RescanConnectedWattPilot()
        {

            // A Silabs-only scan, keeping v21, v22 and v26 devices; CP210x ports with other serial
            // prefixes are ignored.
            List<UsbInfo> list = GetPorts(true, false);

            Object thisLock = new Object();
            this.list_ConnectedControllerData.Clear();

            if (list.Count > 0)
            {
                foreach (UsbInfo i in list)
                {
                    if (CheckIfIsWattPilot(i))
                    {
                        lock (thisLock)
                        {
                            this.list_ConnectedControllerData.Add(i);
                        }
                    }
                }

            }
        }

        

        public void RescanConnectedMotex()
        {
            // MoTex controllers share the CP210x VID and PID with WattPilot ones, so the same
            // Silabs scan is used, and only the serial prefix (v24 or v24RS) tells them apart.
            List<UsbInfo> list = GetPorts(true, false);

            Object thisLock = new Object();
            this.list_ConnectedControllerData.Clear();

            if (list.Count > 0)
            {
                foreach (UsbInfo i in list)
                {
                    if (CheckIfIsMoTex(i))
                    {
                        lock (thisLock)
                        {
                            this.list_ConnectedControllerData.Add(i);
                        }
                    }
                }
            }
        }







        //==============================================================================
        //------------------------------------------------------------------------
        public void RescanConnectedStandaAll()
        {

            List<UsbInfo> list = GetAllStandaPorts();

            Object thisLock = new Object();
            this.list_ConnectedControllerData.Clear();

            if (list.Count > 0)
            {
                foreach (UsbInfo i in list)
                {
                    lock (thisLock)
                    {
                        this.list_ConnectedControllerData.Add(i);
                    }
                }
            }
        }

        //-------------------------------------------------------
        public void RescanConnectedCPAll()
        {

            // Every CP210x port from WMI is kept without filtering, so entries whose serial
            // matched no prefix appear with Unknown_Or_RS232.
            List<UsbInfo> list = GetAllAttachedSilabsPorts();

            Object thisLock = new Object();
            this.list_ConnectedControllerData.Clear();

            if (list.Count > 0)
            {
                foreach (UsbInfo i in list)
                {
                    lock (thisLock)
                    {
                        this.list_ConnectedControllerData.Add(i);
                    }
                }
            }
        }


        //note that this just looks for and collates standa and silabs ports
        public void RescanConnectedControllersAll()
        {
            List<UsbInfo> cp = GetAllAttachedSilabsPorts();

            List<UsbInfo> standa = GetAllStandaPorts();


            // Concat places the Silabs entries ahead of the Standa ones; unlike GetPorts, this
            // result is not sorted.
            List<UsbInfo> list = cp.Concat(standa).ToList();


            Object thisLock = new Object();
            this.list_ConnectedControllerData.Clear();

            if (list.Count > 0)
            {
                foreach (UsbInfo i in list)
                {
                    lock (thisLock)
                    {
                        this.list_ConnectedControllerData.Add(i);
                    }
                }
            }

        }



        #region helperMethodsAndUnorganisedCode
        //-------------------------------------------------------
        private string getComPortNumberFromSerial(string serialNumber)
        {
            // Fixes VID and PID to the CP210x values and passes the serial as part of the registry
            // key path. The result is the PortName value, or "-1" if reading it throws.
            return getPortNumberFromSerial(CP_VID, CP_PID, serialNumber);			//well this is a bit dumb...: This doesn't return the serialNumber...it searches witht his as its input...
        }

        //-------------------------------------------------------
        private string getComPortNumberFromProductString(string productString)
        {
            // Same lookup as getComPortNumberFromSerial, with the product string in the serial's
            // position in the key path and no space replacement.
            return getPortNumberFromProductString(CP_VID, CP_PID, productString);			//well this is a bit dumb...: This doesn't return the serialNumber...it searches witht his as its input...
        }

        //-------------------------------------------------------
        private bool checkSerialNumber(string serialNumber)
        {
            // Accepts the same prefixes as the non-Standa branch of GetHwInfoFromSerial except
            // "1MRS", so v24RS serials are rejected here.
            if (serialNumber.StartsWith("4ATT") || serialNumber.StartsWith("5ATT") || serialNumber.StartsWith("6ATT") || serialNumber.StartsWith("1MOT") || serialNumber.StartsWith("24ST"))
            {
                return true;
            }
            return false;
        }

        //==============================================================================
        private List<string> ComPortNames(string VID, string PID)
        {
            // The pattern is anchored at the start, and the "." matches the "&" between the IDs,
            // so key names like "VID_10C4&PID_EA60" and "VID_10C4&PID_EA60&MI_00" both match. The
            // IgnoreCase option lets registry names written in either case match.
            String pattern = string.Format("^VID_{0}.PID_{1}", VID, PID);
            Regex _rx = new Regex(pattern, RegexOptions.IgnoreCase);
            List<string> comports = new List<string>();
            RegistryKey rk1 = Registry.LocalMachine;
            RegistryKey rk2 = rk1.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum");
            // Walks Enum\<bus>\<device>\<instance>\Device Parameters under every bus key,
            // collecting PortName from each instance of a matching device.
            foreach (String s3 in rk2.GetSubKeyNames())
            {
                RegistryKey rk3 = rk2.OpenSubKey(s3);
                foreach (String s in rk3.GetSubKeyNames())
                {
                    if (_rx.Match(s).Success)
                    {
                        RegistryKey rk4 = rk3.OpenSubKey(s);
                        foreach (String instanceKeyName in rk4.GetSubKeyNames())
                        {
                            RegistryKey rk5 = rk4.OpenSubKey(instanceKeyName);
                            RegistryKey rk6 = rk5.OpenSubKey("Device Parameters");
                            // GetValue returns null for an absent value and the cast keeps it, so
                            // an instance without PortName adds a null entry rather than being
                            // skipped.
                            comports.Add((string)rk6.GetValue("PortName"));
                        }
                    }
                }
            }
            return comports;
        }

        //==============================================================================
        private List<UsbInfo> GetCpDevicesEverConnected(string VID, string PID)
        {
            String pattern = string.Format("^VID_{0}.PID_{1}", VID, PID);
            Regex _rx = new Regex(pattern, RegexOptions.IgnoreCase);
            List<UsbInfo> comports = new List<UsbInfo>();

            return comports;
        }

        //Not really of use at the moment...cannot glean hardware type from this
        //(and that's the main thing needed now...)
        //-------------------------------------------------------
        private List<UsbInfo> GetAllAttachedSilabsPorts()
        {
            //USB\VID_10C4&PID_EA60\2391393AF174

            const string WattPilotTag = @"USB\VID_10C4&PID_EA60\";

            // Queries every Win32_SerialPort and keeps those whose PNPDeviceID starts with the
            // CP210x tag. Example: "USB\VID_10C4&PID_EA60\5ATT0007" yields serial "5ATT0007",
            // which is classified as v22.
            List<UsbInfo> ret = new List<UsbInfo>();

            ManagementObjectCollection queryCollection;

            using (ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher("root\\CIMV2",
                    "SELECT * FROM Win32_SerialPort"))
            {
                queryCollection = searcher.Get();
            }

            if (queryCollection != null && queryCollection.Count > 0)
            {
                foreach (ManagementObject m in queryCollection)
                {
                    try
                    {
                        string s = m["PNPDeviceID"].ToString();
                        string comN = m["DeviceID"].ToString();

                        // The tag ends in a backslash, so only the instance part is left after the
                        // tag is replaced with an empty string.
                        if (s.StartsWith(WattPilotTag))
                        {
                            s = s.Replace(WattPilotTag, "");

                            UsbInfo z = new UsbInfo();
                            z.serialNumber = s;
                            z.portName = comN;
                            z.isStanda = false;
                            z.hardwareVersion = GetHwInfoFromSerial(z.serialNumber, z.isStanda);
                            z.isForceAdded = false;
                            ret.Add(z);
                        }

                    }
                    catch { }
                }
            }

            return ret;
        }
        
        //-------------------------------------------------------
        //HELPER function for methods below...
        private string getPortNumberFromProductString(string Vid, string Pid, string ProductString)
        {
            // "-1" is returned only when reading PortName throws. If the key exists but has no
            // PortName value, GetValue gives null and null is returned.
            string InstancePath = "-1";

            RegistryKey rk1 = Registry.LocalMachine;
            // The first key tried is the plain single-function device key Vid_X&Pid_Y\<product
            // string>.
            RegistryKey rk2 = rk1.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB\\Vid_" + Vid + "&" + "Pid_" + Pid + "\\" + ProductString + "\\Device Parameters");

            if (rk2 == null)
            {
                // Fallback for composite devices, whose first interface key is Vid_X&Pid_Y&Mi_00
                // with "_00" appended to the instance name.
                rk2 = rk1.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB\\Vid_" + Vid + "&" + "Pid_" + Pid + "&Mi_00\\" + ProductString + "_00" + "\\Device Parameters");
            }

            if(rk2 == null)
            {
                // If neither key can be opened, the method throws instead of returning the
                // sentinel, so callers must expect an exception for unknown or unregistered
                // devices.
                throw new Exception("Cannot automatically retrieve serial port number\r\nfor controller with productString \"" + ProductString + "\"Please ensure you have administrator privileges and try restart computer.");
            }

            else
            {
                try
                {
                    InstancePath = (string)rk2.GetValue("PortName");
                }
                catch
                {
                    // The message box is shown and execution continues, so the caller still
                    // receives "-1".
                    MessageBox.Show("Cannot automatically retrieve serial port number\r\nfor controller with roductString: \"" + ProductString + ".\r\nPlease ensure you have administrator privileges.");
                }
            }
            
            return InstancePath;
        }
       
        //-------------------------------------------------------
        //HELPER function for method below....
        private string getPortNumberFromSerial(string Vid, string Pid, string serialNum) 
        {
            // Follows the same two-key search as getPortNumberFromProductString, but first
            // replaces spaces in the serial.
            string InstancePath = "-1";

            //need to fix serial number string containing spaces... because
            //you can't insert spaces into the registry string (will cause argument parsing errors)
            string modSerialNum = "";
            // Each space becomes an underscore before the key path is built. Example: "AB 12"
            // becomes "AB_12", and Vid_10c4&Pid_ea60\AB_12\Device Parameters is opened.
            for (int i = 0; i < serialNum.Length;i++)
            {
                char c = serialNum[i];
                if (c == ' ') c = '_';
                modSerialNum += c;
            }
            
            RegistryKey rk1 = Registry.LocalMachine;
            RegistryKey rk2 = rk1.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB\\Vid_" + Vid + "&" + "Pid_" + Pid + "\\" + modSerialNum + "\\Device Parameters");

            //Attempting to parse issue with STM M20 N controller not able to retrieve serial number because of appended "_00" to serial number
            if (rk2 == null)
            {
                // The fallback key for a composite device's first interface,
                // Vid_X&Pid_Y&Mi_00\<serial>_00, is tried when the plain device key does not
                // exist.
                rk2 = rk1.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB\\Vid_" + Vid + "&" + "Pid_" + Pid + "&Mi_00\\" + modSerialNum + "_00" + "\\Device Parameters");
            }


            if (rk2 == null)
            {
                // Thrown when neither key exists, so callers get an exception rather than "-1" for
                // a serial the registry does not know.
                throw new Exception("Cannot automatically retrieve serial port number\r\nfor controller with serial number \"" + modSerialNum + "\"Please ensure you have administrator privileges and try restart computer.");            //in other words... bad...if a controller is actually connedcted but doesn't resolve in the registry...it's bad...
            }
            else
            {
                try
                {
                    InstancePath = (string)rk2.GetValue("PortName");
                }
                catch
                {

                    // Only failures while reading the value reach this point; the user is shown
                    // the modified serial, and "-1" is returned.
                    MessageBox.Show("Cannot automatically retrieve serial port number\r\nfor controller with serial number: " + modSerialNum + ".\r\nPlease ensure you have administrator privileges.");
                }


            }
            return InstancePath;
        }
        #endregion
    }
}
