/*
 * Talks to an AVR serial bootloader and to a line-based controller through one shared SerialPort.
 * tryConnectBootloader opens the port at 38400 baud and checks for the "AVRBOOT" banner. It then
 * queries autoincrement support, device type, block size and signature, and stores them in the
 * avrBootloaderInfo struct that every later flash or EEPROM call reads its sizes from. Transfers
 * follow a fixed pattern: setAddress, a block read or write header, the raw bytes, then usually a
 * single carriage-return acknowledgement. The controller path instead starts a background rxLoop
 * that splits incoming text into lines and drains the TxStrings queue. Failures surface variously
 * as thrown exceptions, false returns or message boxes.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using System.Windows.Forms;

using D_FUNCTIONS;



namespace FIRMWARE
{
    /// <summary>
    /// avrBootloaderInfo is filled only by a successful tryConnectBootloader. The flash and EEPROM
    /// methods read FlashSize, EepromSize, BlockSize and PageSize from it without checking, so that
    /// call must come first.
    /// </summary>
    public class AVR_bootloader
    {
        private Thread rxThread;

        /// <summary>
        /// These vendor and product ID strings are spliced into the Enum\USB registry path searched
        /// by getPortNumberFromSerial.
        /// </summary>
        private const string CP_VID = "10c4";
        private const string CP_PID = "ea60";

        /// <summary>
        /// This is a struct held in a field, so methods update it in place through the field. Each
        /// banner match in tryConnectBootloader replaces it with a fresh default value.
        /// </summary>
        public AvrBootloaderInfo avrBootloaderInfo;
        
        /// <summary>
        /// The single port shared by bootloader and controller modes. Both connect methods set its
        /// name and baud rate before opening it, and the bootloader commands assume it is open and
        /// configured.
        /// </summary>
        public SerialPort sp = new SerialPort();
        /// <summary>
        /// Read timeout in milliseconds, applied only while waiting for the erase acknowledgement;
        /// every other exchange relies on 200 ms.
        /// </summary>
        public int ERASE_TIMEOUT = 5000;
        private AttCommand[] commandQueue = new AttCommand[1];
        private bool isRunning = false;
        private bool stopFlag = false;
        private int status = 0;
        private int cmdNum = 0;
        public int flashSize = 0, flashStartAddress = 0, flashEndAddress = 0;


        int TxCacheIndex;
        bool isRxThreadNeeded;
        string[] TxCache = new string[100];
        /// <summary>
        /// Outgoing command strings. rxLoop consumes them one per pass using Peek and then Dequeue,
        /// so an entry is only removed after it was sent.
        /// </summary>
        Queue<string> TxStrings = new Queue<string>();
        char[] RxBuf;
        int RxPointer;
        uint RxStrIndex;
        uint RxCacheIndex;
        int RxCnt;
        bool isRxCompleted;
        string RxCache;

        /// <summary>
        /// When true, rxLoop follows move-type commands with an "o\r" poll and holds the queue
        /// until a reply beginning "o0;" arrives. When false, queued strings are sent back to back
        /// with a 45 ms gap.
        /// </summary>
        public bool allowLockingMove = true;

        /// <summary>
        /// While set, rxLoop does not send from TxStrings, but it still reads and dispatches
        /// received lines.
        /// </summary>
        private bool pause;

        
        /// <summary>
        /// Set by rxLoop for as long as it runs, so that tryConnectController does not start a
        /// second receive thread.
        /// </summary>
        bool threadRxLoopIsRunning = false;
        
        /// <summary>
        /// Port name of the latest connect attempt; parseSerialPortErrors compares it against the
        /// ports currently present.
        /// </summary>
        string comPortName="";

        public AVR_bootloader()
        {

        }

        /// <summary>
        /// Returns the registry-recorded port name for the given serial number, or "-1" when no
        /// matching key exists.
        /// </summary>
        public string getComPortNumberFromSerial(string serialNumber)
        {

            return getPortNumberFromSerial(CP_VID, CP_PID, serialNumber);

        }

        public bool checkSerialNumber(string serialNumber)
        {

            // Accepts serial numbers shorter than 9 characters that start with "4ATT" or "5ATT".
            // "4ATT1234" (8 characters) passes, while "4ATT12345" (9 characters) fails.
            if (serialNumber.Length < 9 && (serialNumber.StartsWith("4ATT") | serialNumber.StartsWith("5ATT")))
            {

                return true;

            }

            else
            {

                return false;

            }
            
        }



        /// <summary>
        /// Looks for the device instance key under the USB enumeration tree and reads its PortName
        /// value. It tries the plain Vid_&amp;Pid_ path first, then the &amp;Mi_00 path with "_00"
        /// appended to the serial. Each call shows message boxes with the serial length, the
        /// transformed serial and the result.
        /// </summary>
        private string getPortNumberFromSerial(string Vid, string Pid, string serialNum)
        {

            int i;
            string tempString="";
            string Comm="-1";


 

            MessageBox.Show(serialNum.Length.ToString());

            // Spaces become underscores before the serial is used as a registry key name, so "AB
            // 12" is looked up as "AB_12".
            for (i = 0; i < serialNum.Length; i++)
            {
                char c = serialNum[i];
                if (c == ' ')
                {
                    c = '_';
                }
                tempString += c;
            }

            MessageBox.Show(tempString);

            RegistryKey lm = Registry.LocalMachine;

            // OpenSubKey with only a name opens read-only and returns null rather than throwing
            // when the path is absent, which is why each attempt is followed by a null test.
            RegistryKey key = lm.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB\\Vid_" + Vid + "&Pid_" + Pid + "\\" + tempString + "\\Device Parameters");

            if (key == null)
            {
                key = lm.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USB\\Vid_" + Vid + "&Pid_" + Pid + "&Mi_00\\" + tempString + "_00\\Device Parameters");

            }


            if (key == null)
            {
                MessageBox.Show("Nerasta SN");
            }
            else
            {
                try
                {
                    // GetValue returns null when PortName is absent, so in that case the method
                    // returns null rather than "-1". A non-string value makes the cast throw,
                    // which the catch turns into a message box.
                    Comm = (string)key.GetValue("PortName");
                    key.Close();
                }


                catch (Exception ex)
                {
                    MessageBox.Show("Nerasta SN2" + ex);
                }
            }

            MessageBox.Show(Comm);

            return Comm;

        }

        /// <summary>
        /// Each received byte is widened to the char with the same code (0 to 255), so no text
        /// encoding is applied.
        /// </summary>
        private string ReadBinary()
        {
            string s = "";
            for (int i = 0; i <= sp.BytesToRead; i++)
            {
                byte b = (byte)sp.ReadByte();
                char c = (char)b;
                s += c;
            }
            return s;
        }

        /// <summary>
        /// Sends the erase command and waits for a single carriage return. The caller must already
        /// be in programming mode, as writeFlashBlock ensures. Any other reply byte throws; a
        /// timeout shows a message box and returns false.
        /// </summary>
        public bool eraseFlash()
        {
            sp.Write("e");
            // Erasing takes far longer than the other commands, so the timeout is raised only for
            // this read. The success and timeout paths both set it back to 200 ms.
            sp.ReadTimeout = ERASE_TIMEOUT;
            try
            {
                byte a = (byte)sp.ReadByte();
                if (a == '\r')
                {
                    sp.ReadTimeout = 200;
                    return true;
                }
                else
                {
                    throw new Exception("Error #1 error erasing flash, didnt return rn");
                }
                /// Should not come here
            }
            catch (TimeoutException)
            {
                sp.ReadTimeout = 200;
                MessageBox.Show("Error #2 timeout erasing flash");
                return false;
            }
        }


        /// <summary>
        /// Sends 'P' and expects a lone carriage return within the port's current read timeout,
        /// which is 200 ms after tryConnectBootloader. Any other byte throws, and a timeout shows a
        /// message box and returns false.
        /// </summary>
        public bool enterProgrammingMode()
        {

            sp.Write("P");
            try
            {
                byte a = (byte)sp.ReadByte();
                if (a == '\r')
                {
                    return true;
                }
                else
                {
                    throw new Exception("Error #1 error entering programming mode, response not rn");
                }
                /// Just a fail-safe code. Probably wont ever reach here
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout entering programming mode");
                return false;
            }

        }


        /// <summary>
        /// Sends 's' and reads three bytes in reverse order: the first byte received lands in index
        /// 2 and the last in index 0, which is the layout checkSignature tests. A timeout on any
        /// byte only shows a message and leaves that slot at 0, so the result then fails
        /// checkSignature.
        /// </summary>
        private byte[] readSignature()
        {
            /// Reserve some memory
            byte[] signatureBytes = new byte[3];
            /// Send 's'-command
            sp.Write("s");
            try
            {
                signatureBytes[2] = (byte)sp.ReadByte();
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Timeout Reading signature 2");
            }
            try
            {
                signatureBytes[1] = (byte)sp.ReadByte();
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Timeout Reading signature 1");
            }
            try
            {
                signatureBytes[0] = (byte)sp.ReadByte();
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Timeout Reading signature 0");
            }
            return signatureBytes;
        }

        /// <summary>
        /// Compares the device flash against a decoded image sized to the detected flash. It enters
        /// programming mode, calls readFlash, and compares over FlashSize bytes, throwing at the
        /// first difference with its offset in hex (for example 0x1f). readFlash enters and leaves
        /// programming mode itself, inside this outer enter and leave. Every failure is an
        /// exception, and true is returned only after the final leave succeeds.
        /// </summary>
        public bool verifyFlash(string hexData)
        {
            // The decoder is constructed with the flash size in bytes; its data buffer is what
            // gets compared against FlashContentRead.
            IntelHexDecoder hexdecoder = new IntelHexDecoder(avrBootloaderInfo.FlashSize); /// Get the byte size
            hexdecoder.Decode(hexData);
            if (enterProgrammingMode())
            {
                if (readFlash())
                {
                    // If the decoded buffer and the read-back buffer differ in length, the method
                    // throws before any byte is compared.
                    if (hexdecoder.data.Length == avrBootloaderInfo.FlashContentRead.Length)
                    {
                        for (int i = 0; i < avrBootloaderInfo.FlashSize; i++)
                            if (hexdecoder.data[i] != avrBootloaderInfo.FlashContentRead[i])
                            {
                                throw new Exception("Error #1 Failed verifyFlash at 0x" + String.Format("{0:x2}", i) + ".");
                            }
                    }
                    else
                    {
                        throw new Exception("error #2 Hex file do not fit into device memory");
                    }
                }
                else
                {
                    throw new Exception("Error #3 Cannot read firmware from device");
                }
            }
            else
            {
                throw new Exception("Error #4 Cannot enter to firmware update mode (programming mode)");
            }

            if (leaveProgrammingMode())
            {
                return true;
            }
            else
            {
                throw new Exception("Error #5 Cannot leave firmware upgrade mode!");
            }

        }

        /// <summary>
        /// Recognises two signatures and sets the name, the flash size in bytes (0x2000 = 8192,
        /// 0x4000 = 16384) and the EEPROM size. Any other signature returns false and leaves
        /// avrBootloaderInfo untouched.
        /// </summary>
        public bool checkSignature(byte[] signatureBytes)
        {

            if (signatureBytes[0] == 0x1E && signatureBytes[1] == 0x93 && signatureBytes[2] == 0x07)
            {
                avrBootloaderInfo.AVRname = "m8";
                avrBootloaderInfo.FlashSize = 0x2000;
                avrBootloaderInfo.EepromSize = 512;
                return true;
            }
            else if (signatureBytes[0] == 0x1E && signatureBytes[1] == 0x94 && signatureBytes[2] == 0x06)
            {
                avrBootloaderInfo.AVRname = "m168";
                avrBootloaderInfo.FlashSize = 0x4000;
                avrBootloaderInfo.EepromSize = 512;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets only the name and flash size, leaving EepromSize as it was; checkSignature sets all
        /// three.
        /// </summary>
        private bool setDeviceByName(string name_m8_m168)
        {

            if (name_m8_m168 == "m8")
            {
                avrBootloaderInfo.AVRname = "m8";
                avrBootloaderInfo.FlashSize = 0x2000;
                return true;
            }
            else if (name_m8_m168 == "m168")
            {
                avrBootloaderInfo.AVRname = "m168";
                avrBootloaderInfo.FlashSize = 0x4000;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// PageSize is first marked unknown (-1), so unrecognised codes, including 118, leave it at
        /// -1. For a known code the enum value, which is in words, is doubled: code 119 gives 32
        /// words, which is 64 bytes, and code 117 gives 64 words, which is 128 bytes.
        /// </summary>
        public void setPageSizeFromDevType(byte devType)
        {
            int pageSize;
            pageSize = -1;
            avrBootloaderInfo.PageSize = pageSize;
            switch (devType)
            {
                case 117:
                    pageSize = (int)AvrPageSizesByName.atmega168;
                    break;
                case 119:
                    pageSize = (int)AvrPageSizesByName.atmega8;
                    break;
                case 118:
                    return;
                default:
                    return;
            }
            /// Convert words to bytes
            pageSize = pageSize * 2;
            avrBootloaderInfo.PageSize = pageSize;
        }

        /// <summary>
        /// Stores the block size in bytes as given; any negative value is normalised to -1.
        /// </summary>
        public void setBlockWriteSupport(int returnedData)
        {
            if (returnedData > -1)
            {
                avrBootloaderInfo.BlockSize = returnedData;
            }
            else
            {
                avrBootloaderInfo.BlockSize = -1;
            }
        }

        /// <summary>
        /// Sends 'E' and returns true only on a lone carriage return. A wrong byte returns false
        /// silently, while a timeout shows a message first. The port stays open either way.
        /// </summary>
        public bool exitBootloader()
        {

            /// Send 'E'-command
            sp.Write("E");
            try
            {
                byte a = (byte)sp.ReadByte();
                if (a != '\r')
                /// Did not return CR
                {
                    return false;
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout Leaving FW upgrade mode, did not return CR after 'E'-command.");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Sends 'L' and expects a carriage return. Unlike enterProgrammingMode, a wrong reply here
        /// returns false instead of throwing.
        /// </summary>
        public bool leaveProgrammingMode()
        {
            /// Send 'L'-command
            sp.Write("L");
            try
            {
                byte a = (byte)sp.ReadByte();
                if (a != '\r')
                /// Did not return CR
                {
                    return false;
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout Exiting Programming mode, did not return CR after 'L'-command.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the handshake in a fixed order: banner, autoincrement, device type, a zero byte,
        /// block support, signature, then device selection. The selection step echoes the
        /// DeviceType read earlier, and FlashSize comes from the signature, so the order cannot
        /// change. Once the port is open, any failure disposes sp and returns false. An already
        /// open port returns false without touching it.
        /// </summary>
        public bool tryConnectBootloader(string comPortName_COMxx)
        {
            this.comPortName = comPortName_COMxx;

            byte tempByte = 255;

            try
            {
                if (sp.IsOpen)
                {
                    return false;
                }

                else
                {
                    try
                    {
                        string str = "";
                        sp.BaudRate = 38400;
                        sp.PortName = comPortName;
                        sp.ReadTimeout = 200;
                        sp.Open();
                        // The input buffer is discarded twice around a short sleep so that stale
                        // bytes are gone and only the reply to 'S' is collected.
                        sp.DiscardInBuffer();
                        sp.Write("");
                        Thread.Sleep(5);
                        sp.DiscardInBuffer();
                        sp.Write("S");
                        // The banner must arrive within 20 ms. The loop only drains what is
                        // already buffered and does not wait, so a slower or partial reply fails
                        // the exact "AVRBOOT" comparison.
                        Thread.Sleep(20);
                        while (sp.BytesToRead > 0)
                        {
                            str += (char)sp.ReadByte();
                        }

                        if (str == "AVRBOOT")
                        { // Opened COM port
                            // A command: Check autoincrement address
                            avrBootloaderInfo = new AvrBootloaderInfo();
                            sp.Write("a");
                            try
                            {
                                tempByte = (byte)sp.ReadByte();
                                // Any reply other than 'Y' means no autoincrement. A timeout shows
                                // a message and leaves the default false, and the handshake
                                // continues.
                                if (tempByte == 'Y')
                                {
                                    avrBootloaderInfo.Autoincrement = true;
                                }
                                else
                                {
                                    avrBootloaderInfo.Autoincrement = false;
                                }
                            }
                            catch (TimeoutException)
                            {
                                MessageBox.Show("Error #2 timeout reading if device can autoincrement address");
                            }
                            // t command: Check Device type
                            sp.Write("t");
                            try
                            {
                                tempByte = (byte)sp.ReadByte();
                                // The byte following 't' is both stored for the later selection
                                // command and used to set PageSize.
                                avrBootloaderInfo.DeviceType = tempByte;
                                setPageSizeFromDevType(tempByte);
                            }
                            catch (TimeoutException)
                            {
                                sp.Dispose();
                                return false;
                            }

                            try
                            {
                                // One more byte is read after the device type. The handshake
                                // continues only if that byte is 0; any other value or a timeout
                                // disposes the port and fails.
                                tempByte = (byte)sp.ReadByte();

                            }
                            catch (TimeoutException)
                            {
                                sp.Dispose();
                                return false;
                            }

                            if (tempByte == 0)
                            {
                                /// Send 'b'-command
                                sp.Write("b");
                                try
                                {
                                    tempByte = (byte)sp.ReadByte();
                                    // Only a 'Y' reply is followed by the two size bytes. Any
                                    // other reply leaves BlockSize at 0 and the handshake carries
                                    // on.
                                    if (tempByte == 'Y')
                                    {
                                        try
                                        {
                                            tempByte = (byte)sp.ReadByte();
                                        }
                                        catch (TimeoutException)
                                        {
                                            sp.Dispose();
                                            return false;
                                        }
                                        int tempInt = 0;

                                        try
                                        {
                                            tempInt = sp.ReadByte();
                                        }
                                        catch (TimeoutException)
                                        {
                                            sp.Dispose();
                                            return false;
                                        }
                                        // The two bytes combine big-endian: 0x00 then 0x80 gives
                                        // 128, and 0x01 then 0x00 gives 256.
                                        setBlockWriteSupport(tempByte << 8 | tempInt);
                                    }
                                }
                                catch (TimeoutException)
                                {
                                    sp.Dispose();
                                    return false;
                                }
                                ///Check if returned signature bytes are known
                                ///It is possible to write to flash or eeprom with unknown signature. But for safety it is better to assume that
                                ///something went wrong when signature is unknown.

                                try
                                {
                                    // readSignature handles its own timeouts, so a missing byte
                                    // shows up here as an unknown signature rather than as a
                                    // TimeoutException.
                                    if (!checkSignature(readSignature()))
                                    {
                                        sp.Dispose();
                                        return false;
                                    }
                                }
                                catch (TimeoutException)
                                {
                                    sp.Dispose();
                                    return false;
                                }

                                // Tell the device to get ready
                                sp.Write("");// Clear inputBuffer before transmitting. If executing repeated space is sent before, a '?'-character will be received
                                Thread.Sleep(10);
                                sp.DiscardInBuffer();
                                // The two-byte selection command carries the stored DeviceType.
                                // Only a lone carriage return completes the connection; the buffer
                                // is then cleared and the port is left open for the transfer
                                // methods.
                                sp.Write(new byte[] { 0x54, avrBootloaderInfo.DeviceType }, 0, 2);
                                /// Verify response
                                try
                                {
                                    tempByte = (byte)sp.ReadByte();
                                }
                                catch (TimeoutException)
                                {
                                    sp.Dispose();
                                    return false;
                                }
                                if (tempByte == '\r')
                                {
                                    sp.DiscardInBuffer();
                                    return true;
                                }
                                else
                                {
                                    sp.Dispose();
                                    return false;
                                }
                            }
                            else
                            {
                                sp.Dispose();
                                return false;
                            }
                        }
                        /// Opened COM port but firmware bootloader was not detected
                        else
                        {
                            sp.Dispose();
                            return false;
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        // Any other exception in the open and handshake sequence, such as an
                        // invalid port name or an access error from Open, shows a message and
                        // disposes the port.
                        MessageBox.Show("Error2.1\r\n" + ex.Message);
                        sp.Dispose();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only for exceptions outside the inner block; no dispose happens here.
                MessageBox.Show("Error2\r\n" + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Reads EepromSize bytes in chunks of BlockSize, setting the byte address before each
        /// chunk; EepromSize 512 with BlockSize 128 gives reads at 0, 128, 256 and 384. Unlike
        /// readFlash it does not enter or leave programming mode, and it passes byte addresses
        /// unhalved. BlockSize must be positive for n to advance. ReadByte timeouts are not caught
        /// and propagate.
        /// </summary>
        public bool readEEPROMBlock()
        {
            /// Read all EEPROM to PC
            int blockLoadIndex, eepromEndAddress;
            int length = avrBootloaderInfo.BlockSize;
            blockLoadIndex = 0;

            eepromEndAddress = avrBootloaderInfo.EepromSize - 1;
            avrBootloaderInfo.EepromContentRead = new byte[avrBootloaderInfo.EepromSize];
            int tmpSize;
            int n = blockLoadIndex;
            for (; n <= eepromEndAddress; )
            {
                tmpSize = length;
                /// Detect if near the end of eeprom
                if (n + tmpSize - 1 > eepromEndAddress)
                {
                    // Shrinks the final chunk: at n = 500 with BlockSize 128 and an end of 511,
                    // tmpSize becomes 12.
                    tmpSize = eepromEndAddress - n + 1;
                }
                /// Set starting address
                setAddress(n);
                /// Read to EEPROM BUFFER
                sendBlockReadEeprom(tmpSize);
                for (; tmpSize > 0; tmpSize--)
                {
                    avrBootloaderInfo.EepromContentRead[n] = (byte)sp.ReadByte();
                    n += 1;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the decoded inclusive range start..end in BlockSize chunks. Each chunk is sent as
        /// an address, a block-write header, the raw bytes, then a read of one carriage return. A
        /// wrong reply throws and a timeout returns false after a message; chunks sent before the
        /// failure remain written.
        /// </summary>
        public bool writeEEPROMBlock(string hexData)
        {/// Write eeprom from PC to device
            IntelHexDecoder hexdecoder = new IntelHexDecoder(avrBootloaderInfo.FlashSize); /// Get the byte size
            hexdecoder.Decode(hexData);
            int addressBeginningRead, addressEndRead;
            int length = avrBootloaderInfo.BlockSize;

            addressBeginningRead = hexdecoder.start;
            addressEndRead = hexdecoder.end;
            int n = addressBeginningRead;
            for (; n <= addressEndRead; )
            {
                int tmpSize;
                tmpSize = length;
                // Trims the last chunk to end inclusive: start 0, end 99 and BlockSize 64 give
                // chunks of 64 and 36 bytes.
                if (n + tmpSize - 1 > addressEndRead)
                {
                    tmpSize = addressEndRead - n + 1;
                }
                setAddress(n);
                sendBlockWriteEeprom(tmpSize);
                for (; tmpSize > 0; tmpSize--)
                {
                    writeByte(hexdecoder.getData(n));
                    n += 1;
                }
                try
                {
                    byte a = (byte)sp.ReadByte();
                    if (a != '\r')
                    {
                        throw new Exception("Error #1 Writing EEPROM block failed! Programmer did not return CR after 'BxxE'-command.");
                    }
                }
                catch (TimeoutException)
                {
                    MessageBox.Show("Error #2 timeout: Writing EEPROM block failed! Programmer did not return CR after 'BxxE'-command.");
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Fills FlashContentRead from 0 to FlashSize-1 in phases: an odd leading byte, a partial
        /// chunk up to the next BlockSize boundary, full blocks, and a tail rounded up to a whole
        /// word. setAddress takes flash word addresses, hence the &gt;&gt;1 throughout. With the
        /// start fixed at 0, only the full-block and tail phases can run; FlashSize 8192 with
        /// BlockSize 128 gives 64 full blocks and no tail.
        /// </summary>
        public bool readFlash()
        {
            /// Read all flash to PC
            avrBootloaderInfo.FlashContentRead = new byte[avrBootloaderInfo.FlashSize];
            int flashAddressBeginningRead, flashAddressEndRead;
            int length = avrBootloaderInfo.BlockSize;
            flashAddressBeginningRead = 0; /// Begin reading from data address 0
            flashAddressEndRead = avrBootloaderInfo.FlashSize - 1;
            if (enterProgrammingMode())
            {
                int ContentBufferIndex = flashAddressBeginningRead;
                /// Read first byte if not at even address
                if ((ContentBufferIndex & 1) != 0)
                {
                    setAddress(ContentBufferIndex >> 1);
                    sp.Write("R");
                    avrBootloaderInfo.FlashContentRead[ContentBufferIndex] = (byte)sp.ReadByte();
                    ContentBufferIndex += 1;
                }
                /// Fill until block
                if (ContentBufferIndex % length > 0)
                {
                    // Counts the bytes up to the next multiple of BlockSize, so index 10 with
                    // BlockSize 128 gives 118. If that overshoots the end, the count is cut to
                    // what remains and rounded down to even so that only whole words are
                    // requested.
                    int tmpSize = length - ContentBufferIndex % length;
                    /// Detect if near the end of firmware
                    if (ContentBufferIndex + tmpSize - 1 > flashAddressEndRead)
                    {
                        tmpSize = flashAddressEndRead - ContentBufferIndex + 1;
                        tmpSize &= ~1;
                    }
                    if (tmpSize > 0)
                    {
                        /// Set starting address
                        setAddress(ContentBufferIndex >> 1);
                        /// Read one block
                        sendBlockReadFlash(tmpSize);
                        for (; tmpSize > 0; tmpSize--)
                        {
                            avrBootloaderInfo.FlashContentRead[ContentBufferIndex] = (byte)sp.ReadByte();
                            ContentBufferIndex += 1;
                        }
                    }
                }
                // Full blocks are read while at least BlockSize bytes remain.
                while (flashAddressEndRead - ContentBufferIndex + 1 >= length)
                { /// Blocksize fits flash, read blocks
                    int tmpSize = length;
                    /// Set starting address
                    setAddress(ContentBufferIndex >> 1);
                    /// Read one block
                    sendBlockReadFlash(tmpSize);
                    for (; tmpSize > 0; tmpSize--)
                    {
                        avrBootloaderInfo.FlashContentRead[ContentBufferIndex] = (byte)sp.ReadByte();
                        ContentBufferIndex += 1;
                    }
                }
                /// Rest over one byte
                if (flashAddressEndRead - ContentBufferIndex + 1 >= 1)
                {
                    int tmpSize = flashAddressEndRead - ContentBufferIndex + 1;
                    // An odd remainder is rounded up so the device is asked for whole words. The
                    // extra byte lies past flashAddressEndRead and is read but discarded below.
                    if ((tmpSize & 1) != 0)
                    {
                        tmpSize += 1;
                    }
                    /// Set starting address
                    setAddress(ContentBufferIndex >> 1);
                    /// Read one page
                    sendBlockReadFlash(tmpSize);
                    for (; tmpSize > 0; tmpSize--)
                    {
                        if (ContentBufferIndex > flashAddressEndRead)
                        {
                            sp.ReadByte();
                        }
                        else
                        {
                            avrBootloaderInfo.FlashContentRead[ContentBufferIndex] = (byte)sp.ReadByte();
                        }
                        ContentBufferIndex += 1;
                    }
                }

                // readFlash leaves programming mode itself. A failed leave throws even though the
                // data is already stored.
                if (!leaveProgrammingMode())
                {
                    throw new Exception( "Cannot leave firmware read mode" );
                }
            }
            else
            {
                throw new Exception( "Cannot enter Firmware read mode!" );
            }
            return true;
        }


        /// <summary>
        /// Sends address for read/program
        /// </summary>
        private void setAddress(int address)
        {
            // Sends the command byte, then the address big-endian: 0x0123 goes out as 0x01, 0x23,
            // and bits above 16 are dropped. Callers pass word addresses for flash and byte
            // addresses for EEPROM. A wrong reply throws, and a timeout shows a message and is
            // rethrown, so every failure here ends in an exception.
            sp.Write(new byte[] { 0x41, (byte)(address>>8 & 0xFF), (byte)(address & 0xFF)}, 0, 3);
            try
            {
                byte a = (byte)sp.ReadByte();
                if (a != '\r')
                {
                    throw new Exception("Error #1 Setting address, did not return CR after 'A'-command.");
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout Setting address, did not return CR after 'A'-command.");
                throw;
            }
        }

        /// <summary>
        /// Block-write header: command byte, 16-bit byte count big-endian, then the memory-type
        /// byte. The caller sends the data through writeByte and then reads the carriage return.
        /// </summary>
        private void sendBlockWriteFlash(int blockSize)
        {
            //Block write
            sp.Write(new byte[] {0x42, (byte)(blockSize >> 8 & 0xFF), (byte)(blockSize & 0xFF), 0x46}, 0, 4);
        }

        /// <summary>
        /// Block-read header with the same layout. The device then streams back blockSize bytes,
        /// which the caller reads one at a time.
        /// </summary>
        private void sendBlockReadFlash(int blockSize)
        {
            //Block read
            sp.Write(new byte[] {0x67, (byte)(blockSize >> 8 & 0xFF), (byte)(blockSize & 0xFF), 0x46}, 0, 4);
        }

        /// <summary>
        /// Same layout as the flash write header; only the final memory-type byte differs.
        /// </summary>
        private void sendBlockWriteEeprom(int blockSize)
        {
            //Block write
            sp.Write(new byte[] { 0x42, (byte)(blockSize >> 8 & 0xFF), (byte)(blockSize & 0xFF), 0x45 }, 0, 4);
        }

        /// <summary>
        /// Same layout as the flash read header, with the EEPROM memory-type byte last.
        /// </summary>
        private void sendBlockReadEeprom(int blockSize)
        {
            //Block read
            sp.Write(new byte[] { 0x67, (byte)(blockSize >> 8 & 0xFF), (byte)(blockSize & 0xFF), 0x45 }, 0, 4);
        }

        /// <summary>
        /// Sends a two-byte command carrying one data byte and waits for a carriage return. A wrong
        /// reply throws, but a timeout only shows a message and the caller continues.
        /// </summary>
        private void writeFlashLowByte(byte value)
        {
            /// Write flash low byte
            sp.Write(new byte[] { 0x63, value }, 0, 2);
            try
            {
                byte a = (byte)sp.ReadByte();
                if (a != '\r')
                {
                    throw new Exception("Error #1 Writing Flash low byte failed! did not return CR after 'c'-command.");
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout Writing Flash low byte failed! Did not return CR after 'c'-command.");
            }
        }


        /// <summary>
        /// Counterpart of writeFlashLowByte for the upper byte of the current word, with the same
        /// throw-on-wrong-reply and message-on-timeout behaviour.
        /// </summary>
        private void writeFlashHighByte(byte value)
        {
            /// Write flash high byte
            sp.Write(new byte[] { 0x43, value }, 0, 2);

            try
            {
                byte a = (byte)sp.ReadByte();
                if (a != '\r')
                {
                    throw new Exception("Error #1 Writing Flash high byte failed! did not return CR after 'c'-command.");
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout Writing Flash high byte failed! Did not return CR after 'C'-command.");
            }
        }

        /// <summary>
        /// Commits the page at the current address. WriteFlash_IS_ATMEL_BET_NEREIKALINGAS first
        /// points the address at the last word written, then moves it on afterwards.
        /// </summary>
        private void writeFlashPage()
        {
            /// Write page
            sp.Write("m");
            try
            {
                byte a = (byte)sp.ReadByte();
                if (a != '\r')
                {
                    throw new Exception("Error #1 Writing Flash page failed! did not return CR after 'm'-command.");
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout Writing Flash page failed! did not return CR after 'm'-command.");
            }
        }

        /// <summary>
        /// Writes flash word by word, low byte then high byte. Whenever the byte index reaches a
        /// multiple of PageSize, the page is committed at the previous word and the address moves
        /// to the next one. The decoder is fixed at 8192 bytes, and the method neither enters
        /// programming mode nor erases first. An odd first or last byte is paired with 0xFF to make
        /// a whole word.
        /// </summary>
        public void WriteFlash_IS_ATMEL_BET_NEREIKALINGAS(string hexFile)
        {
            IntelHexDecoder hexdecoder = new IntelHexDecoder(8192); /// Get the byte size
            hexdecoder.Decode(hexFile);

            int flashAddressBeginningRead, flashAddressEndRead;
            flashAddressBeginningRead = hexdecoder.start;
            flashAddressEndRead = hexdecoder.end;

            if (avrBootloaderInfo.PageSize == -1)
            {
                throw new Exception("Programmer pagesize is not set!");
            }
            setAddress(flashAddressBeginningRead >> 1);
            // first byte not aligned = include padding 0xff FF
            int dataToFlashIndex = flashAddressBeginningRead;
            if ((dataToFlashIndex & 1) > 0)
            {
                writeFlashLowByte(0xff);
                writeFlashHighByte(hexdecoder.getData(dataToFlashIndex));
                dataToFlashIndex += 1;
                if (avrBootloaderInfo.PageSize != -1 && dataToFlashIndex % avrBootloaderInfo.PageSize == 0)
                {
                    setAddress(dataToFlashIndex - 1 >> 1);
                    writeFlashPage();
                    setAddress(dataToFlashIndex >> 1);
                }
            }
            do
            {
                if (!avrBootloaderInfo.Autoincrement)
                {/// If device supports autoincrement jump over this
                    ///(Address autoincrement is ATMega8 / Mega168 feature)
                    setAddress(dataToFlashIndex >> 1);
                }
                writeFlashLowByte(hexdecoder.getData(dataToFlashIndex));
                writeFlashHighByte(hexdecoder.getData(dataToFlashIndex + 1));
                dataToFlashIndex += 2;
                // With PageSize 64, writing bytes 62 and 63 brings the index to 64, so the page is
                // written at word 31 and writing resumes at word 32.
                if (avrBootloaderInfo.PageSize != -1 && dataToFlashIndex % avrBootloaderInfo.PageSize == 0)
                {
                    setAddress(dataToFlashIndex - 2 >> 1);
                    writeFlashPage();
                    setAddress(dataToFlashIndex >> 1);
                }
            }
            while (dataToFlashIndex < flashAddressEndRead);

            // The do-while writes at least one word and stops once the index reaches end. Landing
            // exactly on end means one byte of an odd-length range is left, and it is paired with
            // 0xFF: for range 0..8 the loop stops at 8 and byte 8 is padded.
            if (dataToFlashIndex == flashAddressEndRead)
            {/// Uneven number of bytes to be programmed
                /// Fill with padding to get a whole word
                writeFlashLowByte(hexdecoder.getData(dataToFlashIndex));
                writeFlashHighByte(0xff);
            }

            if (avrBootloaderInfo.PageSize != -1)
            { // last page remains unwritten
                // The trailing partial page is committed when the range ended on a padded byte or
                // does not end on a page boundary. A range ending exactly on a boundary was
                // already committed inside the loop.
                if (dataToFlashIndex == flashAddressEndRead || (flashAddressEndRead + 1) % avrBootloaderInfo.PageSize != 0)
                    {
                    setAddress(dataToFlashIndex - 2 >> 1);
                    writeFlashPage();
                    }
            }

            
        }


        /// <summary>
        /// Programs flash with block writes. It enters programming mode, erases, then writes the
        /// decoded range in the same phases as readFlash: odd leading byte, partial chunk to a
        /// BlockSize boundary, full blocks, then a tail padded with 0xFF. Each block waits for a
        /// carriage return, and the method finally leaves programming mode. Enter, erase and leave
        /// failures throw, while an acknowledgement timeout returns false with programming mode
        /// still active.
        /// </summary>
        public bool writeFlashBlock(string hexData)
        {/// Write flash
            // The decoder is sized by the detected flash size in bytes; its start and end give the
            // inclusive byte range to write.
            IntelHexDecoder hexdecoder = new IntelHexDecoder(avrBootloaderInfo.FlashSize); /// Get the file byte size
            hexdecoder.Decode(hexData);

            int flashAddressBeginningRead, flashAddressEndRead;
            int length = avrBootloaderInfo.BlockSize;
            flashAddressBeginningRead = hexdecoder.start;
            flashAddressEndRead = hexdecoder.end;
            if (enterProgrammingMode())
            {
                if (eraseFlash())
                {
                    int dataToFlashIndex = flashAddressBeginningRead;
                    /// First byte not aligned = include padding 0xff FF
                    if ((dataToFlashIndex & 1) != 0)
                    {
                        setAddress(dataToFlashIndex >> 1);
                        writeFlashLowByte(0xff);
                        writeFlashHighByte(hexdecoder.getData(dataToFlashIndex));
                        dataToFlashIndex += 1; /// First byte was already written

                        /// Send page write
                        if (dataToFlashIndex % avrBootloaderInfo.PageSize == 0 || dataToFlashIndex > flashAddressEndRead)
                        {
                            setAddress(dataToFlashIndex - 2 >> 1);
                            writeFlashPage();
                            setAddress(dataToFlashIndex >> 1);
                        }
                    }
                    /// If length not adjusted
                    if (dataToFlashIndex % length > 0)
                    {
                        // Start 129 (odd): after the single byte the index is 130, and 130 % 128
                        // is 2, so 126 bytes bring it to 256, a multiple of BlockSize 128.
                        int tmpSize = length - dataToFlashIndex % length;
                        /// Detect if near the end of firmware
                        if (dataToFlashIndex + tmpSize - 1 > flashAddressEndRead)
                        {
                            tmpSize = flashAddressEndRead - dataToFlashIndex + 1;
                            // Near the end, the chunk is cut to what remains and rounded down to
                            // even; an odd final byte is left for the tail step.
                            tmpSize &= ~1;
                        }
                        if (tmpSize > 0)
                        {
                            /// Set starting address
                            setAddress(dataToFlashIndex >> 1);
                            /// Write one page
                            sendBlockWriteFlash(tmpSize);
                            for (; tmpSize > 0; tmpSize--)
                            {
                                writeByte(hexdecoder.getData(dataToFlashIndex));
                                dataToFlashIndex += 1;
                            }
                            try
                            {
                                byte a = (byte)sp.ReadByte();
                                if (a != '\r')
                                {
                                    throw new Exception("Error #1 Error while writing, response not rn");
                                }
                            }
                            catch (TimeoutException)
                            {
                                MessageBox.Show("Error #2 timeout while writing, response not rn");
                                return false;
                            }

                        }
                    }
                    // Full blocks are written while at least BlockSize bytes remain, each
                    // acknowledged before the next.
                    while (flashAddressEndRead - dataToFlashIndex + 1 >= length)
                    { /// Fits
                        int tmpSize = length;
                        /// Set starting address
                        setAddress(dataToFlashIndex >> 1);
                        /// Write one page
                        sendBlockWriteFlash(tmpSize);
                        for (; tmpSize > 0; tmpSize--)
                        {
                            writeByte(hexdecoder.getData(dataToFlashIndex));
                            dataToFlashIndex += 1;
                        }
                        try
                        {
                            byte a = (byte)sp.ReadByte();
                            if (a != '\r')
                            {
                                throw new Exception("Error #1 Error while writing, response not rn");
                            }
                        }
                        catch (TimeoutException)
                        {
                            MessageBox.Show("Error #2 timeout while writing, response not rn");
                            return false;
                        }
                    }
                    /// Rest over one byte
                    if (flashAddressEndRead - dataToFlashIndex + 1 >= 1)
                    {
                        int tmpSize = flashAddressEndRead - dataToFlashIndex + 1;
                        // An odd remainder is rounded up to a whole word, and the position past
                        // end is sent as 0xFF.
                        if ((tmpSize & 1) != 0)
                        {
                            tmpSize += 1;
                        }
                        /// Set starting address
                        setAddress(dataToFlashIndex >> 1);
                        /// Write one page
                        sendBlockWriteFlash(tmpSize);
                        for (; tmpSize > 0; tmpSize--)
                        {
                            if (dataToFlashIndex > flashAddressEndRead)
                            {
                                writeByte(0xff);
                            }
                            else
                            {
                                writeByte(hexdecoder.getData(dataToFlashIndex));
                            }
                            dataToFlashIndex += 1;
                        }
                        try
                        {
                            byte a = (byte)sp.ReadByte();
                            if (a != '\r')
                            {
                                throw new Exception("Error #1 Error while writing, response not rn");
                            }
                        }
                        catch (TimeoutException)
                        {
                            MessageBox.Show("Error #2 timeout while writing, response not rn");
                            return false;
                        }
                    }

                    // Reached only when every block was acknowledged with a carriage return.
                    if (!leaveProgrammingMode())
                    {
                        throw new Exception("Error leaving firmware write mode");
                    }
                }
                else
                {
                    throw new Exception("Error Erasing firmware");
                }
            }
            else
            {
                throw new Exception("Error entering Firmware upgrade mode");
            }
            return true;
        }

        /// <summary>
        /// Opens the port at 38400 baud with no handshake, re-enables allowLockingMove, and starts
        /// rxLoop unless one is already flagged as running. An already open port returns false
        /// silently; open failures show a message and return false.
        /// </summary>
        private bool tryConnectController(string comPortName_COMxx)
        {
            this.comPortName = comPortName_COMxx;

            try
            {
                

                if (sp.IsOpen)
                {
                    return false;
                }

                else
                {
                    try
                    {
                        sp.BaudRate = 38400;
                        sp.PortName = comPortName;
                        sp.Open();
                        allowLockingMove = true;

                        if (threadRxLoopIsRunning == false)
                        {
                            // A new Thread is a foreground thread by default, so the process keeps
                            // running until exit clears isRxThreadNeeded. The flag is set before
                            // Start so the loop does not end on its first check.
                            Thread thread = new Thread(rxLoop);
                            thread.Name = "rxLoop";
                            isRxThreadNeeded = true;
                            thread.Start();
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error2.1\r\n" + ex.Message);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error2\r\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Handles three forms: a string starting with '*' is dropped, one containing "pause "
        /// sleeps, and anything else is written to the port unchanged. An empty string throws at
        /// s[0].
        /// </summary>
        public void sendCmdOrSpecial(string s)
        {
            if (s[0]=='*')
            {

            }

            else if (s.Contains("pause "))
            {
                try
                {
                    // TrimStart with a char array strips any leading 'p', 'a', 'u', 's', 'e' or
                    // space characters, so "pause 250" sleeps for 250 ms. A non-numeric remainder
                    // makes Convert throw, and the empty catch skips the pause.
                    Thread.Sleep (Convert.ToInt32(s.TrimStart("pause ".ToCharArray())));
                }
                catch
                {
                }
                
            }
            else
            {
                sp.Write(s);
            }
            
        }


        /// <summary>
        /// Every pass, about 47 ms apart, it drains received bytes into tempStr and dispatches each
        /// complete non-empty line by its first character. It then sends at most one entry from
        /// TxStrings. Exceptions in a pass go through parseSerialPortErrors and a message box, and
        /// the loop keeps running until isRxThreadNeeded is cleared.
        /// </summary>
        private void rxLoop()
        {
            threadRxLoopIsRunning = true;

            bool newStringAvailable = false;
            bool zxAlreadySent = false;

            string tempStr = "";
            Queue<string> parseMe = new Queue<string>();

            while (isRxThreadNeeded)
            {
                Thread.Sleep(47);
                

                try
                {
                    if (sp.IsOpen)
                    {
                        while (sp.BytesToRead > 0)
                        {
                            try
                            {
                                char c = (char)sp.ReadByte();

                                // Carriage returns are dropped, while line feeds are kept in
                                // tempStr for the Split below to cut on.
                                if (c == '\r')
                                {
                                }
                                else
                                {
                                    if (c == '\n')
                                    {
                                        newStringAvailable = true;
                                    }

                                    tempStr += c;
                                }
                            }

                            catch (Exception ex)
                            {
                                MessageBox.Show("Error3\r\n" + ex.Message);
                            }

                        }



                        if (newStringAvailable == true)
                        {
                            // The last Split element is the text after the final '\n', and it is
                            // empty when the data ended with one. It is skipped here and kept as
                            // the new tempStr, so "o0;1\nab" yields the line "o0;1" and carries
                            // "ab" over.
                            string[] t = tempStr.Split('\n');

                            foreach (string str in t.Take(t.Length - 1))
                            {
                                    if (!(str == ""))
                                    parseMe.Enqueue(str);
                            }

                            while (parseMe.Count > 0)
                            {
                                string serialPortRxedString = parseMe.Peek();

                                parseMe.Dequeue();
                                // Empty lines were filtered out above, so index 0 exists.
                                char firstFrameChar = serialPortRxedString[0];

                                switch (firstFrameChar)
                                {
                                    case 'o':
                                        if (serialPortRxedString.Length >= 3)
                                        {
                                            // A status line of at least three characters beginning
                                            // "o0;" clears zxAlreadySent, which lets the send gate
                                            // below advance the queue again.
                                            if (serialPortRxedString.Substring(1).StartsWith("0;"))
                                                zxAlreadySent = false;
                                        }
                                        else
                                        {
                                        }
                                        break;
                                    case 'z':
                                        if (serialPortRxedString.StartsWith("zp: "))
                                        {

                                        }
                                        else
                                        {

                                        }
                                    break;

                                    case 'U':
                                    if (serialPortRxedString.StartsWith("USB mode"))
                                    {
                                    }

                                    else
                                    {
                                    }

                                    break;

                                    case 'p':
                                    break;
                                     

                                    default:
                                        // Lines with ';' at index 3 (when longer than 3
                                        // characters) or at index 1 are accepted without action;
                                        // anything else is written to the console.
                                        if (serialPortRxedString.Length > 3 && serialPortRxedString[3] == ';' || (serialPortRxedString.Length >= 3 && serialPortRxedString[1] == ';'))
                                    {

                                    }

                                    else
                                    {
                                      
                                        Console.WriteLine("Neina paparsint gauto stringo: " + serialPortRxedString);
                                    }
                                    break;
                                }

                            }
                            



                            newStringAvailable = false;

                            // The unterminated remainder is kept for the next pass.
                            tempStr = t[t.Length - 1];

                            
                        }


                        if (TxStrings.Count > 0)
                        {
                            if (!(pause))
                            {


                                string tempString = TxStrings.Peek();

                                try
                                {


                                    // With locking on, commands starting with 'm', 'g', 'b', "st"
                                    // or "zp" set zxAlreadySent and are followed by an "o\r" poll.
                                    // While that flag is set the queue does not advance, and "o\r"
                                    // is resent each pass with a 200 ms wait until a reply
                                    // starting "o0;" clears it.
                                    if (allowLockingMove == true)
                                    {
                                        if (zxAlreadySent == true)
                                        {
                                            sp.Write("o\r");
                                            Thread.Sleep(200);
                                            //poll status
                                        }


                                        else
                                        {



                                            if (tempString[0] == 'm' || tempString[0] == 'g' || tempString[0] == 'b')
                                            {
                                                zxAlreadySent = true;
                                                sendCmdOrSpecial(tempString);
                                                TxStrings.Dequeue();
                                                Thread.Sleep(60);
                                                sp.Write("o\r");
                                                Thread.Sleep(60);
                                            }

                                            else if (tempString.StartsWith("st") || tempString.StartsWith("zp"))
                                            {



                                                zxAlreadySent = true;
                                                sendCmdOrSpecial(tempString);
                                                TxStrings.Dequeue();


                                                Thread.Sleep(60);
                                                sp.Write("o\r");
                                                Thread.Sleep(60);

                                            }

                                            else
                                            {
                                                // Other commands are sent at once, 45 ms apart, and
                                                // do not wait for a status reply.
                                                sendCmdOrSpecial(tempString);
                                                TxStrings.Dequeue();
                                                Thread.Sleep(45);
                                            }
                                        }

                                    }

                                    else
                                    {
                                        sendCmdOrSpecial(tempString);
                                        TxStrings.Dequeue();
                                        Thread.Sleep(45);
                                    }
                                }

                                catch (Exception e)
                                {
                                    // If the write throws, Dequeue is skipped and the command
                                    // stays at the head of the queue. parseSerialPortErrors also
                                    // disposes sp, so IsOpen is then false and later passes
                                    // neither read nor send.
                                    parseSerialPortErrors(e.Message);
                                    MessageBox.Show("Error4\r\n" + e.Message);
                                }
                            }
                        }
                    }
                }

                catch (Exception ex)
                {
                    parseSerialPortErrors(ex.Message);
                    MessageBox.Show("Error5\r\n" + ex.Message);
                }
            }
            // Cleared on exit so that a later tryConnectController can start a new loop.
            threadRxLoopIsRunning = false;

        }

        /// <summary>
        /// Logs the message, waits one second, disposes sp while ignoring any error, and waits
        /// another second. It then looks for comPortName among the present ports and returns
        /// whether or not it is listed. The two sleeps run on the caller's thread, which here is
        /// rxLoop.
        /// </summary>
        private void parseSerialPortErrors(string s)
        {
            Console.WriteLine("Vykdom parseSerialPortErrors!" + s);
            Thread.Sleep(1000);

            try
            {
                sp.Dispose();
            }

            catch
            {

            }

            Thread.Sleep(1000);

            string[] portNames = System.IO.Ports.SerialPort.GetPortNames();
            foreach (string portName in portNames)
            {
                if (portName == comPortName)
                {

                    
                    

                    return;

                }
            }


            return;
            

        }

        /// <summary>
        /// Clearing isRxThreadNeeded stops rxLoop after its current pass; the thread is not joined,
        /// so it may still be running when this returns. The port is disposed only if it is open.
        /// </summary>
        public void exit()
        {

            try
            {
                isRxThreadNeeded = false;
                if (sp.IsOpen)
                {
                    sp.Dispose();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Error5\r\n" + exc.Message);
            }

        }

    


        /// <summary>
        /// Writes one raw byte with no acknowledgement. Block writes send their data through this
        /// and then read a single carriage return after the last byte.
        /// </summary>
        public void writeByte(byte output)
        {
            
                sp.Write(new byte[] { output}, 0, 1);
        }

        

        //-----------------------------------------------------------------------
        // Nested Structs
        //-----------------------------------------------------------------------
        public struct AttCommand
        {
            string command;
            string parameter;
            bool waitForResponse;
            int priority;

        };


        public struct AttDeviceStatus
        {
            public bool isRunning;
            public bool isUsbMode;
            public int StepPosition;

        };

        /// <summary>
        /// PageSize and BlockSize are in bytes. A PageSize of -1 means unknown, and BlockSize is -1
        /// only for a negative reported size. FlashSize and EepromSize are byte counts set from the
        /// signature.
        /// </summary>
        public struct AvrBootloaderInfo
        {

            public byte DeviceType;
            public bool Autoincrement;
            public int PageSize;
            public int BlockSize;
            public byte[] FlashContentRead;
            public byte[] EepromContentRead;
            public int FlashSize;
            public string AVRname;
            public int EepromSize;
        }

        /// <summary>
        /// Values are in words; setPageSizeFromDevType doubles them to get bytes.
        /// </summary>
        private enum AvrPageSizesByName
        { //unit: words
            atmega8 = 32,
            atmega168 = 64,
            atmega162 = 64
        }

        
        
        private struct ControllerConnectionParams
        {
            string portNumber;
            string serialNumber;
            string ControllerName;

            
        }
    }
}
