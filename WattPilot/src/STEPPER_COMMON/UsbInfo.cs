/*
 * Orders USB device records by the first run of digits in their port name, so sorting places
 * "COM3" before "COM12". The other fields only carry data and take no part in the ordering.
 */
using System;
using System.Text.RegularExpressions;


namespace STEPPER_COMMON
{
    public struct UsbInfo : IComparable
    {
        public string portName;
        public string serialNumber;
        public HARDWARE_VERSIONS hardwareVersion;
        public bool isForceAdded;
        public bool isStanda;

        /// <summary>
        /// Null port names sort before any non-null one. If either name has no digits or its number
        /// does not fit in Int32, Parse throws and the pair counts as equal.
        /// </summary>
        public Int32 CompareTo(object obj)
        {
            // If other is not a valid object reference, this instance is greater.
            if (!(obj is UsbInfo))
                return 1;

            // Comparison is by the number in the port name.
            UsbInfo o = (UsbInfo)obj;

            if (o.portName == null)
            {
                if (this.portName == null) return 0; else return 1;
            }
            else
            {
                if (this.portName == null) return -1;
            }

            int p = 0;
            int op = 0;

            try
            {
                p = Int32.Parse(Regex.Match(portName, @"\d+").Value);
                op = Int32.Parse(Regex.Match(o.portName, @"\d+").Value);
            }
            catch
            {
                return 0;
            }

            if (p == op)
            {
                return 0;
            }
            else
            {
                if (p > op)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }
    }

}
