/*
 * Runs a serial-port firmware upgrade of a USB-connected controller from a WinForms window. The
 * combo box lists scanned controllers as "PORT (serial)" and can also list bare serial port names.
 * The Upgrade button reads the port and serial number from that text, picks a hex file by
 * serial-number prefix or from the manual path, and hands it to a FirmwareUpgrader. The upgrader
 * runs connect, write and verify as background loops; each completion handler unsubscribes itself,
 * moves onto the UI thread with Invoke, and starts the next stage or restores the controls. Timers
 * copy the upgrader's percentage to the progress bar, blink a warning label and rescan devices
 * after Windows device-change messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Threading;
using UsbConnectivityChecker;
using STEPPER_COMMON;



namespace FIRMWARE
{   public partial class FormFwUpgrade : Form
    {
        public List<UsbInfo> connectedControllerDataList;
        public int connectedControllerCount=0;

        /// <summary>
        /// Vertical pixels taken away in verbose mode: the form shrinks by this amount and the
        /// progress label, bar and warning label move up by the same amount, so the progress bar at
        /// y=251 ends up at y=29.
        /// </summary>
        const int offset = 222;
        /// <summary>
        /// When true, FormFwUpgrade_Load starts the upgrade at once, and the form disposes itself
        /// when the upgrade finishes and on most early errors in btnEnterFW_Click.
        /// </summary>
        bool verbose = false;
        /// <summary>
        /// Also chooses the instruction text without the "select controller" step, and makes
        /// onFinishedVerifyNormal dispose the form after the upgrade.
        /// </summary>
        bool bHideUnusedControllersInList = false;
        /// <summary>
        /// Chooses the instruction texts that ask the user to hold the hardware upgrade button.
        /// </summary>
        bool bShowFwButtonText = false;
        WattPilotController.FormHelp fHelp = new WattPilotController.FormHelp();
        /// <summary>
        /// Adds bare port names to the list, and lets btnEnterFW_Click use combo text with no space
        /// in it as the port name.
        /// </summary>
        bool bShowAllSerialPorts = false;
        /// <summary>
        /// refreshDeviceList writes this controller's port and serial number into the combo text
        /// only when its portName is not null.
        /// </summary>
        UsbInfo forcedUpgradeInfo= new UsbInfo();
        /// <summary>
        /// Set by WndProc and consumed by timerRescanControllers_Tick, so the device rescan runs
        /// from a timer and not inside message handling.
        /// </summary>
        bool bRescanControllersNeeded=false;
			
        /// <summary>
        /// Created on the first Upgrade click for the chosen port and then kept; later clicks only
        /// change its comPortName.
        /// </summary>
        FirmwareUpgrader fwUpgrader;
        /// <summary>
        /// Used only by generateHugeHex.
        /// </summary>
        string hexFile;
		/// <summary>
		/// Path of the hex file last loaded into the upgrader; writeNormalFirmware shows its file
		/// name while writing.
		/// </summary>
		string hexPath="";
        /// <summary>
        /// Result of checkFwButtonNeeded for the current run; it decides whether the connect
        /// messages ask the user to hold and release the hardware button.
        /// </summary>
        bool isFWButtonNeeded=false;
        /// <summary>
        /// Progress on a 0..1000 scale, matching progressBar.Maximum. timerFlashCounter_Tick writes
        /// it and timerProgress_Tick copies it to the bar.
        /// </summary>
        int progress = 0;
        /// <summary>
        /// With every flag left false, the full list is shown and the instructions include the
        /// select step.
        /// </summary>
        public FormFwUpgrade()
        {
            InitializeComponent();
            activateControls();
        }
        /// <summary>
        /// In verbose mode, passes false and the form's Controls to VisibleControls, then shows
        /// only the progress label, bar and warning label, moved up by offset.
        /// </summary>
        public FormFwUpgrade(UsbInfo controller,bool verboseMode,bool showOnlyDedicatedControllerInList,bool showFwButton, bool showAllSerialPorts)
        {
            InitializeComponent();

            if (verboseMode == true)
            {
                verbose = true;
                D_FUNCTIONS.D_CONTROLS.VisibleControls(false, Controls);
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - offset);
                labelProgress.Location = new System.Drawing.Point(labelProgress.Location.X, labelProgress.Location.Y - offset);
                progressBar.Location = new System.Drawing.Point(progressBar.Location.X, progressBar.Location.Y - offset);
                labelWarning.Location = new System.Drawing.Point(labelWarning.Location.X, labelWarning.Location.Y - offset);
                labelVerbose.Location = new System.Drawing.Point(9, 30);
                labelProgress.Visible = true;
                progressBar.Visible = true;
                labelWarning.Visible = true;
            }
            forcedUpgradeInfo = controller;
            // When true, refreshDeviceList clears the scanned list, and only the text of the passed
            // controller remains.
            bHideUnusedControllersInList = showOnlyDedicatedControllerInList;
            bShowFwButtonText = showFwButton;
            bShowAllSerialPorts = showAllSerialPorts;
            // Must run after the flags above are stored, because it chooses the instruction text
            // from them.
            activateControls();
        }
       
        /// <summary>
        /// Opens a new help form on each click.
        /// </summary>
        private void btnHelpImage_Click(object sender, EventArgs e)
        {
            WattPilotController.FormHelp f = new WattPilotController.FormHelp();
            f.Show();
        }
        /// <summary>
        /// Wraps the UI changes in Invoke so both worker-thread callbacks and UI code can call it.
        /// Enabling starts timerWarning, which toggles the label every 600 ms; disabling stops the
        /// timer and clears and hides the label.
        /// </summary>
        private void DelegateFlashWarning(bool enabled)
        {
            this.Invoke(new EventHandler(delegate
            {
                if (enabled == true)
                {
                    labelWarning.Text = "Don't disconnect USB cable!";
                    labelWarning.Visible = true;
                    timerWarning.Enabled = true;
                    timerWarning.Enabled = true;
                }
                else
                {
                    timerWarning.Enabled = false;
                    timerWarning.Enabled = false;
                    labelWarning.Text = "";
                    labelWarning.Visible = false;
                }
            }));
        }
        /// <summary>
        /// Sends "v" and a carriage return at 38400 baud, 8N1, waits 20 ms, and reads every
        /// buffered byte as a char. A reply with '?' gives false. A reply of three characters or
        /// fewer gives true. A longer reply has its leading 'v's trimmed and is parsed as an int,
        /// and a value above 7 gives false. For example, "v123" parses to 123 and gives false,
        /// "vv9" has only three characters and gives true, and a reply that does not parse leaves
        /// ver at 0 and gives true. Any exception, such as a port that won't open, also gives true.
        /// </summary>
        bool checkFwButtonNeeded(string PortName)
        {
            string Readed = "";
            try
            {
                SerialPort checkVerPort = new SerialPort(PortName, 38400, Parity.None, 8, StopBits.One);
                checkVerPort.Open();
                checkVerPort.Write("v" + (char)13);
                System.Threading.Thread.Sleep(20);
                
                while (checkVerPort.BytesToRead > 0)
                {
                    Readed += (char)checkVerPort.ReadByte();
                }
                checkVerPort.Dispose();
                if (Readed.Contains('?')==true)
                    return false;
                if (Readed.Length < 3)
                {
                    return true;
                }
                else
                    if (Readed.Length > 3)
                        Readed = Readed.TrimStart(new [] { 'v' });
                    else
                        return true;
                int ver=0;
                try
                {
                    ver=int.Parse (Readed);
                } catch {}
                if (ver > 7)
                    return false;
            }
            catch
            { }
            return true;
        }
        /// <summary>
        /// Sets the instruction text from the two flags, enables the inputs again and restores the
        /// button caption. In each LinkArea the start is the character index of the link: 161 is
        /// where the 25-character controller-box phrase begins in step 2 of the short text. The
        /// text with the extra 53-character "Select controller" line moves that phrase to 214.
        /// Clicking the link opens the help form.
        /// </summary>
        void activateControls()
        {
            if (bHideUnusedControllersInList == true)
            {

                if (bShowFwButtonText==true)
                {
                    linkLabelMain.Text = "In order to update controller's firmware follow these instructions:\r\n" +
                        "\r\n" +
                        "1. Click \"Upgrade Firmware\" button below;\r\n" +
                        "2. Press and hold \"Firmware upgrade\" button on Watt Pilot controller box\r\n    until this text dissappears.";
                    linkLabelMain.LinkArea = new LinkArea(161, 25);
                }
                else
                {
                    linkLabelMain.Text = "In order to update controller's firmware follow these instructions:\r\n" +
                        "\r\n" +
                        "1. Click \"Upgrade Firmware\" button to start upgrading process.";
                    // This start index lies past the end of the text.
                    linkLabelMain.LinkArea = new LinkArea(1000, 25);
                }

            }
            else
            {
                if (bShowFwButtonText==true)
                {
                    linkLabelMain.Text = "In order to update controller's firmware follow these instructions:\r\n" +
                        "\r\n" +
                        "1. Select controller to update from the list above;\r\n" +
                        "2. Click \"Upgrade Firmware\" button below;\r\n" +
                        "3. Press and hold \"Firmware upgrade\" button on Watt Pilot controller box\r\n    until this text dissappears.";
                    linkLabelMain.LinkArea = new LinkArea(214, 25);
                }
                else
                {
                    linkLabelMain.Text = "In order to update controller's firmware follow these instructions:\r\n" +
                     "\r\n" +
                     "1. Select controller to update from the list above;\r\n" +
                     "2. Click \"Upgrade Firmware\" button to start upgrading process.";
                    linkLabelMain.LinkArea = new LinkArea(1000, 25);
                }
            }
            btnEnterFW.Text = "Upgrade Firmware";
            comboBoxComPorts.Enabled = true;
            btnRescanCom.Enabled = true;
            textPath.Enabled = true;
            checkBoxManualHexFile.Enabled = true;
            // Runs last so the checkbox decides the final Enabled state of the browse button, path
            // label and path box; textPath is disabled again here when the box is unchecked.
            checkBoxManualHexFile_CheckedChanged(this, new EventArgs());
        }
        /// <summary>
        /// Locks every input while an upgrade runs. btnEnterFW_Click enables btnEnterFW again
        /// afterwards so it can act as Cancel.
        /// </summary>
        void deactivateControls()
        {
            comboBoxComPorts.Enabled = false;
            btnRescanCom.Enabled = false;
            btnBrowse.Enabled = false;
            btnEnterFW.Enabled = false;
            labelPath.Enabled = false;
            textPath.Enabled = false;
            checkBoxManualHexFile.Enabled = false;
        }
        /// <summary>
        /// Last stage. It unsubscribes first because fwUpgrader is reused by later clicks, and a
        /// handler left attached would fire again on the next run. On success it leaves upgrade
        /// mode and sets progress to 1000. In every case it closes the upgrader, stops the warning
        /// and counter and restores the controls. In verbose or dedicated mode it then disposes the
        /// form.
        /// </summary>
        void onFinishedVerifyNormal(bool status)
        {
            fwUpgrader.OnFinishedVerify -= onFinishedVerifyNormal;
            this.Invoke(new EventHandler(delegate
            {
                if (status == true)
                {
                    if (fwUpgrader.exitFirmwareUpgradeMode() == true)
                    {
                        progress = 1000;
                        labelProgress.Text += "Upgrade successfull.";
                        MessageBox.Show("Firmware upgrade was successfull!", "Firmware upgrade complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        labelProgress.Text = "";
                    }
                    else
                    {
                        labelProgress.Text = "Error. Try upgrading again.";
                        MessageBox.Show(fwUpgrader.Errors);
                    }
                }
                else
                {
                    labelProgress.Text = "Error verifying. Try upgrading again.";
                    MessageBox.Show(fwUpgrader.Errors);
                }
                fwUpgrader.CloseUpgrader();
                DelegateFlashWarning(false);
                timerFlashCounter.Enabled = false;
                timerFlashCounter.Enabled = false;
                activateControls();
                if (verbose == true || bHideUnusedControllersInList==true)  
                        Dispose();
            }));
        }
        /// <summary>
        /// Called on the UI thread from onFinishedWriteNormal. It subscribes before starting the
        /// verify loop so the completion event has a handler. If the loop will not start, it
        /// detaches the handler, closes the upgrader and restores the controls.
        /// </summary>
        void verifyNormalFirmware()
        {
            // Stops percentage polling between write and verify; it restarts once verification is
            // running.
            timerFlashCounter.Enabled = false;
            try
            {
                fwUpgrader.OnFinishedVerify += onFinishedVerifyNormal;
                if (fwUpgrader.StartVerifyFlashLoop() == true)
                {
                    labelProgress.Text += "Verifying...";
                    timerFlashCounter.Enabled = true;
                }
                else
                {
                    fwUpgrader.OnFinishedVerify -= onFinishedVerifyNormal;
                    MessageBox.Show(fwUpgrader.Errors, "Error:");
                    labelProgress.Text = "Failed to verify firmware..\r\n";
                    fwUpgrader.CloseUpgrader();
                    DelegateFlashWarning(false);
                    activateControls();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error while writing firmware:");
            }
        }
        /// <summary>
        /// Runs on the upgrader's callback. Success goes on to verification; failure closes the
        /// upgrader and gives control back to the user.
        /// </summary>
        void onFinishedWriteNormal(bool status)
        {
            fwUpgrader.OnFinishedWrite -= onFinishedWriteNormal;
            this.Invoke(new EventHandler(delegate
            {
                timerFlashCounter.Enabled = false;
                timerFlashCounter.Enabled = false;
                if (status == true)
                    verifyNormalFirmware();
                else
                {
               
                    labelProgress.Text = "Error while writing firmware.";
                    fwUpgrader.CloseUpgrader();
                    DelegateFlashWarning(false);
                    activateControls();
                }
            }));
        }
        /// <summary>
        /// Second stage, reached only after a successful connect. It starts the background write
        /// and begins polling progress.
        /// </summary>
        void writeNormalFirmware()
        {
            try
            {
                fwUpgrader.OnFinishedWrite += onFinishedWriteNormal;
                if (fwUpgrader.StartWriteFlashLoop() == true)
                {
                    labelProgress.Text += "Writing..";
                    try
                    {
                        // Substring keeps the last backslash, so a path such as "C:\fw\a.hex"
                        // shows "\a.hex". A path with no backslash makes Substring throw, and the
                        // empty catch lets writing go on without this line.
                        linkLabelMain.Text += "\r\nWriting .." + hexPath.Substring(hexPath.LastIndexOf('\\')) + ".";
                        linkLabelMain.LinkArea=new LinkArea (1000,25);

                    }
                    catch { }
                    timerFlashCounter.Enabled = true;
                }
                else
                {
                    fwUpgrader.OnFinishedWrite -= onFinishedWriteNormal;
                    MessageBox.Show(fwUpgrader.Errors, "Firmware upgrader error:");
                    fwUpgrader.CloseUpgrader();
                    DelegateFlashWarning(false);
                    activateControls();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error writing firmware:");
                try
                {
                    activateControls();
                    fwUpgrader.CloseUpgrader();
                    DelegateFlashWarning(false);
                }
                catch { }
            }           
        }
        /// <summary>
        /// First-stage completion. On success it tells the user to release the hardware button, if
        /// the probe said one was needed, and starts the write. On failure it restores the controls
        /// and shows recovery steps, one phrase of which links to the help form.
        /// </summary>
        void onFinishedConnectNormal(bool status)
        {
            fwUpgrader.OnFinishedConnect -= onFinishedConnectNormal;
            this.Invoke(new EventHandler(delegate
            {
                timerFlashCounter.Enabled = false;
                if (status == true)
                {
                    if (isFWButtonNeeded == true)
                    {
                        linkLabelMain.Text = "Connected..\r\n" +
                        "Please release \"Firmware upgrade\" button on controller box..\r\n";
                        linkLabelMain.LinkArea = new LinkArea(1000, 25);
                    }
                    writeNormalFirmware();
                }
                else
                {
                    activateControls();
                    linkLabelMain.Text = "Failed to enter into firmware upgrade mode. Try this:\r\n" +
                      "1. Turn off controller;\r\n" +
                    "2. Switch it on again while pressing \"Firmware upgrade\" button in front panel;\r\n" +
                    "3. Press \"Upgrade Firmware\" button below again.";
                    linkLabelMain.LinkArea = new LinkArea(145, 12);
                    // Repaints at once so the new instructions appear before anything else runs on
                    // the UI thread.
                    this.Refresh();
                    labelProgress.Text = "Could not connect. Please retry.";
                    DelegateFlashWarning(false);
                }
            }));
        }
        /// <summary>
        /// Starts an upgrade when the upgrader's threads are idle and cancels one when they are
        /// running. The port is the combo text before the first space, so "COM3 (4ATT01)" gives
        /// "COM3"; names of three characters or fewer are rejected. When all ports are listed and
        /// the text has no space, the whole text is used. If the upgrader is already connected but
        /// idle, the click does nothing.
        /// </summary>
        public void btnEnterFW_Click(object sender, EventArgs e)
        {
            progress = 0;
            this.Refresh();
            string port = "";
            string serialNumber = "";

            // Kept because the port is parsed again below for an existing upgrader, which may now
            // point at a different port.
            string idPort = comboBoxComPorts.Text;

            if (fwUpgrader == null)
            {
                if (comboBoxComPorts.Text.Contains(' ') == true)
                {
                    port = comboBoxComPorts.Text.Substring(0, comboBoxComPorts.Text.IndexOf(' '));
                }
                if ((bShowAllSerialPorts==true)&&(port.Length<=3))
                {
                    port = idPort;
                }
                if (port.Length > 3)
                {
                    fwUpgrader = new FirmwareUpgrader(port);
                }
                else
                {
                    MessageBox.Show("Incorrect com port.", "Error:");
                    return;
                }
            }

            if (fwUpgrader.IsRunningThreads == false)
            {

                // Builds the port name again so a reused upgrader gets the port selected now
                // through comPortName.
                if (fwUpgrader.IsConnected == false)
                {
                    port = "";
                    if (comboBoxComPorts.Text.Contains(' ') == true)
                    {
                        port = idPort.Substring(0, idPort.IndexOf(' '));
                    }
                    if ((bShowAllSerialPorts == true) && (port.Length <= 3))
                    {
                        port = idPort;
                    }
                    if (port.Length > 3)
                    {
                        if (fwUpgrader == null)
                        {
                            fwUpgrader = new FirmwareUpgrader(port);
                        }
                        else
                        {
                            fwUpgrader.comPortName = port;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Incorrect com port.", "Error:");
                        if (verbose)
                            Dispose();
                        return;
                    }


                    string fileSelected = "";
					// A manually chosen file skips serial-number parsing, so serialNumber stays
					// empty.
					if (checkBoxManualHexFile.Checked)
                    {
                        fileSelected = textPath.Text;
                    }
                    else
                    {
                        try
                        {
                            // The serial number is the text between the first '(' and the first
                            // ')', as updateControllerList formats it; "COM3 (4ATT01)" gives
                            // "4ATT01". If either bracket is missing, or they are in the wrong
                            // order, serialNumber stays empty and is rejected as too short.
                            if ((comboBoxComPorts.Text.Contains('(')) & (comboBoxComPorts.Text.Contains(')')))
                            {
                                if (comboBoxComPorts.Text.IndexOf('(') < comboBoxComPorts.Text.IndexOf(')'))
                                {
                                    serialNumber = comboBoxComPorts.Text.Substring(comboBoxComPorts.Text.IndexOf('(') + 1, comboBoxComPorts.Text.IndexOf(')') - comboBoxComPorts.Text.IndexOf('(') - 1);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "Error:");
                            if (verbose)
                                Dispose();
                            return;
                        }
                        string[] files;
                        // Serial numbers of three or more characters select a file from the
                        // Firmware folder under the startup path. The first file in GetFiles order
                        // whose path contains the matching "Firmware <prefix>" text is used. 1MOT,
                        // 1MRS and 24ST share one file, and 6ATT uses "Firmware 6ATT_5ATT", which
                        // the 5ATT search does not match. Any other prefix is rejected.
                        if (serialNumber.Length > 2)
                        {
                            try
                            {
                                files = System.IO.Directory.GetFiles(Application.StartupPath + "\\Firmware\\", "*.hex");
                                if (files.Count() < 1)
                                {
                                    MessageBox.Show("No firmware files found in installation directory!", "Error");
                                    if (verbose)
                                        Dispose();
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error:");
                                if (verbose)
                                    Dispose();
                                return;
                            }
                            if (serialNumber.StartsWith("4ATT"))
                            {
                                foreach (string file in files)
                                {
                                    if (file.Contains("Firmware 4ATT"))
                                    {
                                        fileSelected = file;
                                        break;
                                    }
                                }
                                if (fileSelected == "")
                                {
                                    MessageBox.Show("File \"Firmware 4ATT*.hex\" is not found in installation directory.", "Error");
                                    if (verbose)
                                        Dispose();
                                    return;
                                }
                            }
                            else
                                if (serialNumber.StartsWith("5ATT"))
                                {
                                    foreach (string file in files)
                                    {
                                        if (file.Contains("Firmware 5ATT"))
                                        {
                                            fileSelected = file;
                                            break;
                                        }
                                    }
                                    if (fileSelected == "")
                                    {
                                        MessageBox.Show("File \"Firmware 5ATT*.hex\" is not found in installation directory.", "Error");
                                        if (verbose)
                                            Dispose();
                                        return;
                                    }
                                }
                                else
                                    if (serialNumber.StartsWith("1MOT")||serialNumber.StartsWith("1MRS")||serialNumber.StartsWith("24ST"))
                                    {
                                        foreach (string file in files)
                                        {
                                            if (file.Contains("Firmware 1MOT"))
                                            {
                                                fileSelected = file;
                                                break;
                                            }
                                        }
                                        if (fileSelected == "")
                                        {
                                            MessageBox.Show("File \"Firmware 1MOT*.hex\" is not found in installation directory.", "Error");
                                            if (verbose)
                                                Dispose();
                                            return;
                                        }
                                    }
                                    else
                                        if (serialNumber.StartsWith("6ATT"))
                                        {
                                            foreach (string file in files)
                                            {
                                                if (file.Contains("Firmware 6ATT_5ATT"))
                                                {
                                                    fileSelected = file;
                                                    break;
                                                }
                                            }
                                            if (fileSelected == "")
                                            {
                                                MessageBox.Show("File \"Firmware 6ATT_5ATT*.hex\" is not found in installation directory.", "Error");
                                                if (verbose)
                                                    Dispose();
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            MessageBox.Show("Serial number (" + serialNumber + ") is incorrect.", "Error");
                                            if (verbose)
                                                Dispose();
                                            return;
                                        }

                        }
                        else
                        {
                            MessageBox.Show("Serial number is too short.", "Error");
                            if (verbose)
                                Dispose();
                            return;
                        }
                    }
                    try
                    {
                        // The whole file is read as text and handed to the upgrader. hexPath
                        // changes only when the read succeeds.
                        fwUpgrader.hexFile = System.IO.File.ReadAllText(fileSelected);
                        this.hexPath = fileSelected;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Hex file is corrupt or invalid: " + ex.Message, "Error:");
                        if (verbose)
                            Dispose();
                        return;
                    }
                    fwUpgrader.setConnectionTimeOut(60);
                    comboBoxComPorts.Enabled = false;
            
                    // Subscribes before the connect loop starts, so the loop's completion reaches
                    // onFinishedConnectNormal.
                    fwUpgrader.OnFinishedConnect += onFinishedConnectNormal;
                    // Probes the port with its own SerialPort, which is disposed before
                    // startConnectLoop runs.
                    isFWButtonNeeded = checkFwButtonNeeded(port);
                    if (verbose == true)
                        this.Text += " " + serialNumber;
                    if (fwUpgrader.startConnectLoop() == true)
                    {
                        if (isFWButtonNeeded == true)
                        {
                            linkLabelMain.Text = "Connecting, waiting for user button press..\r\n\r\n" +
                           "1. Press and hold \"Firmware upgrade\" button on Watt Pilot controller box;\r\n" +
                           "2. Hold that button pressed until instructed to release by next message..";
                            linkLabelMain.LinkArea = new LinkArea(94, 25);
                            if(verbose==false)
                                labelProgress.Text = "Waiting for button press..";
                        }
                        else
                        {
                            linkLabelMain.Text = "Connecting..";
                            linkLabelMain.LinkArea = new LinkArea(1000, 25);
                            labelProgress.Text = "Connecting..";
                        }
                        // deactivateControls disables btnEnterFW too; it is then enabled again
                        // with the caption "Cancel" so the next click takes the cancel branch
                        // below.
                        timerFlashCounter.Enabled = true;
                        deactivateControls();
                        btnEnterFW.Text = "Cancel";
                        DelegateFlashWarning(true);
                        btnEnterFW.Enabled = true;
                        timerFlashCounter.Enabled = true;
                    }
                    else
                    {
                        // Detaches the handler, because the connect loop never started and the
                        // subscription would otherwise carry over to the next attempt.
                        fwUpgrader.OnFinishedConnect-=onFinishedConnectNormal;
                        MessageBox.Show("Failed to enter into firmware upgrade mode.\r\nTry this:\r\n1. Turn off controller\r\n2. Switch it on again while pressing firmware upgrade button in front panel\r\n3. Press \"Upgrade firmware\" button again.", "Error while connecting:");
                        activateControls();  
                    }

                }
            }
            else
            {


                // Detaches all three stage handlers before closing, so no late completion runs UI
                // code for a cancelled upgrade.
                fwUpgrader.OnFinishedWrite -= onFinishedWriteNormal;
                fwUpgrader.OnFinishedConnect -= onFinishedConnectNormal;
                fwUpgrader.OnFinishedVerify -= onFinishedVerifyNormal;
                timerFlashCounter.Enabled = false;
                timerFlashCounter.Enabled = false;
                fwUpgrader.CloseUpgrader();
                DelegateFlashWarning(false);
              
                comboBoxComPorts.Enabled = true;
				activateControls();
            }
        }
        /// <summary>
        /// The list has to be filled before the automatic verbose click, because btnEnterFW_Click
        /// reads the combo text.
        /// </summary>
        private void FormFwUpgrade_Load(object sender, EventArgs e)
        {
            refreshDeviceList();
            if (verbose == true)
                btnEnterFW_Click(this, new EventArgs());
        }
        /// <summary>
        /// Upgrade stays disabled unless at least one entry is listed. Controller entries use the
        /// "port (serial)" form that btnEnterFW_Click parses. Each bare port name is inserted at
        /// index 0, so those names come before the controllers in reverse GetPortNames order, and
        /// the first entry is selected.
        /// </summary>
        private void updateControllerList(bool addSimplePorts)
        {
            comboBoxComPorts.Items.Clear();
            comboBoxComPorts.Text = "";
            btnEnterFW.Enabled = false;
            UsbConnectivityChecker.ControllerConnectivityChecker checker = new ControllerConnectivityChecker();
            
            checker.RescanConnectedCPAll();
            if (checker.ConnectedControllerList.Count > 0)
            {
                foreach (UsbInfo info in checker.ConnectedControllerList)
                {
                    comboBoxComPorts.Items.Add(info.portName + " (" + info.serialNumber + ")");
                   
                }
            }
            if (addSimplePorts == true)
            {
                var portNames = SerialPort.GetPortNames();
                foreach (var portName in portNames)
                {
                    comboBoxComPorts.Items.Insert(0, portName);
                }
            }
            if (comboBoxComPorts.Items.Count > 0)
            {
                comboBoxComPorts.SelectedIndex = 0;
                btnEnterFW.Enabled = true;
            }
        }
        /// <summary>
        /// Decodes a chosen hex file into a memsize-byte buffer, fills its last byteCount bytes
        /// with characterToFill, and writes the whole buffer out again as hex. With memsize 1000
        /// and byteCount 100, indices 900..999 are filled. Cancelling either dialog returns without
        /// writing.
        /// </summary>
        public void generateHugeHex(int memsize,int byteCount, byte characterToFill)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            OpenFileDialog openDialog = new OpenFileDialog();
            IntelHexDecoder decoder = new IntelHexDecoder(memsize);
            openDialog.Filter = "Hex file|*.hex|All|*.*";
            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    hexFile = System.IO.File.ReadAllText(openDialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            }
            else
            {
                return;
            }
            decoder.Decode(hexFile);
         
            saveDialog.Filter = "*.hex|*.hex";
            saveDialog.AddExtension = true;
           
            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                // The writer replaces an existing file.
                StreamWriter sw = new StreamWriter(saveDialog.FileName, false);
                for (int i = decoder.data.Length - byteCount; i < decoder.data.Length; i++)
                {
                    decoder.data[i] = characterToFill;
                }
                IntelHexEncoder encoder = new IntelHexEncoder();
                sw.Write(encoder.Encode(decoder.data));
                sw.Close();
            }
        }
        /// <summary>
        /// Blinks the warning every 600 ms while DelegateFlashWarning(true) has the timer running.
        /// </summary>
        private void timerWarning_Tick(object sender, EventArgs e)
        {
            labelWarning.Visible = !labelWarning.Visible;
        }
        /// <summary>
        /// Turns the upgrader's percentage into the bar's 0..1000 scale every 300 ms, so 45 percent
        /// becomes 450.
        /// </summary>
        private void timerFlashCounter_Tick(object sender, EventArgs e)
        {
            progress = fwUpgrader.getPercentDone()*10;
        }
        /// <summary>
        /// Always enabled by the designer, so it copies progress to the bar even when no upgrade
        /// runs. Values above 1000 are clamped, so 105 percent (1050) shows as 1000.
        /// </summary>
        private void timerProgress_Tick(object sender, EventArgs e)
        {
            if (progress > 1000)
                progress = 1000;
            progressBar.Value = progress;
        }
        /// <summary>
        /// Refuses to close while the upgrader's threads run; otherwise closes the upgrader so it
        /// releases its resources before the form goes away.
        /// </summary>
        private void FormFwUpgrade_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (fwUpgrader != null)
            {
            if (fwUpgrader.IsRunningThreads == true)
            {
                    e.Cancel = true;
                    MessageBox.Show("Please wait until upgrade is done.");
                
            }
                else
                {
            fwUpgrader.CloseUpgrader();
                }
            }
        }
        /// <summary>
        /// FilterIndex counts from 1. A 4ATT or 5ATT entry in the combo text preselects the
        /// matching file filter; anything else shows all hex files.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "Firmware for controllers with s\\n 4ATT (*4ATT*.hex)|*4ATT*.hex|Firmware for controllers with s\\n 5ATT (*5ATT*.hex)|*5ATT*.hex|All hex files (*.hex)|*.hex";
            if (comboBoxComPorts.Text.Contains("4ATT"))
                openDialog.FilterIndex = 1;
            else
                if (comboBoxComPorts.Text.Contains("5ATT"))
                    openDialog.FilterIndex = 2;
                else
                    openDialog.FilterIndex = 3;
            if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textPath.Text = openDialog.FileName;
            }
        }
        private void checkBoxManualHexFile_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxManualHexFile.Checked)
            {
                btnBrowse.Enabled = true;
                labelPath.Enabled = true;
                textPath.Enabled = true;
            }
            else
            {
                btnBrowse.Enabled = false;
                labelPath.Enabled = false;
                textPath.Enabled = false;
            }
        }
        /// <summary>
        /// Scans controllers, and bare ports too when that flag is set. In dedicated mode the
        /// scanned entries are then removed, and only the forced controller's text stays, in the
        /// same "port (serial)" form the Upgrade click parses.
        /// </summary>
        private void refreshDeviceList()
        {

            if (bShowAllSerialPorts == false)
                updateControllerList(false);
            else
                updateControllerList(true);

            if (bHideUnusedControllersInList == true)
                comboBoxComPorts.Items.Clear();
            if (forcedUpgradeInfo.portName != null)
            {
                comboBoxComPorts.Text = forcedUpgradeInfo.portName + " (" + forcedUpgradeInfo.serialNumber + ")";
            }
        }





        /// <summary>
        /// Reruns the same scan that runs on load and after device changes.
        /// </summary>
        private void btnRescanCom_Click(object sender, EventArgs e)
        {
            refreshDeviceList();
     }
        /// <summary>
        /// Uses the standard Windows device-change message and its arrival and removal-complete
        /// codes. It only sets a flag, and timerRescanControllers does the rescan later. Every
        /// message is still passed to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                const int WM_DEVICECHANGE = 0x0219;
                const int DBT_DEVICEARRIVAL = 0x8000;
                const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
                if (m.Msg == WM_DEVICECHANGE)
                {
                    int wparam = m.WParam.ToInt32();

                    if (wparam == DBT_DEVICEARRIVAL)
                    {

                        bRescanControllersNeeded = true;
                    }
                    if (wparam == DBT_DEVICEREMOVECOMPLETE)
                    {
                        bRescanControllersNeeded = true;
                    }
                }
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error:");
            }
        }
        /// <summary>
        /// Each link opens the same help form, whatever instruction text is shown.
        /// </summary>
        private void linkLabelMain_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            WattPilotController.FormHelp f = new WattPilotController.FormHelp();
            f.Show();
        }
        /// <summary>
        /// Polls every 201 ms. The flag is cleared before the rescan, so a device change that
        /// arrives during refreshDeviceList sets it again and triggers one more rescan on a later
        /// tick.
        /// </summary>
        private void timerRescanControllers_Tick(object sender, EventArgs e)
        {
            if (bRescanControllersNeeded==false)
                return;
            timerRescanControllers.Enabled = false;
            bRescanControllersNeeded = false;
            refreshDeviceList();
            timerRescanControllers.Enabled = true;
        }


    }
}
