/*
 * Lists the attached USB devices, opens one device window per selected device, and keeps both in
 * step with plug and unplug events. WndProc only raises a flag on device-change messages, and the
 * rescan timer later rebuilds the list and closes windows whose port has gone. Row i of the list
 * view always comes from ccc.ConnectedControllerList[i], and Connect, the double-click handler and
 * updateStatus rely on that alignment. While device windows are open, closing the selector only
 * hides it; a background thread waits on a named event to show it again.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using System.Diagnostics;
using System.Threading;

using System.Management;

namespace FormDeviceSelector
{
	public partial class FormDeviceSelector : Form
	{
		
		public struct DeviceSelectorSettings
		{
			public string AppLocation { get; set; }
			public string SerialNumber { get; set; }
			public string ControlerName { get; set; }
		}

		/// <summary>
		/// One persisted name-per-serial entry; a list of these is written to and read from
		/// Names.xml in the settings directory.
		/// </summary>
		public struct ini_ControllerNameItem { 
			public string serialNumber;
			public string name;
		}

		/// <summary>
		/// Name of a system-wide event, so a Set on an event of this name from any process restores
		/// this window through loopWaiter.
		/// </summary>
		public const string const_WindowRestoreEvent = "Watt Pilot Window Restore";

        //Path
        public static string HELP_FILE_PATH = Application.StartupPath + "\\User Manual.pdf";
        private string PATH_CONTROLLERNAMES_DIRECTORY = D_FUNCTIONS.D_APPINFO.GetAllUsersAppDataPath + "\\Settings\\";
		private const string PATH_CONTROLLERNAMES_FILENAME = "Names.xml";

        //Objects
        public static EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, const_WindowRestoreEvent);

        /// <summary>
        /// Set by the "-verDebug" command-line argument; shows the hidden Firmware Tools and
        /// Virtual buttons and is passed on to each device window.
        /// </summary>
        private bool isVersionForDebug = false;
		/// <summary>
		/// Device windows currently open, matched to devices by port name; while it is non-empty,
		/// closing the selector only hides it.
		/// </summary>
		private List<IUscForm> List_FormsList = new List<IUscForm>();

        /// <summary>
        /// ccc.ConnectedControllerList is refreshed only by updateControllerList, and its order
        /// defines the row order of the list view.
        /// </summary>
        private UsbConnectivityChecker.ControllerConnectivityChecker ccc = new UsbConnectivityChecker.ControllerConnectivityChecker();
        /// <summary>
        /// Written by WndProc and read and cleared by the rescan timer, so a burst of device
        /// messages leads to a single rescan.
        /// </summary>
        bool _IO_bRescanControllersNeeded = false;

		Thread threadWaiter;
		bool threadIsNeeded = true;

		
		public FormDeviceSelector(string captionText)
		{
			InitializeComponent();
			this.Text = captionText;
			this.Icon = ResourcesGlobal.ResourcesGlobal.IcoMain;
			// The waiter thread is started once here and ends after threadIsNeeded is cleared and
			// waitHandle is set, as Dispose does.
			threadWaiter = new Thread(loopWaiter);
			threadWaiter.Start();
		}


		/// <summary>
		/// Blocks on the named event and, each time it is signalled, brings the selector back on
		/// the UI thread through Invoke. The flag is checked again after waking because Dispose
		/// sets the event only to release this thread.
		/// </summary>
		private void loopWaiter() { 
			while(threadIsNeeded) { 
				waitHandle.WaitOne();
				if(!threadIsNeeded) { 
					waitHandle.Close();
					return;
				}
				Invoke( new EventHandler(delegate
				{
					this.Show();
					this.WindowState = FormWindowState.Normal;
					this.Activate();
				}));
			}
		}

		private void FormDeviceSelector_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Open device windows still report to this form through their closing and rename
			// events, so it is hidden and kept instead of closed.
			if (List_FormsList.Count > 0)
			{
				e.Cancel = true;
				this.Hide();
			}
			else {
				// The waiter thread notices this flag only after the next signal on waitHandle,
				// which Dispose sends.
				threadIsNeeded = false;
			}
		}


		#region FUNCTIONS

		/// <summary>
		/// Replaces the saved name for a serial number by removing the first matching entry and
		/// appending the new one, then rewrites the whole file.
		/// </summary>
		private void SaveControllerNameToIni(ini_ControllerNameItem controller) { 
			List<ini_ControllerNameItem> obj = LoadControllerNamesFromIni();
			if(obj != null ) { 
				int i = 0;
				foreach(var item in obj) { 
					if(item.serialNumber == controller.serialNumber) { 
						obj.RemoveAt(i);
						// Breaking right after RemoveAt keeps the foreach from advancing over the
						// list it just changed.
						break;
					}
					++i;
				}
			}
			obj.Add(controller);
			D_FUNCTIONS.D_FILESYSTEM.SerializeFile(PATH_CONTROLLERNAMES_DIRECTORY + PATH_CONTROLLERNAMES_FILENAME, obj, true);
		}

		private List<ini_ControllerNameItem> LoadControllerNamesFromIni() {
			List<ini_ControllerNameItem> list = new List<ini_ControllerNameItem>();
			object obj = new object();
			// If deserializeFile returns false, the empty list made above is returned, so callers
			// see no names rather than null.
			if(D_FUNCTIONS.D_FILESYSTEM.deserializeFile(PATH_CONTROLLERNAMES_DIRECTORY + PATH_CONTROLLERNAMES_FILENAME, typeof(List<ini_ControllerNameItem>), out obj)) { 
				list = (List<ini_ControllerNameItem>)obj;
			}
			return list;

		}

		/// <summary>
		/// Refresh the list
		/// </summary>
		private void updateControllerList()
		{
            // The menu item and button are disabled first and enabled again only if at least one
            // device is found.
            listView_ControllerList.Items.Clear();
            listView_ControllerList.Text = "";
            connectToolStripMenuItem.Enabled = false;
            btnFirmwareTool.Enabled = false;
			
			string controllerName = ""; 

            // get new device list
            ccc.RescanConnectedWattPilot();

			// read all ctrl names from file
			List<ini_ControllerNameItem> ctrlNameList = LoadControllerNamesFromIni();

			// Rows are added in the order of ConnectedControllerList, keeping row i and device i
			// the same. Each row has three entries (name, serial, port); updateStatus adds the
			// fourth.
			foreach (STEPPER_COMMON.UsbInfo controllerSl in ccc.ConnectedControllerList) {
				// find controller name
				foreach (ini_ControllerNameItem ctrlName in ctrlNameList) {
					if (ctrlName.serialNumber == controllerSl.serialNumber) {
						controllerName = ctrlName.name;
						break;
					}
				}
				ListViewItem listItem = new ListViewItem(); 
				listItem.Text = controllerName;
				listItem.SubItems.Add(controllerSl.serialNumber);
                listItem.SubItems.Add(controllerSl.portName);
				this.listView_ControllerList.Items.Add(listItem);
				// Reset so a device with no saved name gets an empty name rather than the previous
				// device's name.
				controllerName = "";  
			}

            if (listView_ControllerList.Items.Count > 0)
            {
                // Selecting the first row lets Connect and the auto-connect timer work without a
                // click.
                listView_ControllerList.Items[0].Selected = true;
                updateStatus();
				connectToolStripMenuItem.Enabled = true;
				btnFirmwareTool.Enabled = true;
            }
		}




		void CheckCommandLineParams()
		{
			// check command line parameters
			string[] args = System.Environment.GetCommandLineArgs();
			if (args != null)
			{
				foreach (string item in args)
				{
					// Arguments are compared exactly, and the executable path in the first element
					// is checked like the rest.
					if (item == "-verDebug")
					{
						isVersionForDebug = true;
					}
					if(item.Contains("-gear_coeff=") && item.Length == (13 + 2)) { 
						try{ 
							double gear_coeff = Convert.ToDouble(item.TrimStart("gear_coeff=".ToCharArray()));
						}catch{}
					}
				}
			}
		}
		#endregion FUNCTIONS

		#region EVENTS

		private void FormDeviceSelector_Load(object sender, EventArgs e)
		{
			// check debug mode by command line parameters
			CheckCommandLineParams();
			if (isVersionForDebug)
			{
				btnFirmwareTool.Visible = true;
				btnVirt.Visible = true;
			}
			updateControllerList();
			// With exactly one device, a 10 ms timer connects to it once the form has finished
			// loading; the tick handler disables the timer so Connect runs once.
			if (listView_ControllerList.Items.Count == 1) { 
				System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
				t.Interval = 10;
				t.Tick += new EventHandler(timerStartForm_Tick);
				t.Enabled = true;
			}
		}

		private void timerStartForm_Tick(Object sender, EventArgs e) {
			((System.Windows.Forms.Timer)sender).Enabled = false;
			Connect(this, new EventArgs());
		}

		[System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
		protected override void WndProc(ref Message m)
		{
			// Nothing is rescanned here: the flag is picked up by the rescan timer, which runs the
			// slower scan outside message handling.
			bool isDeviceChangeEvent = false; 
			switch (m.Msg)
			{
				case 0x219:
					int capabilities;
					// Device change, check what changed:
					capabilities = m.WParam.ToInt32();
					switch (capabilities)
					{
						// Device connected or removed:
						case 0x08000: // DBT_DEVICEARRIVAL
						case 0x08004: // DBT_DEVICEREMOVECOMPLETE
						case 0x0007: // DBT_DEVNODES_CHANGED
							isDeviceChangeEvent = true;
							break;
					}
					break;
			}

			if (isDeviceChangeEvent == true)
			{
				lock (this)
				{
					_IO_bRescanControllersNeeded = true;
				}
			}
			// Default action
			base.WndProc(ref m);
		}


		#region Subfunctions

		/// <summary>
		/// Check if previously connected controllers have been disconnected
		/// </summary>
		private void RemoveMissingForm()
		{ 
			// Loops run over a copy because entries are removed from List_FormsList inside them.
			List<IUscForm> tmp_List_FormsList = new List<IUscForm>(List_FormsList); 
			bool controllerHasBeenRemoved = true; 

			if (ccc.ConnectedControllerList.Count == 0)
			{
				// all disconnected
				foreach (Form formSl in tmp_List_FormsList)
				{
					// When nothing is connected, one message box is shown for each open window
					// before it is disposed.
					MessageBox.Show("All devices disconnected!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					formSl.Dispose();
				}
				List_FormsList.Clear();
			}
			else  
			{
				// check for each open form, if controller is still alive
				foreach (IUscForm formSl in tmp_List_FormsList)
				{
					foreach (STEPPER_COMMON.UsbInfo controllerSl in ccc.ConnectedControllerList)
					{
						controllerHasBeenRemoved = true;
						// A window counts as still connected only if some device has the same port
						// name; a device moved to another port closes its window.
						if (formSl.Controller.PortName == controllerSl.portName)
						{
							controllerHasBeenRemoved = false;
							break;
						}
					}
					if (controllerHasBeenRemoved)
					{
						MessageBox.Show("\"" + formSl.Controller.SerialNumber + "\" disconnected!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						((Form)formSl).Dispose();
						List_FormsList.Remove(formSl);
						controllerHasBeenRemoved = true;
					}
				}
			}
			updateStatus();
		}

		/// <summary>
		/// Returns right after Remove, so the foreach never continues over the changed list; false
		/// means no window used that port.
		/// </summary>
		private bool DisconnectMoTex(STEPPER_COMMON.UsbInfo ctrlInfo)
		{
			foreach (IUscForm formSl in List_FormsList)
			{
				if (formSl.Controller.PortName == ctrlInfo.portName)
				{
					((Form)formSl).Dispose();
					List_FormsList.Remove(formSl);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Handler for a device window's closing event; the window closes itself, so only the list
		/// entry is dropped. The port name is used when given, otherwise the serial number; if both
		/// are null nothing is removed.
		/// </summary>
		private void RemoveMoTex(string portName, string serialnumber)
		{
			List<IUscForm> tmp_List_FormsList = new List<IUscForm>(List_FormsList); 

			if (portName != null)
			{
				foreach (IUscForm formSl in tmp_List_FormsList)
				{
					if (formSl.Controller.PortName == portName)
					{
						// controller window closes itself
						List_FormsList.Remove(formSl);
					}
				}
			}
			else if (serialnumber != null)
			{ 
				foreach (IUscForm formSl in tmp_List_FormsList)
				{
					if (formSl.Controller.SerialNumber == serialnumber)
					{
						// controller window closes itself
						List_FormsList.Remove(formSl);
					}
				}
			}

			// If the selector was hidden by FormClosing and this was the last device window, the
			// selector closes for real now that the list is empty.
			if (List_FormsList.Count == 0 && (!this.Visible))
			{
				Close();
			}
			updateStatus();
		}


		/// <summary>
		/// Instead of opening a second window for the same port, an existing one is restored from
		/// minimized, activated, and true is returned.
		/// </summary>
		private bool IsFormLoaded(STEPPER_COMMON.UsbInfo ctrlInfo)
		{
			foreach (IUscForm formSl in List_FormsList)
			{
				if (formSl.Controller.PortName == ctrlInfo.portName)
				{
					if (((Form)formSl).WindowState == FormWindowState.Minimized)
					{
						((Form)formSl).WindowState = FormWindowState.Normal;
					}
					((Form)formSl).Activate();
					return true;
				}

			}
			return false;
		}


		/// <summary>
		/// Handler for a device window's rename event; saves the name, then rebuilds the list so
		/// the Name column shows it.
		/// </summary>
		void RenameControllerHandler(string serialNumber , string name)
		{
			SaveControllerNameToIni(new ini_ControllerNameItem(){serialNumber = serialNumber, name = name});
			updateControllerList();
		}
		#endregion Subfunctions


		/// <summary>
		/// Event   -> Show Firmware Tool
		/// </summary>
		private void btnFirmwareTool_Click(object sender, EventArgs e)
		{
			FIRMWARE.FormFwUpgrade formfwUpgrade = new FIRMWARE.FormFwUpgrade();
			formfwUpgrade.ShowDialog();
		}


		/// <summary>
		/// Event   -> Connect controller
		/// </summary>
		private void listView_ControllerList_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// HitTest makes a double-click on empty space below the rows do nothing.
			ListViewHitTestInfo info = listView_ControllerList.HitTest(e.Location);
			if (info.Item != null)
			{
				if(listView_ControllerList.SelectedIndices.Count == 0) { 
					return;
				}
				int index = listView_ControllerList.SelectedIndices[0];
				STEPPER_COMMON.UsbInfo controller = ccc.ConnectedControllerList[index];
				
				if (!IsFormLoaded(controller))
				{				
					Connect(this, new EventArgs());
				}
			}
		}



		private void Connect(object sender, EventArgs e) { 
			if (listView_ControllerList.SelectedIndices.Count == 0)
			{
				return;
			}
            int index = listView_ControllerList.SelectedIndices[0];
            // The selected row index is used directly as the index into ConnectedControllerList,
            // following the row order set in updateControllerList.
            STEPPER_COMMON.UsbInfo controller = ccc.ConnectedControllerList[index];

            if (IsFormLoaded(controller))
            {
                return;
            }
			WattPilot.FormWp uscControlForm = new WattPilot.FormWp(controller, isVersionForDebug);
			// Only a window whose controller reports connected is tracked and shown; otherwise it
			// is neither added nor shown.
			if (uscControlForm.Controller.IsConnected)
			{
				List_FormsList.Add(uscControlForm);
				uscControlForm.OnMoTexClosing += new WattPilot.FormWp.MoTexIsClosingEventHandler(RemoveMoTex);
				uscControlForm.OnMoTexRenamed += new WattPilot.FormWp.MoTexRenamedEventHandler(RenameControllerHandler);
				uscControlForm.Show();
				// Stores the name read from the device's hardware settings, so the list shows it
				// even if the file had none.
				RenameControllerHandler(controller.serialNumber, uscControlForm.Controller.settings_Hw.ControllerName);
			}
		}

		/// <summary>
		/// Event   -> Refresh list
		/// </summary>
		private void btnRescan_Click(object sender, EventArgs e)
		{
			updateControllerList();

			if (listView_ControllerList.Items.Count < 1)
			{
				MessageBox.Show("Please check USB cable and power supply connections.\r\nIf devices are actually present and power on, restart program, disconnect and reconnect USB cable.\r\n", "No devices found", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}


		/// <summary>
		/// Event   -> Scan for new controllers
		/// </summary>
		private void timerRescanControllers_Tick(object sender, EventArgs e)
		{
            bool rescanNeeded;

            lock (this)
            {
                rescanNeeded = _IO_bRescanControllersNeeded;
            }

            if (!rescanNeeded)
            {
                return;
            }
            // The timer stays off during the rescan because message boxes in RemoveMissingForm run
            // their own message loop, where further ticks would otherwise start another rescan.
            timerRescanControllers.Enabled = false;

            lock (this)
            {
                _IO_bRescanControllersNeeded = false;
            }

			updateControllerList();
			RemoveMissingForm();
			timerRescanControllers.Enabled = true;
		}

		/// <summary>
		/// Update status column
		/// </summary>
		private void updateStatus()
		{
			if (listView_ControllerList.Items.Count == 0)
			{
				return;
			}
			// Walks devices by index, assuming the list view has one row per device in the same
			// order; a device shows "Connected" if any open window uses its port.
			for (int i = 0; i < ccc.ConnectedControllerList.Count; i++)
			{
				STEPPER_COMMON.UsbInfo controller = ccc.ConnectedControllerList[i];
				bool isFormOpen = false;

				foreach (IUscForm formSl in List_FormsList)
				{
					if (formSl.Controller.PortName == controller.portName)
					{
						isFormOpen = true;
					}
				}
				// Rows start with three entries, so the Status entry at index 3 is added the first
				// time; e.g. Name, SN, COM3 becomes Name, SN, COM3, "".
				if (listView_ControllerList.Items[i].SubItems.Count < 4)
				{
					listView_ControllerList.Items[i].SubItems.Add("");
				}
				if (isFormOpen == true)
				{
					listView_ControllerList.Items[i].SubItems[3].Text = "Connected";
				}
				else
				{
					listView_ControllerList.Items[i].SubItems[3].Text = "";
				}
			}
		}


		/// <summary>
		/// MENUITEM -> Event   -> Show About
		/// </summary>
		private void aboutToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			FORM_ABOUT.FormAbout aboutMessage = new FORM_ABOUT.FormAbout();
			aboutMessage.ShowDialog();
		}

		    /// <summary>
        /// MENUITEM -> Open user manual
        /// </summary>
        private void userManualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
					// Opens the PDF at HELP_FILE_PATH with its associated program; any failure,
					// such as no file, is shown as an error box.
					Process.Start(HELP_FILE_PATH);
            }
            catch (Exception ex)
            {
					MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// MENUITEM -> Close current window
        /// </summary>
        private void closeThisWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }


        /// <summary>
        /// MENUITEM -> Close all windows
        /// </summary>
        private void closeAllWindowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
			// Clearing the list first keeps FormClosing from cancelling, so Close really closes
			// the selector.
			threadIsNeeded = false;
			List_FormsList.Clear();
            Close();
        }


        private void btnVirt_Click(object sender, EventArgs e)
        {

        }

		
		#endregion EVENTS

		protected override void Dispose(bool disposing)
		{
			threadIsNeeded = false;
			// Wakes the waiter thread so it sees threadIsNeeded is false and exits.
			waitHandle.Set();
			waitHandle.Close();
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

	}
}
