/*
 * Talks to a serial-port bootloader on a microcontroller to connect, read, erase, write and verify
 * flash, and to read and write EEPROM. Long operations can each run on their own worker thread.
 * Each exchange is a short ASCII command sent through serialWrite, serialWriteBytes or writeByte,
 * which reopen the port once on failure, and most commands are followed by a reply byte checked
 * against CR (13). The connect handshake fills avrBootloaderInfo (sizes, page and block size), and
 * every memory routine depends on those values, so a successful connect must come first. Worker
 * threads share the one port, the bCancelAll flag and the errors text, and report back through the
 * OnFinished callbacks.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using FIRMWARE;

namespace FIRMWARE
{
    /// <summary>
    /// One instance owns one SerialPort and one set of worker threads. Methods are not synchronized
    /// with each other, so callers rely on the IsRunningThreads check in the Start methods to keep
    /// a second operation off the port while one is running.
    /// </summary>
    public class FirmwareUpgrader
    {
        /// <summary>
        /// The connect code compares the collected reply to the 'S' command with this text exactly,
        /// so any extra, missing or late character counts as no bootloader found.
        /// </summary>
        private const string bootloaderString = "AVRBOOT";
        /// <summary>
        /// recreateSerialPort and tryConnectFwUpgrader replace this object rather than reopening
        /// it, so code must always go through the field and never keep its own reference to the
        /// port.
        /// </summary>
        private SerialPort sp = null;


        /// <summary>
        /// Filled during the connect handshake and read by every memory routine. It is a struct, so
        /// assigning a new AvrBootloaderInfo resets FlashSize, PageSize and BlockSize to 0 until
        /// checkSignature, setPageSizeFromDevType and checkBlockWriteSupport set them again.
        /// </summary>
        public AvrBootloaderInfo avrBootloaderInfo = new AvrBootloaderInfo();

        /// <summary>
        /// Progress value for a progress bar, written from worker threads (increasePercentage and
        /// the connect retry loop) and read by callers through getPercentDone without any locking.
        /// </summary>
        private int percentDone = 0;

        /// <summary>
        /// Set only while CancelAllThreads runs. The read, write and connect loops test it before
        /// each block and each byte, and return false when it is set.
        /// </summary>
        private bool bCancelAll = false;

        /// <summary>
        /// Most failure paths append a message here instead of throwing, so a false result is
        /// normally explained only by this text.
        /// </summary>
        private string errors;
        public string Errors
        {
            // Reading is destructive: the text gathered so far is handed back and the buffer is
            // emptied, so each message is delivered to only one reader.
            get
            {
                string temp = errors;
                errors = "";
                return temp;
            }
        }



        /// <summary>
        /// Returns string with row number from which function was called
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private string getLineErr(Exception ex)
        {
            // Takes the last seven characters of the exception's stack trace and wraps them in
            // parentheses. It needs a trace at least seven characters long, and it is only
            // appended to timeout messages.
            return "(" + ex.StackTrace.Substring(ex.StackTrace.Length - 7, 7) + ")";
        }



        /// <summary>
        /// Set only by connectThreadLoop after a successful handshake, and cleared by
        /// exitFirmwareUpgradeMode and CloseUpgrader. A direct call to tryConnectFwUpgrader does
        /// not change it.
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }

        }
        private bool isConnected = false;

        /// <summary>
        /// Ar vykdomas bent vienas threadas
        /// </summary>
        public bool IsRunningThreads
        {
            // The worker sets its own flag after it has started and clears it before firing its
            // callback. So this is true only while a worker's body is actually running.
            get { return loopIsRunningConnect || loopIsRunningVerify || loopIsRunningWriteVerify || loopIsRunningWrite; }
        }

        /// <summary>
        /// Atmel mikrokontrolerio flash trynimo metu max. trukme
        /// </summary>
        private int ERASE_TIMEOUT = 5000;

        /// <summary>
        /// "fwupgrader" Programuotojo prievadas
        /// </summary>
        public string comPortName = "";

        /// <summary>
        /// Thread'u skirti fwupgrader'iui
        /// </summary>
        private Thread thConnectThread;
        /// <summary>
        /// A Thread that has finished cannot be started again. The Start methods therefore build a
        /// new Thread whenever IsAlive is false, which includes the first run with these objects.
        /// </summary>
        private Thread thWriteFlash;
        private Thread thVerifyFlash;
        private Thread thWriteVerifyFlash;



        /// <summary>
        /// Bandymu prisijungt prie fwupgradeno skaicius
        /// </summary>
        private int retryConnectLimit_3s = 20;

        /// <summary>
        /// Kiek miliskunciu reikia laukti kol bus nutrauktas threadas
        /// </summary>
        private int threadAbortTimeout_ms = 2;

        /// <summary>
        /// ar thredai yra bent jau inicializuoti
        /// </summary>
        private bool thIsNeeded = false;

        /// <summary>
        /// ar threadas vykdo darbus?
        /// </summary>
        private bool loopIsRunningConnect = false;
        /// <summary>
        /// ar threadas vykdo darbus?
        /// </summary>
        private bool loopIsRunningWrite = false;
        /// <summary>
        /// ar threadas vykdo darbus?
        /// </summary>
        private bool loopIsRunningWriteVerify = false;
        /// <summary>
        /// ar threadas vykdo darbus?
        /// </summary>
        private bool loopIsRunningVerify = false;



        /// <summary>
        /// Object link
        /// </summary>
        private FirmwareUpgrader fwUpgrader = null;

        /// <summary>
        /// Counter
        /// </summary>
        private int counter = 0;

        /// <summary>
        /// Hex file to write in flash
        /// </summary>
        public string hexFile = null;


        /// <summary>
        /// Each callback is invoked with true or false on the worker thread that ran the operation,
        /// not on the UI thread. Handlers that touch Windows Forms controls must marshal the call
        /// themselves. CancelAllThreads sets all four to null.
        /// </summary>
        public FinishedConnectEvent OnFinishedConnect = null;
        public FinishedWriteEvent OnFinishedWrite = null;
        public FinishedWriteVerifyEvent OnFinishedWriteVerify = null;
        public FinishedVerifyEvent OnFinishedVerify = null;


        /// <summary>
        /// FirmwareUpgrader class constructor
        /// </summary>

        public FirmwareUpgrader()
        {
            // This constructor leaves the port name and serial settings at the SerialPort
            // defaults. comPortName must be set before startConnectLoop, which rejects names not
            // starting with COM.
            sp = new SerialPort();
            sp.ErrorReceived += new SerialErrorReceivedEventHandler(sp_ErrorReceived);
            // The one-second timeout applies to every reply read. eraseFlash raises it to
            // ERASE_TIMEOUT only while it waits for the erase reply.
            sp.ReadTimeout = 1000; //readTimeout in miliseconds
            // The threads are only created here; the Start methods start them, or replace them
            // first.
            thConnectThread = new Thread(connectThreadLoop);
            thConnectThread.Name = "connectThreadLoop";
            thWriteFlash = new Thread(writeFlashThreadLoop);
            thWriteFlash.Name = "writeFlashThreadLoop";
            thVerifyFlash = new Thread(verifyFlashThreadLoop);
            thVerifyFlash.Name = "verifyFlashThreadLoop";
            thWriteVerifyFlash = new Thread(writeVerifyFlashThreadLoop);
            thWriteVerifyFlash.Name = "writeVerifyFlashThreadLoop";
        }

        /// <summary>
        /// Runs on a SerialPort event thread and shows a blocking message box for each reported
        /// line error. It does not change any state of the upgrader.
        /// </summary>
        void sp_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            MessageBox.Show(e.ToString(), "FwUpgrader->sp_ErrorReceived.");
        }



        /// <summary>
        /// Bandoma visa gera ir stabilia prisijungimai prie FW upgradeno. Preferuojamas konstruktorius pagal duota com uosto pavadinima
        /// </summary>
        /// <param name="comPortName_COMxx">Pavadinimas naudojamo COM portto</param>
        public FirmwareUpgrader(string comPortName_COMxx)
        {
            comPortName = comPortName_COMxx;
            // 38400 baud, 8 data bits, no parity and one stop bit are the same settings that
            // recreateSerialPort and the connect methods use, so every path talks to the device at
            // one speed.
            sp = new SerialPort(comPortName_COMxx, 38400, Parity.None, 8, StopBits.One);
            sp.ErrorReceived += new SerialErrorReceivedEventHandler(sp_ErrorReceived);
            sp.ReadTimeout = 1000; //readTimeout in miliseconds
            thConnectThread = new Thread(connectThreadLoop);
            thConnectThread.Name = "connectThreadLoop";
            thWriteFlash = new Thread(writeFlashThreadLoop);
            thWriteFlash.Name = "writeFlashThreadLoop";
            thVerifyFlash = new Thread(verifyFlashThreadLoop);
            thVerifyFlash.Name = "verifyFlashThreadLoop";
            thWriteVerifyFlash = new Thread(writeVerifyFlashThreadLoop);
            thWriteVerifyFlash.Name = "writeVerifyFlashThreadLoop";
        }



        /// <summary>
        /// Patikrina ar duotas port'as yra tarp sistemos portu.
        /// </summary>
        /// <param name="serialPort"></param>
        /// <returns></returns>
        private bool isDevicePresent(string serialPort)
        {
            // The LINQ Contains here uses an exact, case-sensitive match against the names the
            // system lists right now, so "com3" does not match "COM3".
            if (SerialPort.GetPortNames().Contains(serialPort)) { return true; }

            return false;
        }



        /// <summary>
        /// Funkcija uzdaro sumustus atminties srautus nuo tolimesnio veiklsos neigiamos itakos. This is a blocking function which takes few seconds
        /// </summary>
        /// <returns></returns>
        private bool recreateSerialPort()
        {
            try
            {
                // A failure to dispose is only logged. The method still goes on to open a fresh
                // port.
                sp.Dispose();

                
            }
            catch (Exception exc)
            {
                errors += "RecreateSerialPort: Could not dispose serial port: " + exc.Message + "\r\n";
            }


            try
            {
                // Blocks for two seconds before looking at the port list. Every write helper that
                // hits an exception therefore stalls at least this long before it makes its single
                // retry.
                System.Threading.Thread.Sleep(2000);
                if (isDevicePresent(comPortName))
                {
                    // The new port always uses fixed 38400 8N1 settings and a one-second timeout,
                    // whatever the previous port was set to.
                    sp = new SerialPort(comPortName, 38400, Parity.None, 8, StopBits.One);
                    sp.ReadTimeout = 1000; //readTimeout in miliseconds
                    sp.Open();
                }
                else
                {
                    errors += "RecreateSerialPort: Serial port is disconnected.\r\n";
                    return false;
                }

            }
            catch (Exception exc)
            {
                errors += "RecreateSerialPort: Could not reinitialize serial port:" + exc.Message + "\r\n";
                return false;
            }

            // Success is recorded in errors as well, so a caller reading Errors after an operation
            // that recovered sees this line even though the operation went on.
            errors += "serial port reinitialized successfully.\r\n";
            Console.WriteLine("RecreateSerialPort: Com port reinitialized successfully\r\n");
            return true;
        }



        /// <summary>
        /// Apperturina serialWrite funkcija su iskvieciama jei nepavyksta issiusti duomenu per serial port'a.
        /// Veiksmai: serialPort reinicializacija, nauji duomenu persiutimai
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool serialWrite(string data)
        {
            // Writes once. On any exception it rebuilds the port through recreateSerialPort and
            // retries exactly once. Both failure paths show a message box, which blocks the
            // calling worker thread until it is dismissed.
            try
            {
                sp.Write(data);
            }
            catch (Exception exc1)
            {
                if (recreateSerialPort())
                {
                    try
                    {
                        sp.Write(data);
                    }
                    catch (Exception exc2)
                    {
                        MessageBox.Show(exc2.Message, "FirmwareUpgrader->serialWrite->Could not resend data.");
                        return false;
                    }
                    return true;
                }

                MessageBox.Show(exc1.Message, "FirmwareUpgrader->serialWrite - could not recreate serial port.");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Apperturina serialWrite funkcija su iskvieciama jei nepavyksta issiusti duomenu per serial port'a.
        /// Veiksmai: serialPort reinicializacija, nauji duomenu persiutimai
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private bool serialWriteBytes(byte[] buffer, int offset, int count)
        {
            // Uses the same one-retry scheme as serialWrite for binary headers such as the 'A'
            // address command and the 'B' and 'g' block headers.
            try
            {
                sp.Write(buffer, offset, count);
            }
            catch (Exception exc1)
            {
                if (recreateSerialPort())
                {
                    try
                    {
                        sp.Write(buffer, offset, count);
                    }
                    catch (Exception exc2)
                    {
                        MessageBox.Show(exc2.Message, "FirmwareUpgrader->serialWriteBytes - could not resend bytes after recreation of port.");
                        return false;
                    }
                    return true;
                }

                MessageBox.Show(exc1.Message, "FirmwareUpgrader->serialWriteBytes - could not recreate a port.");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Apperturina writeByte funkcija su iskvieciama jei nepavyksta issiusti duomenu per serial port'a.
        /// Veiksmai: serialPort reinicializacija, nauji duomenu persiutimai
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        private bool writeByte(byte output)
        {

            // Called once for every data byte inside block writes. Unlike the other write helpers
            // it reports failure only through errors, so a failing block does not raise a message
            // box for each byte.
            try
            {
                sp.Write(new byte[] { output }, 0, 1);
            }
            catch (Exception)
            {
                if (recreateSerialPort())
                {
                    try
                    {
                        sp.Write(new byte[] { output }, 0, 1);
                    }
                    catch (Exception exc2)
                    {
                        errors += "FirmwareUpgrader->writeByte: SerialPort reinitialized, but byte resend failed. " + exc2.Message + "\r\n";
                        return false;
                    }
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set timeout value.
        /// </summary>
        /// <param name="timeOut_ms"></param>
        private void setEraseTimeoutValue(int timeOut_ms)
        {
            // Used by eraseFlash as the read timeout, in milliseconds, while it waits for the
            // erase reply.
            this.ERASE_TIMEOUT = timeOut_ms;
        }

        /// <summary>
        /// Set timeout value
        /// </summary>
        /// <param name="timeout_3seconds"></param>
        public void setConnectionTimeOut(int timeout_3seconds)
        {
            // connectThreadLoop passes this value as retryCount to tryConnectFwUpgrader. Each
            // retry pass sleeps about 655 ms in total, so the default of 20 can take around 13
            // seconds before giving up.
            this.retryConnectLimit_3s = timeout_3seconds;
        }



        /// <summary>
        /// Atsisako visu threadu darbu padalinant juos. Didesni threadai imami clear'inti kludymas.
        /// </summary>
        public void CancelAllThreads()
        {
            // Raised first so that workers still running see it at their next check and return
            // false by themselves before the abort fallback is needed.
            bCancelAll = true;

            // One time budget is shared by all four waits. With the default of 2 ms the first wait
            // loop runs once (a 100 ms sleep, leaving -98), so every later wait loop is skipped
            // and any worker still running is aborted at once.
            int timeIsOut = this.threadAbortTimeout_ms;

            //Prieš vykdant metodą, isnuliname SKAMBINIMO METODUS
            //tam kad aiskiai butu klaida, jei butu bandoma i juos teisingai kreiptis.
            OnFinishedConnect = null;
            OnFinishedWrite = null;
            OnFinishedWriteVerify = null;
            OnFinishedVerify = null;

            //Nutraukia thredus kurie naudoja  sp srauta
            try
            {
                if (loopIsRunningConnect)
                {
                    while (loopIsRunningConnect && timeIsOut > 0)
                    {
                        Thread.Sleep(100);
                        timeIsOut -= 100;
                    }
                    if (loopIsRunningConnect)
                    {
                        // Thread.Abort raises ThreadAbortException in the worker. The worker's
                        // catch block does not stop it, so the worker's own line that clears the
                        // running flag is never reached. The flag is therefore cleared here after
                        // a 500 ms pause.
                        thConnectThread.Abort();
                        System.Threading.Thread.Sleep(500);
                        loopIsRunningConnect = false;
                    }
                }
            }
            catch (Exception exc) { MessageBox.Show(exc.Message); }

            try
            {
                if (loopIsRunningWrite)
                {
                    while (loopIsRunningWrite && timeIsOut > 0)
                    {
                        Thread.Sleep(100);
                        timeIsOut -= 100;
                    }
                    if (loopIsRunningWrite)
                    {
                        thWriteFlash.Abort();
                        System.Threading.Thread.Sleep(500);
                        loopIsRunningWrite = false;
                    }
                }
            }
            catch(Exception exc){MessageBox.Show(exc.Message);}

            try
            {
                if (loopIsRunningWriteVerify)
                {
                    while (loopIsRunningWriteVerify && timeIsOut > 0)
                    {
                        Thread.Sleep(100);
                        timeIsOut -= 100;
                    }
                    if (loopIsRunningWriteVerify)
                    {
                        thWriteVerifyFlash.Abort();
                        System.Threading.Thread.Sleep(500);
                        loopIsRunningWriteVerify = false;
                    }
                }
            }
            catch (Exception exc) { MessageBox.Show(exc.Message); }

            try
            {
                if (loopIsRunningVerify)
                {
                    while (loopIsRunningVerify && timeIsOut > 0)
                    {
                        Thread.Sleep(100);
                        timeIsOut -= 100;
                    }
                    if (loopIsRunningVerify)
                    {
                        thVerifyFlash.Abort();
                        System.Threading.Thread.Sleep(500);
                        loopIsRunningVerify = false;
                    }
                }
            }
            catch (Exception exc) { MessageBox.Show(exc.Message); }
            // Keeps bCancelAll set for another 300 ms, so a worker that is between two checks can
            // still see it before it is cleared.
            Thread.Sleep(300);


            // Cleared so that later operations are not cancelled as soon as they start. A worker
            // that did not stop in this window goes on running normally.
            bCancelAll = false;
        }



        public int getPercentDone(){
            // Returns the last value a worker stored. It is read without locking from the caller's
            // thread.
            return percentDone;
        }

        /// <summary>
        /// Reads a target device flash memory and returns
        /// contents in Intel Hex file format
        /// flash contents will be coded as a text
        /// String will be returned if the read succeeds.
        /// </summary>
        /// <returns>Retruns the contents of flash as Intel Hex file</returns>
        public string backupFirmware()
        {
            // readFlash enters and leaves programming mode itself, and the read image is then
            // encoded as Intel Hex text. On failure a message box is shown and null is returned,
            // with the details left in Errors.
            if (readFlash())
            {
                IntelHexEncoder encoder = new IntelHexEncoder();
                return encoder.Encode(avrBootloaderInfo.FlashContentRead);
            }

            MessageBox.Show("Firmware could not be read");
            return null;
        }

        /// <summary>
        /// Write contents of IntelHex encoded string in to flash memory
        /// </summary>
        /// <param name="hexFile">Contents of HEX file</param>
        /// <returns>Return true on ok and false on failure</returns>
        public bool writeFirmware(string hexFile)
        {
            // Thin wrapper used by the worker loops. Exceptions thrown by setAddress inside
            // writeFlash pass straight through it to the caller.
            if (writeFlash(hexFile))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the percentage of firmware uploading
        /// </summary>
        /// <param name="address">Address of part of code that is uploading</param>
        private void increasePercentage(int address)
        {
            // Turns a byte address into a percent of flash size: address 4096 on an 8192-byte
            // device gives 50. The result is truncated, so 8191 gives 99 until the final call
            // passes FlashSize and gives 100.
            percentDone = (int)((double)(100 * address) / avrBootloaderInfo.FlashSize);
        }

        /// <summary>
        /// Erases memory on target device for writing.
        /// EEPROM target device's memory is not cleared.
        /// </summary>
        /// <returns></returns>
        private bool eraseFlash()
        {
            if (!serialWrite("e"))
            {
                errors += "Cannot send \"e\" command\r\n";
                return false;
            }



            // An erase can take much longer than a normal reply. The one-second timeout is raised
            // to ERASE_TIMEOUT (5000 ms by default) for this single read and set back to 1000 on
            // the success and timeout paths.
            sp.ReadTimeout = ERASE_TIMEOUT;
            try
            {
                byte c = (byte)sp.ReadByte();
                // The bootloader acknowledges the erase with CR (13). Any other byte counts as a
                // failed erase.
                if (c == 13)
                {
                    sp.ReadTimeout = 1000;
                    return true;
                }
                errors += "Error #1 error erasing flash, didnt return rn\r\n";
                return false;
            }
            catch (TimeoutException exc)
            {
                sp.ReadTimeout = 1000;
                MessageBox.Show("Timeout erasing flash" + getLineErr(exc) + ".", "Error:");
                return false;
            }
        }

        /// <summary>
        /// Enters programming mode
        /// </summary>
        /// <returns>true on programming mode or false</returns>
        private bool enterProgrammingMode()
        {
            // The 'P' command must succeed before any flash read or write. readFlash and
            // writeFlash send it themselves, and only a CR reply is accepted.
            if (!serialWrite("P"))
            {
                errors += "Cannot send \"P\" command\r\n";
                return false;
            }

            try
            {
                byte c = (byte)sp.ReadByte();

                if (c == 13)
                {
                    return true;
                }
                errors += "Error #1 error entering programming mode, response not rn";
            }
            catch (TimeoutException exc)
            {
                errors += "Error #2 timeout entering programming mode" + getLineErr(exc);
                return false;

            }
            return false;
        }

        /// <summary>
        /// Reads target device signature
        /// </summary>
        /// <returns>Returns device signature as byte array</returns>
        private byte[] readSignature()
        {
            // The three reply bytes are stored in arrival order at indices 2, 1 and 0, so
            // checkSignature sees them reversed from the wire order. A byte whose read timed out
            // stays 0 after its message box, and a 0 at any index matches none of the triples in
            // checkSignature.
            byte[] signatureBytes = new byte[3];

            if (!serialWrite("s"))
            {
                errors += "Cannot send \"s\" command\r\n";
                return null;
            }

            try
            {
                signatureBytes[2] = (byte)sp.ReadByte();
            }
            catch (TimeoutException) { MessageBox.Show("Timeout Reading signature 2"); }
            try
            {
                signatureBytes[1] = (byte)sp.ReadByte();
            }
            catch (TimeoutException) { MessageBox.Show("Timeout Reading signature 1"); }
            try
            {
                signatureBytes[0] = (byte)sp.ReadByte();
            }
            catch (TimeoutException) { MessageBox.Show("Timeout Reading signature 0"); }
            return signatureBytes;

        }

        /// <summary>
        /// Decodes the hex text into a FlashSize-long image, reads the whole flash back with
        /// readFlash and compares the two byte by byte. The first difference is reported as a hex
        /// address: a mismatch at index 419 gives "Failed to verify flash at 0x1A3."
        /// </summary>
        public bool verifyFlash(string hexData)
        {
            // The decoder is sized from the connected device, so a connect must have run first.
            // Every one of the FlashSize bytes is compared, including bytes the hex file does not
            // set.
            IntelHexDecoder decoder = new IntelHexDecoder(avrBootloaderInfo.FlashSize);
            decoder.Decode(hexData);
            // Programming mode is entered here. readFlash then sends its own 'P' and 'L', and
            // leaveProgrammingMode below sends one more 'L'.
            if (!enterProgrammingMode())
            {
                errors += "Error #4 Cannot enter to firmware update mode (programming mode)";
                return false;
            }
            if (!readFlash())
            {
                errors += "Error #3 Cannot read firmware from device";
                return false;
            }
            // The lengths match only when the decoder's buffer holds exactly FlashSize bytes. Any
            // other length is reported as a hex file that does not fit the device.
            if (decoder.data.Length == avrBootloaderInfo.FlashContentRead.Length)
            {
                for (int i = 0; i < avrBootloaderInfo.FlashSize; i++)
                {
                    if (decoder.data[i] != avrBootloaderInfo.FlashContentRead[i])
                    {
                        errors += "Failed to verify flash at 0x" + String.Format("{0:X}", i) + ".";
                        return false;
                    }
                }
            }
            else
            {
                errors += "error #2 Hex file do not fit into device memory";
                return false;
            }

            if (!leaveProgrammingMode())
            {
                errors += "Error #5 Cannot leave firmware upgrade mode!";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recognizes three signature triples and sets the matching name, flash size and EEPROM
        /// size. These sizes set how much every later read, write and progress step covers. Any
        /// other signature fails the connect.
        /// </summary>
        private bool checkSignature(byte[] signatureBytes)
        {
            if (signatureBytes[0] == 0x1E && signatureBytes[1] == 0x93 && signatureBytes[2] == 0x07)
            {
                avrBootloaderInfo.AVRname = "m8";
                avrBootloaderInfo.FlashSize = 8192;
                avrBootloaderInfo.EepromSize = 512;
                return true;
            }
            if (signatureBytes[0] == 0x1E && signatureBytes[1] == 0x94 && signatureBytes[2] == 0x06)
            {
                avrBootloaderInfo.AVRname = "m168";
                avrBootloaderInfo.FlashSize = 16384;
                avrBootloaderInfo.EepromSize = 512;
                return true;
            }
            if (signatureBytes[0] == 0x1E && signatureBytes[1] == 0x95 && signatureBytes[2] == 0x14)
            {
                avrBootloaderInfo.AVRname = "m328";
                avrBootloaderInfo.FlashSize = 32768;
                avrBootloaderInfo.EepromSize = 1024;
                return true;
            }

            return false;
        }

        private void setPageSizeFromDevType(byte devType)
        {
            // PageSize is set to -1 before the switch, so 'v' and any unknown type leave it at -1.
            // The byte-by-byte writer throws when it finds -1 there.
            int pageSize = -1;
            avrBootloaderInfo.PageSize = pageSize;

            switch (devType)
            {
                case (byte)'u':
                    pageSize = 64;
                    break;
                case (byte)'w':
                    pageSize = 32;
                    break;
                case (byte)'v':
                    return;
                default:
                    return;
            }

            // The table value is doubled: 'u' gives 64 << 1 = 128 and 'w' gives 32 << 1 = 64.
            pageSize <<= 1;
            avrBootloaderInfo.PageSize = pageSize;

        }

        private void checkBlockWriteSupport(int returnedData)
        {
            // Stores the size the bootloader reported, or -1 for a negative value. Callers build
            // the value from two bytes as (high << 8) | low, so 0x01 and 0x00 give 256 and the
            // result is never negative there.
            if (returnedData > -1)
            {
                avrBootloaderInfo.BlockSize = returnedData;
                return;
            }
            avrBootloaderInfo.BlockSize = -1;
        }

        /// <summary>
        /// 'E' asks the bootloader to exit. Only a CR reply clears isConnected, so after a timeout
        /// or any other reply the upgrader still reports itself connected.
        /// </summary>
        public bool exitFirmwareUpgradeMode()
        {
            //Exits firmware upgrade mode
            if (!serialWrite("E"))
            {
                errors += "Cannot send \"E\" command\r\n";
                return false;
            }
            sp.DiscardOutBuffer();
            try
            {
                // Only the byte value is checked; a non-CR reply returns false without a message.
                byte c = (byte)sp.ReadByte();
                if (c != 13)
                {
                    return false;
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout Leaving FW upgrade mode, did not return CR after 'E'-command.");
                return false;
            }
            isConnected = false;

            return true;
        }

        /// <summary>
        /// 'L' ends the programming mode started by 'P'. readFlash, writeFlash and verifyFlash send
        /// it as their last step and treat anything other than CR as failure.
        /// </summary>
        private bool leaveProgrammingMode()
        {
            if (!serialWrite("L"))
            {
                errors += "Cannot send \"L\" command\r\n";
                return false;
            }
            sp.DiscardOutBuffer();
            try
            {
                byte c = (byte)sp.ReadByte();
                if (c != 13)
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
        /// Runs the connect handshake once, with no retries. It reuses the existing SerialPort
        /// object, returns false at once if the port is already open, and does not send the
        /// application-side commands that tryConnectFwUpgrader uses to reach the bootloader. Its
        /// timeout on the 'a' reply only shows a message and goes on.
        /// </summary>
        private bool tryConnectBootloaderDirectly(string comPortName_COMxx)
        {
            byte c = 0xff;
            int i;
            string s;

            try
            {
                if (sp.IsOpen)
                {
                    return false;
                }

                try
                {
                    s = "";
                    sp.BaudRate = 38400;
                    comPortName = comPortName_COMxx;
                    sp.PortName = this.comPortName;
                    sp.ReadTimeout = 1000;
                    sp.Open();

                    // Stale input is dropped before each query, so the ID collected below holds
                    // only the reply to 'S'.
                    sp.DiscardInBuffer();

                    if (!serialWrite(""))                 // Leave boot loader in case it is in preprogramming command mode.
                    {
                        errors += "Cannot send \"\b\b\b\b\b\b\" command\r\n";
                        return false;
                    }
                    System.Threading.Thread.Sleep(5);

                    sp.DiscardInBuffer();

                    if (!serialWrite("S"))        // Ask for software ID.
                    {
                        errors += "Cannot send \"S\" command\r\n";
                        return false;
                    }
                    // The ID is made from whatever has arrived within 20 ms. A slower reply leaves
                    // the text incomplete, and the exact comparison then fails.
                    System.Threading.Thread.Sleep(20);

                    // Get Software ID.
                    while (sp.BytesToRead > 0)
                    {
                        s += (char)sp.ReadByte();
                    }
                    if (s == bootloaderString)
                    {

                        // Reset before filling so no value from an earlier device is kept. The
                        // sizes stay 0 until checkSignature runs.
                        avrBootloaderInfo = new AvrBootloaderInfo();             // Bootloader Variables


                        if (!serialWrite("a"))                    // Check if device autoincrements.
                        {
                            errors += "Cannot send \"a\" command\r\n";
                            return false;
                        }
                        sp.DiscardOutBuffer();

                        try
                        {
                            // A 'Y' reply sets Autoincrement; any other byte clears it. On a
                            // timeout the default false is kept and the handshake goes on.
                            c = (byte)sp.ReadByte();
                            if (c == 'Y')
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
                            // Can't get autoincrement status.
                        }

                        if (!serialWrite("t"))            //Check device type.
                        {
                            errors += "Cannot send \"t\" command\r\n";
                            return false;
                        }
                        try
                        {
                            // The first byte of the 't' reply is stored as the device type and
                            // also sets PageSize. The next byte must be 0 for the handshake to go
                            // on.
                            c = (byte)sp.ReadByte();
                            avrBootloaderInfo.DeviceType = c;
                            setPageSizeFromDevType(c);
                        }
                        catch (TimeoutException)
                        {
                            // Can't read device type
                            sp.Dispose();
                            return false;
                        }
                        try
                        {
                            c = (byte)sp.ReadByte();
                        }
                        catch (TimeoutException)
                        {
                            // Can't read the 0 after device type.
                            sp.Dispose();
                            return false;
                        }
                        // Any byte other than 0 after the device type ends the handshake with the
                        // port disposed.
                        if (c == 0)
                        {
                            //Programmer can return value of supported block size.
                            if (!serialWrite("b"))
                            {
                                errors += "Cannot send \"b\" command\r\n";
                                return false;
                            }
                            try
                            {
                                // A 'Y' is followed by the block size, high byte then low byte. If
                                // the first reply byte is not 'Y', BlockSize keeps the 0 from the
                                // reset struct.
                                c = (byte)sp.ReadByte();
                                if (c == 'Y')
                                {

                                    try { c = (byte)sp.ReadByte(); }
                                    catch (TimeoutException)
                                    {
                                        // Can't get high byte of supported block size
                                        sp.Dispose();
                                        return false;
                                    }
                                    i = 0;
                                    try
                                    {
                                        i = sp.ReadByte();      // low byte of block size
                                    }
                                    catch (TimeoutException)
                                    {
                                        // Can't get low byte of supported block size.
                                        sp.Dispose();
                                        return false;
                                    }
                                    checkBlockWriteSupport((c << 8) | i);
                                }
                            }
                            catch (TimeoutException)
                            {
                                //Timeout getting supported block size.
                                sp.Dispose();
                                return false;
                            }

                            // Program works currently only with ATmegaxx8
                            // Read signature

                            try
                            {
                                if (!checkSignature(readSignature()))
                                {
                                    sp.Dispose();
                                    return false;
                                }
                            }
                            catch (TimeoutException)
                            {
                                //cant read signature.
                                sp.Dispose();
                                return false;
                            }

                            if (!serialWrite(""))     // Leave Boot loader to get ready for commands
                            {
                                errors += "Cannot send \"\b\b\b\" command\r\n";
                                return false;
                            }
                            System.Threading.Thread.Sleep(10);

                            sp.DiscardInBuffer();

                            // 'T' plus the device type byte selects the device. Only a CR reply
                            // completes the connect, and the input buffer is then cleared for the
                            // next command.
                            byte[] tmp = new byte[2];
                            tmp[0] = (byte)'T';
                            tmp[1] = avrBootloaderInfo.DeviceType;
                            if (!serialWriteBytes(tmp, 0, 2))                // Set device type. This does not work with real
                            {                                               // AVR_Software_ There is no problem anyway.
                                errors += "bytes\r\n";
                                return false;
                            }
                            try
                            {
                                c = (byte)sp.ReadByte();
                            }
                            catch (TimeoutException)
                            {
                                //cant read return value
                                sp.Dispose();
                                return false;
                            }
                            // Any reply other than CR fails the connect and disposes the port.
                            if (c == 13)
                            {
                                sp.DiscardInBuffer();
                                return true;
                            }
                            sp.Dispose();
                            return false;
                        }
                        sp.Dispose();
                        return false;
                    }
                    sp.Dispose();
                    return false;
                }
                catch (Exception exc) { MessageBox.Show("Error2.1\r\n" + exc.Message); return false; }
            }
            catch (Exception exc) { MessageBox.Show("Error2\r\n" + exc.Message); return false; }
        }

        /// <summary>
        /// Read the contents of EEPROM EPROM on target device.
        /// </summary>
        /// <returns>Returns true if succeeded</returns>
        /// <example>method is called via FirmwareUpgrader object instance as 
        /// "fwUpgrader.backupSettings()" and stored to avrBootloaderInfo
        /// (contents use also AvrBootloaderInfo.EepromContentRead).
        /// To use this function you have to first connect to a device.</example>
        public bool backupSettings()
        {

            int i, n;
            int blockSize = avrBootloaderInfo.BlockSize;

            n = 0;

            // addressStop is the last address, inclusive: a 512-byte EEPROM is read over addresses
            // 0 to 511. The buffer is replaced before any read, so a failed read still discards
            // the earlier contents.
            int addressStop = avrBootloaderInfo.EepromSize - 1;
            avrBootloaderInfo.EepromContentRead = new byte[avrBootloaderInfo.EepromSize];


            int bytecount;

            // EEPROM addresses go to setAddress as byte addresses, not halved as flash addresses
            // are. With 512 bytes and a 128-byte block size this loop sends four 'g' block reads.
            for (bytecount = n; bytecount <= addressStop; )
            {

                int blockCount = blockSize;
                // Shortens the last block so that it ends at addressStop: with 512 bytes and a
                // 200-byte block size the blocks are 200, 200 and 112 bytes.
                if ((bytecount + blockCount - 1) > addressStop)
                {
                    blockCount = addressStop - bytecount + 1;
                }

                setAddress(bytecount);
                sendBlockReadEeprom(blockCount);

                while (blockCount > 0)
                {
                    // The reply bytes go straight into the buffer. A read timeout throws
                    // TimeoutException out of this method, because nothing here catches it.
                    avrBootloaderInfo.EepromContentRead[bytecount] = (byte)sp.ReadByte();
                    bytecount++;
                    blockCount--;
                }
            }
            return true;

        }

        /// <summary>
        /// Writes data to target device eeprom on given address.
        /// </summary>
        /// <param name="hexData">TEeprom values in Hex file format.</param>
        /// <returns>Return true on success and false if not.
        /// this writes only to eeprom memory and no other memory are not cleared</returns>
        public bool writeEEPROM(string hexData)
        {
            IntelHexDecoder decoder = new IntelHexDecoder(avrBootloaderInfo.FlashSize);
            decoder.Decode(hexData);

            int i, addressStart, addressStop;
            int blockSize = avrBootloaderInfo.BlockSize;


            // Only the decoded range from start to end, both inclusive, is written, and the
            // addresses are sent as byte addresses.
            addressStart = decoder.start;
            addressStop = decoder.end;

            for (int bytecount = addressStart; bytecount <= addressStop; )
            {
                int blockCount = blockSize;
                if ((bytecount + blockCount - 1) > addressStop)
                {
                    blockCount = addressStop - bytecount + 1;
                }
                setAddress(bytecount);
                sendBlockWriteEeprom(blockCount);

                while (blockCount > 0)
                {
                    // Each data byte is sent on its own. The bootloader acknowledges the block
                    // only once, after the last byte, with the CR read below.
                    if (!writeByte(decoder.getData(bytecount)))
                    {
                        errors += "WriteEEprom: error in \"while (bytecount > 0)\"..\r\n";
                        return false;
                    }
                    bytecount++;
                    blockCount--;
                }

                try
                {
                    // Any reply other than CR ends the write with the remaining blocks not sent.
                    byte c = (byte)sp.ReadByte();

                    if (c != 13)
                    {
                        errors += "Error #1 Writing EEPROM block failed! Programmer did not return CR after 'BxxE'-command.";
                        return false;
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
        /// Contents of target device flash memory will be written to 
        /// local byte[]. 
        /// 
        /// This method is also invoked by function "backupFirmware" which
        /// converts memory contents into Hex file format. local byte[]
        /// </summary>
        /// <returns>returns true on success and false if not</returns>
        private bool readFlash() //read contents of target flash memory in to byte array
        {
            increasePercentage(0);
            // The progress is reset and a FlashSize buffer is allocated before the device is asked
            // anything, so even a failed read replaces any earlier FlashContentRead.
            avrBootloaderInfo.FlashContentRead = new byte[avrBootloaderInfo.FlashSize]; ;

            int i, addressStart, addressStop;
            int blockSize = avrBootloaderInfo.BlockSize;

            addressStart = 0;
            addressStop = avrBootloaderInfo.FlashSize - 1;

            if (enterProgrammingMode())
            {
                // first readout un-even amount of bytes
                int bytecount = addressStart;

                if ((bytecount & 1) != 0)
                {

                    setAddress(bytecount >> 1);
                    if (!serialWrite("R"))
                    {
                        errors += "Cannot send \"R\" command\r\n";
                        return false;
                    }
                    avrBootloaderInfo.FlashContentRead[bytecount] = (byte)sp.ReadByte();
                    bytecount++;
                }


                // then readout multiples of blockSize
                if ((bytecount % blockSize) > 0)
                {
                    int blockCount = blockSize - (bytecount % blockSize);
                    if ((bytecount + blockCount - 1) > addressStop)
                    {
                        blockCount = (addressStop - bytecount) + 1;
                        blockCount = blockCount & (~1);
                    }

                    if (blockCount > 0)         // can only happen if blockSize < 4
                    {
                        setAddress(bytecount >> 1);
                        sendBlockReadFlash(blockCount);

                        while (blockCount > 0)
                        {
                            if (bCancelAll)
                            {
                                return false;
                            }
                            avrBootloaderInfo.FlashContentRead[bytecount] = (byte)sp.ReadByte();
                            bytecount++;
                            blockCount--;
                        }

                        increasePercentage(bytecount);
                    }
                }
                // Reads full blocks. With 8192 bytes and a 128-byte block size this loop runs 64
                // times and leaves nothing for the tail step below.
                while (((addressStop - bytecount) + 1) >= blockSize)
                {
                    if (bCancelAll)
                    {
                        return false;
                    }
                    int blockCount = blockSize;
                    // Flash is addressed by word, so the byte index is halved: byte 256 is sent as
                    // word 128.
                    setAddress(bytecount >> 1);
                    sendBlockReadFlash(blockCount);

                    while (blockCount > 0)
                    {
                        if (bCancelAll)
                        {
                            return false;
                        }
                        avrBootloaderInfo.FlashContentRead[bytecount] = (byte)sp.ReadByte();
                        bytecount++;
                        blockCount--;
                    }

                    increasePercentage(bytecount);
                }

                // Handles a tail shorter than one block. The count is rounded up to even, so 45
                // remaining bytes request 46, and the byte past addressStop is read and dropped so
                // nothing is stored beyond the buffer.
                if (((addressStop - bytecount) + 1) >= 1)
                {
                    //read un-complete block and discard data

                    if (bCancelAll)
                    {
                        return false;
                    }
                    int blockCount = addressStop - bytecount + 1;
                    if ((blockCount & 1) != 0)
                    {
                        blockCount++;
                    }

                    setAddress(bytecount >> 1);
                    sendBlockReadFlash(blockCount);

                    while (blockCount > 0)
                    {
                        if (bCancelAll)
                        {
                            return false;
                        }
                        if (bytecount > addressStop)
                        {
                            sp.ReadByte();
                        }
                        else
                        {
                            avrBootloaderInfo.FlashContentRead[bytecount] = (byte)sp.ReadByte();

                        }
                        bytecount++;
                        blockCount--;
                    }

                    increasePercentage(bytecount);
                }
                // Forces the progress to 100 whatever the last computed value was.
                increasePercentage(avrBootloaderInfo.FlashSize);
                if (!leaveProgrammingMode())
                {
                    errors += "Cannot leave firmware read mode";
                    return false;
                }

            }
            else
            {
                errors += "Cannot enter Firmware read mode!";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets target device address pointer
        /// 
        /// Bootloader address points to words 
        /// while hex files are coded with bytes (16bit words) 
        /// so address has to be devided by 2
        /// </summary>
        /// <param name="address">Address where to point</param>
        private void setAddress(int address)
        {
            // Builds 'A' followed by the high byte and the low byte of the address: word 0x01F8 is
            // sent as 'A', 0x01, 0xF8. Only the low 16 bits of the address are sent.
            byte[] tmp = new byte[3];
            tmp[0] = (byte)'A';
            tmp[1] = (byte)((address >> 8) & 0xff);
            tmp[2] = (byte)(address & 0xff);
            // A send failure is only logged and the method returns, so the caller's next command
            // goes out without a confirmed address.
            if (!serialWriteBytes(tmp, 0, 3))
            {
                errors += "Cannot send \"bytes 2\" command\r\n";
                return;
            }
            try
            {

                byte c = (byte)sp.ReadByte();
                // Unlike most helpers this one throws on a wrong or missing CR. readFlash,
                // writeFlash and the EEPROM routines do not catch it, so it ends the whole
                // operation and is caught by the worker loop or the caller.
                if (c != 13)
                {
                    MessageBox.Show("Error #1 Setting address, did not return CR after 'A'-command.");
                    throw new Exception("Error #1 Setting address, did not return CR after 'A'-command.");
                }
            }
            catch (TimeoutException exc)
            {
                //timeout settins
                MessageBox.Show("Error #2 timeout Setting address, did not return CR after 'A'-command.\r\n" + exc.Message + ", " + getLineErr(exc));
                throw;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="blockSize"></param>
        private void sendBlockWriteFlash(int blockSize)
        {
            // Block write header: 'B', size high byte, size low byte, then 'F' for flash, so 128
            // is sent as 'B', 0x00, 0x80, 'F'. The caller sends the data bytes and reads the CR.
            byte[] tmp = new byte[4];
            tmp[0] = (byte)'B';
            tmp[1] = (byte)((blockSize >> 8) & 0xff);
            tmp[2] = (byte)(blockSize & 0xff);
            tmp[3] = (byte)'F';
            if (!serialWriteBytes(tmp, 0, 4))
            {
                errors += "Cannot send \"bytes 3\" command\r\n";
                return;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="blockSize"></param>
        private void sendBlockReadFlash(int blockSize)
        {
            // Block read header with the same size layout, 'g' then size then 'F'. The caller must
            // read exactly that many bytes back.
            byte[] tmp = new byte[4];
            tmp[0] = (byte)'g';
            tmp[1] = (byte)((blockSize >> 8) & 0xff);
            tmp[2] = (byte)(blockSize & 0xff);
            tmp[3] = (byte)'F';
            if (!serialWriteBytes(tmp, 0, 4))
            {
                errors += "Cannot send \"bytes 4\" command\r\n";
                return;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="blockSize"></param>
        private void sendBlockWriteEeprom(int blockSize)
        {
            // The same 'B' header, but the trailing 'E' selects EEPROM; writeEEPROM sends the
            // bytes and reads the CR.
            byte[] tmp = new byte[4];
            tmp[0] = (byte)'B';
            tmp[1] = (byte)((blockSize >> 8) & 0xff);
            tmp[2] = (byte)(blockSize & 0xff);
            tmp[3] = (byte)'E';
            if (!serialWriteBytes(tmp, 0, 4))
            {
                errors += "Cannot send \"bytes 5\" command\r\n";
                return;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="blockSize"></param>
        private void sendBlockReadEeprom(int blockSize)
        {
            // The 'g' read header for EEPROM; backupSettings reads exactly blockSize bytes after
            // it.
            byte[] tmp = new byte[4];
            tmp[0] = (byte)'g';
            tmp[1] = (byte)((blockSize >> 8) & 0xff);
            tmp[2] = (byte)(blockSize & 0xff);
            tmp[3] = (byte)'E';
            if (!serialWriteBytes(tmp, 0, 4))
            {
                errors += "Cannot send \"bytes 6\" command\r\n";
                return;
            }
        }

        /// <summary>
        /// Writes flash low byte on current target device address
        /// </summary>
        /// <param name="value">Byte value to write</param>
        private void writeFlashLowByte(byte value)
        {
            // 'c' loads one byte into the low half of the current word. The reply is checked, but
            // a wrong byte or a timeout only shows a message and the method carries on.
            byte[] temp = new byte[2];
            temp[0] = (byte)'c';
            temp[1] = value;
            if (!serialWriteBytes(temp, 0, 2))
            {
                errors += "Cannot send \"bytes 7\" command\r\n";
                return;
            }

            sp.DiscardOutBuffer();
            try
            {
                byte c = (byte)sp.ReadByte();
                if (c != 13)
                {
                    MessageBox.Show("Error #1 Writing Flash low byte failed! did not return CR after 'c'-command.");
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout Writing Flash low byte failed! Did not return CR after 'c'-command.");
            }
        }

        /// <summary>
        /// Writes flash high byte on current target device address
        /// </summary>
        /// <param name="value">Byte value to write</param>
        private void writeFlashHighByte(byte value)
        {
            // 'C' loads the high half of the current word, with the same reply handling as the low
            // half.
            byte[] temp = new byte[2];
            temp[0] = (byte)'C';
            temp[1] = value;
            if (!serialWriteBytes(temp, 0, 2))
            {
                errors += "Cannot send \"bytes 8\" command\r\n";
                return;
            }

            sp.DiscardOutBuffer();
            try
            {
                byte c = (byte)sp.ReadByte();
                if (c != 13)
                {
                    MessageBox.Show("Error #1 Writing Flash high byte failed! did not return CR after 'c'-command.");
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout Writing Flash high byte failed! Did not return CR after 'C'-command.");
            }
        }

        /// <summary>
        /// Writes current page buffer on target memory for current address
        /// </summary>
        private void writeFlashPage()
        {
            // 'm' commits the loaded page at the current address. A wrong reply only shows a
            // message, so the caller goes on as if it had succeeded.
            if (!serialWrite("m"))
            {
                errors += "Cannot send \"m\" command\r\n";
                return;
            }
            sp.DiscardOutBuffer();
            try
            {
                byte c = (byte)sp.ReadByte();
                if (c != 13)
                {
                    MessageBox.Show("Error #1 Writing Flash page failed! did not return CR after 'm'-command.");
                }
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error #2 timeout Writing Flash page failed! did not return CR after 'm'-command.");
            }
        }

        /// <summary>
        /// Writes word by word: it loads bytes with 'c' and 'C' and commits a page with 'm' each
        /// time the byte count reaches a PageSize boundary. It decodes into a fixed 8192-byte
        /// buffer and throws if PageSize is still -1.
        /// </summary>
        private void WriteFlash_IS_ATMEL_BET_NEREIKALINGAS(string hexFile)
        {
            int addressStart, addressStop;
            IntelHexDecoder decoder = new IntelHexDecoder(8192);
            decoder.Decode(hexFile);


            addressStart = decoder.start;
            addressStop = decoder.end;
            if (avrBootloaderInfo.PageSize == -1)
            {
                throw new Exception("Programmer pagesize is not set!");
            }

            setAddress(addressStart >> 1);

            int bytecount = addressStart;
            // For an odd start address, the low half of the first word is padded with 0xFF and the
            // data byte goes into the high half.
            if ((bytecount & 0x01) > 0)
            {               // not even
                writeFlashLowByte(0xff);
                writeFlashHighByte(decoder.getData(bytecount));
                bytecount++;
                if ((avrBootloaderInfo.PageSize != -1) && (bytecount % avrBootloaderInfo.PageSize) != 0)
                {
                    setAddress(((bytecount - 1) >> 1));
                    writeFlashPage();
                    setAddress(bytecount >> 1);
                }
            }

            // now even
            do
            {
                if (!avrBootloaderInfo.Autoincrement)	// not needed for algorithm, but find method of AVRprogramming speedup...
                    setAddress(bytecount >> 1);
                writeFlashLowByte(decoder.getData(bytecount));
                writeFlashHighByte(decoder.getData(bytecount + 1));
                bytecount += 2;
                // When the page is full, for example at byte count 128 with PageSize 128, the
                // address is set back to word (128 - 2) >> 1 = 63 for the 'm' commit and then
                // forward to word 64.
                if ((avrBootloaderInfo.PageSize != -1) && (bytecount % avrBootloaderInfo.PageSize) == 0)
                {       // page full		
                    setAddress(((bytecount - 2) >> 1));
                    writeFlashPage();
                    setAddress(bytecount >> 1);
                }
            } while (bytecount < addressStop);

            // uneven end address
            if (bytecount == addressStop)
            {
                // For an uneven end address, the last byte goes into the low half and the high
                // half is padded with 0xFF.
                writeFlashLowByte(decoder.getData(bytecount));
                writeFlashHighByte(0xff);
            }

            // write page on end
            if (avrBootloaderInfo.PageSize != -1)
                if ((bytecount == addressStop) || (((addressStop + 1) % avrBootloaderInfo.PageSize) != 0))
                {
                    setAddress(((bytecount - 2) >> 1));
                    writeFlashPage();
                }
        }

        /// <summary>
        /// Meta firmware writing function. Can write more then exact pagesize
        /// 
        /// Writing hex file on target device a whole memory chunk approach is used
        /// Specified in http://www.atmel.com/dyn/resources/prod_documents/doc0943.PDF
        /// Method uses blockSize specified in target device AvrBootloaderInfo struct 
        /// supplied on connection establishment
        /// then FW_upgrader page is loaded with data
        /// and at the end of the single block written to flash
        /// this method usually loads and writes more then one page on target device
        /// </summary>
        /// <param name="hexData"></param>
        /// <returns></returns>
        private bool writeFlash(string hexData)
        {
            increasePercentage(0);
            int addressStart, addressStop, blockSize;
            int bytecount;
            // The decoded image is sized from the connected device. decoder.start and decoder.end
            // give the inclusive byte range to program.
            IntelHexDecoder decoder = new IntelHexDecoder(avrBootloaderInfo.FlashSize);

            decoder.Decode(hexData);


            // A cancel raised during decoding returns before anything is sent to the device.
            if (bCancelAll)
            {
                return false;
            }

            blockSize = avrBootloaderInfo.BlockSize;


            addressStart = decoder.start;
            addressStop = decoder.end;

            if (enterProgrammingMode())
            {
                // The whole flash is erased before any data goes out, so a failure after this
                // point leaves the device erased.
                if (eraseFlash())
                {
                    bytecount = addressStart;
                    // For an odd start address, the byte is placed in the high half of its word
                    // with 0xFF as the low half, using the single-byte 'c' and 'C' commands. The
                    // page is committed if that finishes a page or the whole range.
                    if ((bytecount & 0x01) > 0)
                    {               // not even
                        setAddress(bytecount >> 1);
                        writeFlashLowByte(0xff);
                        writeFlashHighByte(decoder.getData(bytecount));
                        bytecount++;
                        if (((bytecount % avrBootloaderInfo.PageSize) == 0) || (bytecount > addressStop))
                        {         // page full		
                            setAddress((bytecount - 2) >> 1);
                            writeFlashPage();
                            setAddress(bytecount >> 1);
                        }
                    }

                    // Aligns the write to a block boundary. Start 3 with 128-byte blocks writes
                    // byte 3 in the step above, then bytes 4 to 127 as one 124-byte block, so the
                    // full blocks begin at 128.
                    if ((bytecount % blockSize) > 0)
                    {
                        int blockCount = blockSize - (bytecount % blockSize);
                        if ((bytecount + blockCount - 1) > addressStop)
                        {
                            blockCount = (addressStop - bytecount) + 1;
                            // Clearing bit 0 keeps the count even, so a shortened block still ends
                            // on a whole word.
                            blockCount = blockCount & (~1);
                        }

                        if (blockCount > 0)         // can only happen if blockSize < 4
                        {
                            if (bCancelAll)
                            {
                                return false;
                            }

                            setAddress(bytecount >> 1);

                            sendBlockWriteFlash(blockCount);

                            while (blockCount > 0)
                            {
                                if (bCancelAll)
                                {
                                    return false;
                                }
                                if (!writeByte(decoder.getData(bytecount)))
                                {
                                    errors += "WriteFlash: error in \"while (bytecount > 0)\"..\r\n";
                                    return false;
                                }
                                bytecount++;
                                blockCount--;
                            }

                            try
                            {
                                // One CR is read per block, after its last byte. Any other byte or
                                // a timeout ends the write with the rest of the image unsent.
                                byte c = (byte)sp.ReadByte();
                                if (c != 13)
                                {
                                    errors += "Error #1 Error while writing, response not rn";
                                    return false;
                                }
                            }
                            catch (TimeoutException exc)
                            {
                                MessageBox.Show("Error #2 timeout while writing, response not rn " + getLineErr(exc));
                                return false;
                            }
                            increasePercentage(bytecount);
                        }
                    }

                    // Each full block sets the word address, sends the 'B' header, streams
                    // blockSize bytes and waits for CR. For a range of 0 to 300 with 128-byte
                    // blocks, this loop writes bytes 0 to 127 and 128 to 255.
                    while (((addressStop - bytecount) + 1) >= blockSize)
                    {
                        if (bCancelAll)
                        {
                            return false;
                        }

                        int blockCount = blockSize;
                        setAddress(bytecount >> 1);

                        sendBlockWriteFlash(blockCount);

                        while (blockCount > 0)
                        {
                            if (bCancelAll)
                            {
                                return false;
                            }
                            if (!writeByte(decoder.getData(bytecount)))
                            {
                                errors += "WriteFlash: error in \"while (bytecount > 0)\"..\r\n";
                                return false;
                            }
                            bytecount++;
                            blockCount--;
                        }

                        try
                        {
                            byte c = (byte)sp.ReadByte();
                            if (c != 13)
                            {
                                errors += "Error #1 Error while writing, response not rn";
                                return false;
                                //Program failed
                            }
                        }
                        catch (TimeoutException exc)
                        {
                            MessageBox.Show("Error #2 timeout while writing, response not rn " + getLineErr(exc));
                            return false;
                            //Program failed
                        }
                        increasePercentage(bytecount);
                    }



                    // In the example, 300 - 256 + 1 = 45 bytes are left. The count is rounded up
                    // to 46 so the block ends on a whole word, and the extra byte past addressStop
                    // is sent as 0xFF.
                    if (((addressStop - bytecount) + 1) >= 1)
                    {
                        //Writing remainder

                        int blockCount = addressStop - bytecount + 1;
                        if ((blockCount & 1) != 0)
                        {
                            blockCount++;
                        }

                        setAddress(bytecount >> 1);

                        if (bCancelAll)
                        {
                            return false;
                        }

                        sendBlockWriteFlash(blockCount);

                        while (blockCount > 0)
                        {
                            if (bCancelAll)
                            {
                                return false;
                            }
                            if (bytecount > addressStop)
                            {
                                // Padding bytes beyond addressStop are sent as 0xFF through the
                                // same per-byte helper, so their failures are reported the same
                                // way.
                                if (!writeByte(0xff))
                                {
                                    errors += "WriteFlash: error in \"while (bytecount > 0)\"..\r\n";
                                    return false;
                                }
                            }
                            else if (!writeByte(decoder.getData(bytecount)))
                            {
                                errors += "WriteFlash: error in \"while (bytecount > 0)\"..\r\n";
                                return false;
                            }

                            bytecount++;
                            blockCount--;
                        }

                        try
                        {
                            byte c = (byte)sp.ReadByte();
                            if (c != 13)
                            {
                                errors += "Error #1 Error while writing, response not rn";
                                return false;
                                //Program failed
                            }
                        }
                        catch (TimeoutException exc)
                        {
                            MessageBox.Show("Error #2 timeout while writing, response not rn " + getLineErr(exc));
                            return false;
                            //Program failed
                        }
                        increasePercentage(bytecount);
                    }
                    // Forces the progress to 100 before leaving programming mode.
                    increasePercentage(avrBootloaderInfo.FlashSize);
                    if (!leaveProgrammingMode())
                    {
                        errors += "Error leaving firmware write mode";
                        return false;
                    }
                }
                else
                {
                    errors += "Error Erasing firmware";
                    return false;
                }
            }
            else
            {
                errors += "Error entering Firmware upgrade mode";
                return false;
            }
            return true;
        }


        /// <summary>
        /// Logs the text, disposes the port between two one-second pauses, then looks up
        /// comPortName in the current system port list.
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

            String[] portNames = SerialPort.GetPortNames();
            for (int i = 0; i < portNames.Length; i++)
            {
                if (portNames[i] == this.comPortName)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The main function, which connects re-connects to AVRBOOT device if already connected.  
        /// Also returns the outcome of this attempt
        /// </summary>
        /// <param name="serialPortName_COMxx">Com port device is connected</param>
        /// <param name="retryCount">Sets how many times to try to connect. (8 = normal)</param>
        /// <returns>true if device is connected false otherwise</returns>
        public bool tryConnectFwUpgrader(string serialPortName_COMxx, int retryCount)
        {
            byte c = 0xff;
            percentDone = 0;
            int i;
            String s;

            try
            {
                // An open port is disposed first, and a new SerialPort object is built below, so
                // every connect attempt starts from a fresh port object.
                if (sp.IsOpen)
                {
                    try { sp.Dispose(); }
                    catch { return false; }
                }

                try
                {
                    s = "";
                    this.comPortName = serialPortName_COMxx;
                    try
                    {
                        try
                        {
                            // Only baud rate, name and timeout are set here. Parity, data bits and
                            // stop bits keep the SerialPort defaults of none, 8 and one.
                            sp = new SerialPort();
                            sp.BaudRate = 38400;
                            sp.PortName = this.comPortName;
                            sp.ReadTimeout = 1000;
                            sp.Open();
                        }
                        catch (Exception)
                        {
                            // If opening fails, recreateSerialPort waits two seconds and tries
                            // once more with the fixed settings before the connect gives up.
                            if (!recreateSerialPort())
                            {
                                errors += "TryConnectFwUpgrader: Failed to recreate serial port ";
                                return false;
                            }
                        }
                        
                        sp.DiscardInBuffer();
                    }
                    catch (Exception exc)
                    {
                        errors += "tryConnectFwUpgrader: Error initiating serial port. " + exc.Message + "\r\n";
                        return false;
                    }

                    if (!serialWrite(""))                 // Leave boot loader in case it is in preprogramming command mode.
                    {
                        errors += "Cannot send \"\b\b\b\b\b\b\" command\r\n";
                        return false;
                    }
                    System.Threading.Thread.Sleep(5);
                    try
                    {
                        sp.DiscardInBuffer();
                    }
                    catch (Exception exc)
                    {
                        errors += "tryConnectFwUpgrader: Error dicarding in buffer. " + exc.Message + "\r\n";
                        return false;
                    }
                    if (!serialWrite("S"))        // Ask for software ID.
                    {
                        errors += "Cannot send \"S\" command\r\n";
                        return false;
                    }

                    System.Threading.Thread.Sleep(20);

                    // Get Software ID.
                    try
                    {
                        while (sp.BytesToRead > 0)
                        {
                            s += (char)sp.ReadByte();
                        }
                    }
                    catch (Exception exc)
                    {
                        errors += "tryConnectFwUpgrader: Error asking BytesToRead. " + exc.Message + "\r\n"; 
                        return false;
                    }

                    // Each pass first checks the ID from the previous query, so a bootloader that
                    // already answered ends the loop at once. The progress uses integer division:
                    // retryCount 20 steps by 5 up to 100, 8 steps by 12 up to 96, and any count
                    // above 100 gives a step of 0.
                    for (i = 0; i < retryCount; i++)
                    {
                        if (this.bCancelAll)
                        {
                            return false;
                        }

                        //Percentage done calculation (for progress bar)
                        percentDone = (100 / retryCount) * (i + 1);

                        if (s == bootloaderString)
                            break;
                        // While the ID is still wrong, each pass re-queries 'S' and then sends the
                        // 'fw u', 'j' and 'f' commands, each after another leave-bootloader write.
                        // It then waits 500 ms and queries again, about 655 ms of sleeps per pass.
                        if (!serialWrite(""))             // Leave boot loader in case it is in preprogramming command mode.
                        {
                            errors += "Cannot send \"\b\b\b\b\b\r\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(10);
                        if (!serialWrite(""))             // Leave boot loader in case it is in preprogramming command mode.
                        {
                            errors += "Cannot send \"\b\b\b\r\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(10);
                        try
                        {
                            sp.DiscardInBuffer();
                        }
                        catch (Exception exc)
                        {
                            errors += "tryConnectFwUpgrader: Error (2) dicarding in buffer. " + exc.Message + "\r\n";
                            return false;
                        }
                        if (!serialWrite("S"))        // Ask for software ID.
                        {
                            errors += "Cannot send \"S\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(20);
                        // Get Software ID.
                        s = "";
                        try
                        {
                            while (sp.BytesToRead > 0)
                            {
                                s += (char)sp.ReadByte();
                            }
                        }
                        catch (Exception exc)
                        {
                            errors += "tryConnectFwUpgrader: Error (2) asking BytesToRead. " + exc.Message + "\r\n";
                            return false;
                        }
                        // The plain re-query is checked before the application commands, so a
                        // device that was already in the bootloader but missed the first query is
                        // found without the 'f' command.
                        if (s == bootloaderString)
                            break;
                        //checking weather UPGRADE_MODE is setted
                        if (!serialWrite(""))             // Leave boot loader in case it is in preprogramming command mode.
                        {
                            errors += "Cannot send \"\b\b\b\b\b\r\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(10);
                        if (!serialWrite("fw u\r"))       //Enters upgrade mode if not - fw u command
                        {
                            errors += "Cannot send \"fw u\r\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(20);
                        if (!serialWrite(""))             // Leave boot loader in case it is in preprogramming command mode.
                        {
                            errors += "Cannot send \"\b\b\b\b\b\r\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(10);

                        //Check weather UPGRADE_MODE is setted
                        if (!serialWrite("j\r"))          //"j " UPGRADE_MODE check
                        {
                            errors += "Cannot send \"j\r\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(20);
                        if (!serialWrite(""))             // Leave boot loader in case it is in preprogramming command mode.
                        {
                            errors += "Cannot send \"\b\b\b\b\b\r\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(10);
                        //Connects to bootloader
                        if (!serialWrite("f\r"))          //"f "  jump to bootloader
                        {
                            errors += "Cannot send \"f\r\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(20);
                        try
                        {
                            sp.DiscardInBuffer();
                        }
                        catch (Exception exc)
                        {
                            errors += "tryConnectFwUpgrader: Error (3) dicarding in buffer. " + exc.Message + "\r\n";
                            return false;
                        }

                        //anulling 
                        if (this.bCancelAll)
                        {
                            return false;
                        }

                        // The half-second wait follows the 'f' command. bCancelAll is checked just
                        // before it and again inside the byte-collecting loop below.
                        System.Threading.Thread.Sleep(500);
                        if (!serialWrite(""))                 // Leave boot loader in case it is in preprogramming command mode.
                        {
                            errors += "Cannot send \"\b\b\b\b\b\b\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(5);
                        try
                        {
                            sp.DiscardInBuffer();
                        }
                        catch (Exception exc)
                        {
                            errors += "tryConnectFwUpgrader: Error (4) dicarding in buffer. " + exc.Message + "\r\n";
                            return false;
                        }
                        if (!serialWrite("S"))        // Ask for software ID.
                        {
                            errors += "Cannot send \"S\" command\r\n";
                            return false;
                        }
                        System.Threading.Thread.Sleep(20);
                        // Get Software ID.
                        s = "";
                        try
                        {
                            while (sp.BytesToRead > 0)
                            {
                                s += (char)sp.ReadByte();

                                //anulling 
                                if (this.bCancelAll)
                                {
                                    return false;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            errors += "tryConnectFwUpgrader: Error (3) asking BytesToRead. " + exc.Message + "\r\n";
                            return false;
                        }
                    }
                    // After the loop, s holds the last ID collected. If every pass failed it is
                    // compared once more here, and on a mismatch the port is disposed.
                    if (s == bootloaderString)
                    {
                        avrBootloaderInfo = new AvrBootloaderInfo();             // Bootloader Variables

                        if (!serialWrite("a"))                    // Check if device autoincrements.
                        {
                            errors += "Cannot send \"a\" command\r\n";
                            return false;
                        }
                        sp.DiscardOutBuffer();
                        // Unlike tryConnectBootloaderDirectly, a timeout on the autoincrement
                        // reply here fails the whole connect.
                        try
                        {
                            c = (byte)sp.ReadByte();
                            if (c == 'Y')
                            {
                                avrBootloaderInfo.Autoincrement = true;
                            }
                            else
                            {
                                avrBootloaderInfo.Autoincrement = false;
                            }
                        }
                        catch (TimeoutException exc)
                        {
                            MessageBox.Show("Error #2 timeout reading if device can autoincrement address" + getLineErr(exc));   // Can't get autoincrement status.
                            return false;
                        }

                        if (!serialWrite("t"))            //Check device type.
                        {
                            errors += "Cannot send \"t\" command\r\n";
                            return false;
                        }
                        try
                        {
                            c = (byte)sp.ReadByte();
                            avrBootloaderInfo.DeviceType = c;
                            // The device type also decides PageSize here, through the same table
                            // as the direct variant.
                            setPageSizeFromDevType(c);
                        }
                        catch (TimeoutException)
                        {   // Can't read device type
                            sp.Dispose();
                            return false;
                        }
                        try
                        {
                            c = (byte)sp.ReadByte();
                        }
                        catch (TimeoutException)
                        {   // Can't read the 0 after device type
                            sp.Dispose();
                            return false;
                        }
                        // As in the direct variant, any byte other than 0 ends the handshake with
                        // the port disposed.
                        if (c == 0)
                        {    //Programmer can return value of supported block size.
                            if (!serialWrite("b"))
                            {
                                errors += "Cannot send \"b\" command\r\n";
                                return false;
                            }
                            try
                            {
                                // After 'b', a 'Y' is followed by the block size high and low
                                // bytes. Without 'Y', BlockSize keeps the 0 from the freshly reset
                                // struct.
                                c = (byte)sp.ReadByte();
                                if (c == 'Y')
                                {
                                    try { c = (byte)sp.ReadByte(); }
                                    catch (TimeoutException)
                                    {
                                        sp.Dispose();
                                        return false;
                                    }
                                    i = 0;
                                    try
                                    {
                                        i = sp.ReadByte();      // low byte of block size
                                    }
                                    catch (TimeoutException)
                                    {
                                        sp.Dispose();
                                        return false;
                                    }
                                    // Combines the two reply bytes: high 0x00 and low 0x80 give a
                                    // block size of 128.
                                    checkBlockWriteSupport((c << 8) | i);
                                }

                            }
                            catch (TimeoutException)
                            {
                                sp.Dispose();
                                return false;
                            }

                            // Program works currently only with ATmega8 ect:
                            // Read signature
                            try
                            {
                                // Sets FlashSize and EepromSize; an unknown signature disposes the
                                // port and fails the connect.
                                if (!checkSignature(readSignature()))
                                {
                                    sp.Dispose();
                                    return false;
                                }
                            }
                            catch (TimeoutException)
                            {           //cant read signature.

                                sp.Dispose();
                                return false;
                            }

                            if (!serialWrite(""))     // Leave Boot loader to get ready for commands
                            {
                                errors += "Cannot send \"\b\b\b\" command\r\n";
                                return false;
                            }

                            // Waits 50 ms after the leave-bootloader write before the input buffer
                            // is cleared, longer than the 10 ms in the direct variant.
                            System.Threading.Thread.Sleep(50);
                            sp.DiscardInBuffer();
                            byte[] tmp = new byte[2];
                            tmp[0] = (byte)'T';
                            tmp[1] = avrBootloaderInfo.DeviceType;
                            if (!serialWriteBytes(tmp, 0, 2))                 // Set device type. This does not work with real
                            {                                                // AVR_Software_ There is no problem anyway.
                                errors += "Cannot send \"bytetryconnectfwu\" command\r\n";
                                return false;
                            }
                            try
                            {
                                c = (byte)sp.ReadByte();
                            }
                            catch (TimeoutException)
                            {
                                sp.Dispose();
                                return false;
                            }
                            // Only a CR reply to 'T' returns true. connectThreadLoop then sets
                            // isConnected.
                            if (c == 13)
                            {
                                sp.DiscardInBuffer();
                                return true;
                            }

                            sp.Dispose();
                            return false;
                        }

                        sp.Dispose();
                        return false;
                    }

                    sp.Dispose();
                    return false;

                }
                catch (Exception exc) { MessageBox.Show(exc.Message, "Error2.1"); return false; }
            }
            catch (Exception exc) { MessageBox.Show("Error2\r\n" + exc.Message); return false; }

        }

        /// <summary>
        /// Run thread for connecting to bootloader.
        /// All connection information, ports COM etc is taken from the object's variables.
        /// </summary>
        /// <returns>returns if thread is running</returns>
        public bool startConnectLoop()
        {
            // Accepts only port names that start with COM; any other name is refused with an
            // error.
            if (this.comPortName.StartsWith("COM"))
            {
                if (IsRunningThreads == false)
                {
                    // Replaces a thread that is not running, because a finished or unstarted
                    // Thread object is not reused here.
                    if (thConnectThread.IsAlive == false)
                    {
                        thConnectThread = new Thread(connectThreadLoop);
                    }
                    thConnectThread.Name = "connectThreadLoop";

                    // Returns as soon as the thread has started. The outcome arrives later through
                    // OnFinishedConnect and IsConnected.
                    thConnectThread.Start();

                    return true;
                }
                this.errors += "Another thread is already running";
                return false;
            }
            this.errors += "Serial port name is not given";
            return false;
        }

        /// <summary>
        /// Paleidžia thredą skirtą laden'imui iš failo
        /// </summary>
        /// <returns></returns>
        public bool StartWriteFlashLoop()
        {
            if (this.comPortName.StartsWith("COM"))
            {
                if (!IsRunningThreads)
                {
                    // hexFile holds the hex text itself, which is passed on to the decoder, not a
                    // file path.
                    if (this.hexFile != null)
                    {
                        if (thWriteFlash.IsAlive == false)
                        {
                            thWriteFlash = new Thread(writeFlashThreadLoop);
                        }
                        thWriteFlash.Name = "writeFlashThreadLoop";

                        thWriteFlash.Start();
                        return true;
                    }
                    errors += "Unknown .hex file";
                    return false;
                }
                this.errors += "Another thread is already running";
                return false;
            }
                // A name that does not start with COM returns false without adding to errors,
                // unlike startConnectLoop.
                return false;
        }

        /// <summary>
        /// Paleidžia thredą skirtą laden'imui iš failo ir tikrint' atliktas vait'as
        /// </summary>
        /// <returns></returns>
        public bool StartWriteVerifyFlashLoop()
        {
            // Same checks as StartWriteFlashLoop; the worker writes and then verifies the same
            // hexFile text.
            if (this.comPortName.StartsWith("COM"))
            {
                if (!IsRunningThreads)
                {
                    if (this.hexFile != null)
                    {
                        if (thWriteVerifyFlash.IsAlive == false)
                        {
                            thWriteVerifyFlash = new Thread(writeVerifyFlashThreadLoop);
                        }
                        thWriteVerifyFlash.Name = "writeVerifyFlashThreadLoop";

                        thWriteVerifyFlash.Start();
                        return true;
                    }
                    errors += "Unknown .hex file";
                    return false;
                }
                this.errors += "Another thread is already running";
                return false;
            }
                return false;
        }

        /// <summary>
        /// Paleidziamas threadas skirtas patikrint atindo faily su rasom mikrokontroleryje
        /// </summary>
        /// <returns></returns>
        public bool StartVerifyFlashLoop()
        {
            // Same checks as the other Start methods. Verification still needs a prior connect for
            // FlashSize and BlockSize.
            if (this.comPortName.StartsWith("COM"))
            {
                if (!IsRunningThreads)
                {
                    if (this.hexFile != null)
                    {
                        if (thVerifyFlash.IsAlive == false)
                        {
                            thVerifyFlash = new Thread(verifyFlashThreadLoop);
                        }
                        thVerifyFlash.Name = "verifyFlashThreadLoop";

                        thVerifyFlash.Start();
                        return true;
                    }
                    errors += "Unknown .hex file";
                    return false;
                }
                this.errors += "Another thread is already running";
                return false;
            }
            return false;
        }



        /// <summary>
        /// Ending connecred port interaction and stopping all threads
        /// </summary>
        public void CloseUpgrader()
        {
            // Workers are stopped first so that none is still using the port when it is disposed.
            // CancelAllThreads also clears the callbacks, so no completion is reported.
            CancelAllThreads();
            this.isConnected = false;
            try
            {
                sp.Dispose();
            }
            catch (Exception exc) { MessageBox.Show(exc.Message, "CloseUpgrader:"); }
        }



        /// <summary>
        /// Function wich is run as a thread for connecting to the bootloader.
        /// </summary>
        private void connectThreadLoop()
        {
            // The flag is raised inside the thread, so IsRunningThreads still reads false for a
            // short moment after Start returns.
            this.loopIsRunningConnect = true;

            bool bResult = false;

            if (tryConnectFwUpgrader(comPortName, retryConnectLimit_3s))
            {
                this.isConnected = true;
                bResult = true;
            }

            // Cleared before the callback runs, so a handler can start the next operation without
            // being refused as busy.
            this.loopIsRunningConnect = false;

            if (bResult)
            {
                //enrichar finish event
                if (this.OnFinishedConnect != null)
                {
                    this.OnFinishedConnect(true);
                }
            }
            else
            {
                //estrichar negative result of a finish event
                if (this.OnFinishedConnect != null)
                {
                    this.OnFinishedConnect(false);
                }
            }
        }

        /// <summary>
        /// Threadas skirtas laden'imo iš failo vykdymui
        /// </summary>
        private void writeFlashThreadLoop()
        {
            this.loopIsRunningWrite = true;

            bool bResult = false;
            // Exceptions, such as the ones setAddress throws, are caught here, so the callback
            // still reports false.
            try
            {
                if (writeFirmware(this.hexFile))
                {
                    bResult = true;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

            this.loopIsRunningWrite = false;

            if (bResult)
            {
                //enrichar finish event
                if (this.OnFinishedWrite != null)
                {
                    this.OnFinishedWrite(true);
                }
            }
            else
            {
                //estrichar negative result of a finish event
                if (this.OnFinishedWrite != null)
                {
                    this.OnFinishedWrite(false);
                }
            }
        }

        /// <summary>
        /// Threadas skirtas laden'imui iš failo, tikrint' atliktą vait'ą.
        /// </summary>
        private void writeVerifyFlashThreadLoop()
        {
            this.loopIsRunningWriteVerify = true;

            bool bResult = false;

            try
            {
                if (writeFirmware(this.hexFile))
                {
                    // A cancel after the write returns without invoking the callback.
                    // CancelAllThreads has already cleared it.
                    if (this.bCancelAll == true)
                    {
                        //cancelled
                        this.loopIsRunningWriteVerify = false;
                        return;
                    }
                    // Verification reads the whole flash back and compares it with the same hex
                    // text that was just written.
                    if (verifyFlash(this.hexFile))
                    {
                        bResult = true;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

            this.loopIsRunningWriteVerify = false;

            //housekeeping represent results
            if (bResult)
            {
                //enrichar finish event
                if (this.OnFinishedWriteVerify != null)
                {
                    this.OnFinishedWriteVerify(true);
                }
            }
            else
            {
                //estrichar negative result of a finish event
                if (this.OnFinishedWriteVerify != null)
                {
                    this.OnFinishedWriteVerify(false);
                }
            }
        }

        /// <summary>
        /// Threadas skirtas patikrint' vait'ą, kai jau yra įvykdytas laden'imas iš failo.
        /// </summary>
        private void verifyFlashThreadLoop()
        {
            this.loopIsRunningVerify = true;

            bool bResult = false;
            try
            {
                if (verifyFlash(this.hexFile))
                {
                    bResult = true;
                }
            }
            catch (Exception exc)
            {
                // Here an exception is appended to errors instead of being shown in a message box
                // as in the other worker loops.
                errors += exc.Message;
            }

            this.loopIsRunningVerify = false;

            //represent results
            if (bResult)
            {
                //enrichar finish event
                if (this.OnFinishedVerify != null)
                {
                    this.OnFinishedVerify(true);
                }
            }
            else
            {
                //estrichar negative result of a finish event
                if (this.OnFinishedVerify != null)
                {
                    this.OnFinishedVerify(false);
                }
            }
        }



        /// <summary>
        /// A structure for holding the target AVR's information.
        /// </summary>
        public struct AvrBootloaderInfo
        {
            /// <summary>
            /// getting what type of device is connected
            /// </summary>
            public byte DeviceType;

            /// <summary>
            /// Gets if target device autoincrements
            /// </summary>
            public bool Autoincrement;

            /// <summary>
            /// Gets device page buffer size
            /// </summary>
            public int PageSize;

            /// <summary>
            /// Gets devices writing block size
            /// </summary>
            public int BlockSize;

            /// <summary>
            /// Gets target's read flash memory in bytecode
            /// </summary>
            public byte[] FlashContentRead;

            /// <summary>
            /// Gets target's read EEPROM memory in bytecode
            /// </summary>
            public byte[] EepromContentRead;

            /// <summary>
            /// flash size in bytes
            /// </summary>
            public int FlashSize;

            /// <summary>
            /// name of device for which will be programmed target device name is gathered automagically
            /// </summary>
            public string AVRname;

            /// <summary>
            /// Size of eeprom in bytes
            /// </summary>
            public int EepromSize;
        }
    }
}
