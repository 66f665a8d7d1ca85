/*
 * Shows and edits the engine, move and homing settings of one Standa motor controller in a Windows
 * form. On load, and on Read Settings, InitGui reads the three settings structures from the
 * controller, keeps them as back copies and fills the controls. After that, each edit handler
 * compares its control with the matching back-copy field, changes only that field and sends the
 * whole structure back. A static guard flag makes handlers return early while the form fills its
 * own controls or while a send is running. Write Settings asks the controller to store what was
 * sent, and the default button pushes a full preset for every settings group.
 */
using System;
using System.Windows.Forms;
using Standa;
using D_FUNCTIONS;

namespace WattPilot
{
	/// <summary>
	/// Summary description for FormSettings_PowerXp.
	/// </summary>
	public class FormSettings_PowerXp : System.Windows.Forms.Form
	{

    private System.Windows.Forms.Button btn_SaveSettings;
    /// <summary>
    /// Every read and write goes to this controller, which is set once in the constructor and used
    /// by all handlers.
    /// </summary>
    private Standa.StandaController controller;
    /// <summary>
    /// Static, so it is shared by every instance of this form: while one instance fills its
    /// controls, handlers on any other open instance return early too. Handlers also raise it
    /// around each send, so control changes during the send do not re-enter.
    /// </summary>
    private static bool bDoNotRunHandler = false;
    private System.Windows.Forms.Button btn_ReadSettings;
    /// <summary>
    /// Starts true and is overwritten by the constructor's argument. When false, Load makes the
    /// form minimized, transparent and absent from the taskbar, and the default button stores the
    /// settings itself.
    /// </summary>
    private bool bShowWindow = true;
    private System.Windows.Forms.GroupBox groupBoxGeneralSettings;
    private System.Windows.Forms.Label labelDecelerationLimits;
    private System.Windows.Forms.Label labelDeceleration;
    private System.Windows.Forms.NumericUpDown numeric_Deceleration;
    private System.Windows.Forms.Label labelaccelerationLimits;
    private System.Windows.Forms.Label labelAcceleration;
    private System.Windows.Forms.NumericUpDown numeric_Acceleration;
    private System.Windows.Forms.Label labelResolution;
    private System.Windows.Forms.CheckBox checkBox_En;
    private byte b_Backup_Decc = 0;
    private byte b_Backup_Acc = 0;
    private byte b_Backup_ws = 0;
    private byte b_Backup_wm = 0;
    private byte b_Backup_wt = 0;
    private System.Windows.Forms.NumericUpDown numeric_FrequencyNom;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Timer timer_Trackbars;
    private System.Windows.Forms.ToolTip toolSettings;
    private System.Windows.Forms.ComboBox comboBox_Resolution;
    /// <summary>
    /// These back copies hold the last values read from or sent to the controller. Handlers edit
    /// one field and send the whole structure, so the other fields keep what InitGui read. A field
    /// equal to its control's value means there is nothing to send.
    /// </summary>
    private ximc.engine_settings_t back_EngineSettings = new ximc.engine_settings_t();
    private ximc.move_settings_t back_MoveSettings = new ximc.move_settings_t();
    private System.Windows.Forms.Label labelFocus;
        private System.Windows.Forms.Button btnLoadDefaultSettings;
        private System.Windows.Forms.Button btnLoadOptimizedSettings;
        /// <summary>
        /// Set to true only by the resolution handler after it sends a new microstep mode; nothing
        /// in this form clears it.
        /// </summary>
        public bool bIsHomingNeeded = false;
        ximc.home_settings_t back_HomeSettings = new ximc.home_settings_t();
        private System.Windows.Forms.NumericUpDown numeric_Current;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_StepFreqNom;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btn_Test;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numeric_Test;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown numeric_HomingSpeedFast;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown numeric_HomingSpeedSlow;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown numeric_FrequencyMax;
        private System.Windows.Forms.Label label_StepFreqMax;
        /// <summary>
        /// Decides in InitGui whether the Move test button is shown.
        /// </summary>
        private bool isVersionForDebug = false;

		public FormSettings_PowerXp(Standa.StandaController controllerToConfigure, FormWp.Settings_Sw initialSettings, bool versionDebug, bool showWindow)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			if (!bShowWindow)
			{
				this.ShowInTaskbar = false;
			}

            // This runs before the resolution labels are built, and ToString("0.0000") formats
            // with the current thread culture.
            D_APPINFO.setCultureInfoForThread();  
            // set icon
            this.Icon = ResourcesGlobal.ResourcesGlobal.IcoMain;

            isVersionForDebug = versionDebug;
            bShowWindow = showWindow;
			controller = controllerToConfigure;
            this.Text = "Motor settings for " + controller.SerialNumber;
			FormWp.Settings_Sw settings = initialSettings;

            // Nine entries, one per microstep divisor from 1 to 256, each labelled with
            // UnitsPerStep divided by that divisor and rounded to four places. With UnitsPerStep
            // 1.8, the half-step entry reads 0.9000 and the 1/256 entry reads 0.0070. They are
            // added here, before Load runs InitGui, so that a selected index can be set.
            comboBox_Resolution.Items.AddRange(new object[] {
															 "1/1 - Full Steps (" + Math.Round(settings.UnitsPerStep,4).ToString("0.0000") + " deg/Step)",
															 "1/2 - Half Steps (" + Math.Round(settings.UnitsPerStep/2,4).ToString("0.0000") + " deg/Step)",
															 "1/4 (" + Math.Round(settings.UnitsPerStep/4,4).ToString("0.0000") + " deg/Step)",
															 "1/8 (" + Math.Round(settings.UnitsPerStep/8,4).ToString("0.0000") + " deg/Step)",
															 "1/16 (" + Math.Round(settings.UnitsPerStep/16,4).ToString("0.0000") + " deg/Step)",
															 "1/32 (" + Math.Round(settings.UnitsPerStep/32,4).ToString("0.0000") + " deg/Step)",
															 "1/64 (" + Math.Round(settings.UnitsPerStep/64,4).ToString("0.0000") + " deg/Step)",
															 "1/128 (" + Math.Round(settings.UnitsPerStep/128,4).ToString("0.0000") + " deg/Step)",
															 "1/256 (" + Math.Round(settings.UnitsPerStep/256,4).ToString("0.0000") + " deg/Step)"
			});
		}

        void arrangeControls_DEBUG()
        {
            // The designer hides the Move button; only the debug flag shows it.
            btn_Test.Visible = true;
        }
        void arrangeControls_NORMAL()
        {
        }
		private void InitGui()
		{
			// Raised first, so that setting control values below fires ValueChanged and
			// SelectedIndexChanged without sending anything back.
			bDoNotRunHandler = true;
			bool isSuccess = true;
			ximc.engine_settings_t engineSettingsNew = new ximc.engine_settings_t();
			ximc.move_settings_t moveSettingsNew = new ximc.move_settings_t();
			ximc.home_settings_t homeSettingsNew = new ximc.home_settings_t();

			try
			{
				// Each structure is stored right after it is read. If a later read throws, the
				// earlier back copies are already new while the rest keep their older values.
				engineSettingsNew = controller.getSettings_Engine();
				this.back_EngineSettings = engineSettingsNew;
				moveSettingsNew = controller.getSettings_Move();
				this.back_MoveSettings = moveSettingsNew;
                homeSettingsNew = controller.getSettings_Home();
                this.back_HomeSettings = homeSettingsNew;
            }
			catch
			{
				// A failed read leaves every control as it was; the designer starts the settings
				// controls and Write Settings disabled.
				isSuccess = false;
			}

			// The guard is lowered even when a value from the controller is out of a control's range.
			try
			{
				if (isSuccess)
				{
                    // Controls are enabled only after all three reads succeed.
                    D_CONTROLS.EnableControls(true, this.groupBoxGeneralSettings.Controls);
                    btn_SaveSettings.Enabled = 
                    btn_ReadSettings.Enabled = true;
                    if (isVersionForDebug)
                    {
                        this.arrangeControls_DEBUG();
                    }
                    else
                    {
                        this.arrangeControls_NORMAL();
                    }
                    // Mode 1 (full steps) gives index 0 and mode 9 (1/256) gives index 8. A mode
                    // of 0 gives -1, which clears the selection, and a mode above 9 throws because
                    // the list has nine entries.
                    comboBox_Resolution.SelectedIndex = Resolution2SelectedIndex(engineSettingsNew.MicrostepMode);
                    // NumericUpDown throws on a value outside its Minimum..Maximum, for example a
                    // current of 0 against the minimum of 1. The controls after it are then left
                    // unfilled.
                    numeric_Current.Value = engineSettingsNew.NomCurrent;
                    numeric_FrequencyMax.Value = engineSettingsNew.NomSpeed;

                    numeric_Acceleration.Value = moveSettingsNew.Accel;
                    numeric_Deceleration.Value = moveSettingsNew.Decel;
                    numeric_FrequencyNom.Value = moveSettingsNew.Speed;

                    numeric_HomingSpeedFast.Value = homeSettingsNew.FastHome;
                    numeric_HomingSpeedSlow.Value = homeSettingsNew.SlowHome;
                }
			}
			finally
			{
                bDoNotRunHandler = false;
			}
		}

		private void buttonReadSettings_Click(object sender, System.EventArgs e) 
		{
			InitGui();
		}
		private void RemoveFocus()
		{
            this.labelFocus.Focus();
		}
        public void buttonsaveSettings_Click(object sender, System.EventArgs e)
		{
			// Only asks the controller to store its settings. The edit handlers have already sent
			// each value, so nothing is taken from the controls here.
			controller.SaveSettings();
		}

		private void FormSettings_Load(object sender, System.EventArgs e) 
		{
			// Hidden mode keeps the form alive for its handlers while nothing shows on screen.
			if (!bShowWindow)
			{
				this.WindowState = FormWindowState.Minimized;
				this.ShowInTaskbar = false;
				this.Opacity=0;
			}
			InitGui();
        }

		private int SelectedIndex2Resolution()
		{
			// Inverse of Resolution2SelectedIndex: index 3 (the 1/8 entry) gives mode 4.
			return comboBox_Resolution.SelectedIndex + 1;
		}

		private int Resolution2SelectedIndex(uint engineSettings_t_microstepMode)
		{
			return ( ( (int) engineSettings_t_microstepMode) - 1);
		}
		private void comboBox_Resolution_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (bDoNotRunHandler)
				return;
			// Sends only when the mode differs from the back copy, then marks that homing is
			// needed.
			int newResolution = SelectedIndex2Resolution();
			if (newResolution == back_EngineSettings.MicrostepMode)
				return;
			bDoNotRunHandler = true;
			back_EngineSettings.MicrostepMode = (uint) newResolution;
            controller.setSettings_Engine(back_EngineSettings);
			bDoNotRunHandler = false;
            bIsHomingNeeded = true;
		}

		/// <summary>
		/// Wired to both ValueChanged and Leave. A spin click sends at once, and the following
		/// Leave finds the value equal to the back copy and sends nothing.
		/// </summary>
		private void numeric_Frequency_Leave(object sender, System.EventArgs e)
		{
			if (bDoNotRunHandler)
				return;
			// The control's range of 1..1000000 fits both int and uint, so the casts keep the
			// value.
			int newSpeed = (int) numeric_FrequencyNom.Value;
			if (newSpeed == back_MoveSettings.Speed)
				return;
			bDoNotRunHandler = true;
			back_MoveSettings.Speed = (uint) newSpeed;
			controller.setSettings_Move(back_MoveSettings);
			bDoNotRunHandler = false;
        }

		private void timer_Trackbars_Tick(object sender, System.EventArgs e)
		{
			// Turns itself off, so each enable gives one tick after the 20 ms interval; nothing
			// else runs here.
			this.timer_Trackbars.Enabled = false;
			if (bDoNotRunHandler)
				return;
		}

		private void trackBarWm_Scroll(object sender, System.EventArgs e)
		{
			this.timer_Trackbars.Enabled = true;
		}

		private void trackBar_Ws_Scroll(object sender, System.EventArgs e)
		{
			this.timer_Trackbars.Enabled = true;
		}
		
		private void checkBox_En_CheckedChanged(object sender, System.EventArgs e)
		{
			if (bDoNotRunHandler)
				return;

		}

		private void checkBoxZpReportU_CheckedChanged(object sender, System.EventArgs e)
		{
			if (bDoNotRunHandler)
				return;
		}

		private void checkBoxZpResetU_CheckedChanged(object sender, System.EventArgs e)
		{
			if (bDoNotRunHandler)
				return;
        }

        public void btn_LoadDefaults_Click(object sender, System.EventArgs e)
        {
            // Every settings group from the preset is sent in turn. None is stored in controller
            // memory unless SaveSettings runs, which happens here only in the hidden-window
            // branch.
            Standa.StandaController.SettingsStanda standaSettings = AttConstants.WPDEFAULTS_Standa.DefaultSettingsPowerXp();
            controller.setSettings_Brake(standaSettings.brake_settings);
            controller.setSettings_Control(standaSettings.control_settings);
            controller.setSettings_CTP(standaSettings.ctp_settings);
            controller.setSettings_Edges(standaSettings.edges_settings);
            controller.setSettings_Engine(standaSettings.engine_settings);
            controller.setSettings_Entype(standaSettings.entype_settings);
            controller.setSettings_Extio(standaSettings.extio_settings);
            controller.setSettings_Feedback(standaSettings.feedback_settings);
            controller.setSettings_Home(standaSettings.home_settings);
            controller.setSettings_Joystick(standaSettings.joystick_settings);
            controller.setSettings_Motor(standaSettings.motorSettings);
            controller.setSettings_Move(standaSettings.move_settings);
            controller.setSettings_Pid(standaSettings.pid_settings);
            controller.setSettings_Power(standaSettings.power_settings);
            controller.setSettings_Secure(standaSettings.secure_settings);
            controller.setSettings_SyncIn(standaSettings.sync_in_settings);
            controller.setSettings_SyncOut(standaSettings.sync_out_settings);
            controller.setSettings_Uart(standaSettings.uart_settings);
            // The back copy is updated first, so the selection handler sees no change to send.
            this.back_EngineSettings = standaSettings.engine_settings;
            comboBox_Resolution.SelectedIndex = Resolution2SelectedIndex(standaSettings.engine_settings.MicrostepMode);
            // A visible form re-reads everything, so the controls and all back copies match the
            // controller. A hidden form stores the settings itself through the Write Settings
            // handler.
            if (bShowWindow)
                InitGui();
            else
            {
                buttonsaveSettings_Click(this, new System.EventArgs());
                // The tick only switches the timer off.
                timer_Trackbars_Tick(this,new System.EventArgs());
            }
        }

		/// <summary>
		/// Same ValueChanged/Leave pattern as numeric_Frequency_Leave, with a range of 1..65535
		/// that fits uint.
		/// </summary>
		private void numericAcceleration_ValueChanged(object sender, System.EventArgs e)
		{
			if (bDoNotRunHandler)
				return;
			int newAcc = (int) numeric_Acceleration.Value;
			if (newAcc == back_MoveSettings.Accel)
				return;
			bDoNotRunHandler = true;
			back_MoveSettings.Accel = (uint) newAcc;
			controller.setSettings_Move(back_MoveSettings);
			bDoNotRunHandler = false;
        }
		private void numericDeceleration_ValueChanged(object sender, System.EventArgs e)
		{
			if (bDoNotRunHandler)
				return;
			int newDecel = (int) numeric_Deceleration.Value;
			if (newDecel == back_MoveSettings.Decel)
				return;
			bDoNotRunHandler = true;
            back_MoveSettings.Decel = (uint)newDecel;
            controller.setSettings_Move(back_MoveSettings);
            bDoNotRunHandler = false;
        }

		private void btnHWInfo_Click(object sender, System.EventArgs e)
		{

		}

		private void comboBoxEnValue_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		private void comboBoxDirValue_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		private void checkBoxSoftwareEnable_CheckedChanged(object sender, System.EventArgs e)
		{

		}

		private void checkBoxSoftwareDirInput_CheckedChanged(object sender, System.EventArgs e)
		{

		}

		private void trackBarTTL_Scroll(object sender, System.EventArgs e)
		{
			this.timer_Trackbars.Enabled = true;
        }

        public void btnLoadOptimizedSettings_Click(object sender, EventArgs e)
        {
            // Reuses the default path unchanged, so this button writes the same preset as Load
            // default.
            btn_LoadDefaults_Click(sender, e);
        }

        private void numeric_Current_Leave(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            // Current belongs to the engine structure, so it is sent together with the back copy's
            // microstep mode and max speed.
            int value = (int) numeric_Current.Value;
            if (value == back_EngineSettings.NomCurrent)
                return;
            bDoNotRunHandler = true;
            back_EngineSettings.NomCurrent = (uint)value;
            controller.setSettings_Engine(back_EngineSettings);
            bDoNotRunHandler = false;
        }

        private void btn_Test_Click(object sender, EventArgs e)
        {
            // The control's range, up to 99999999 in size, fits in int, so the cast keeps the
            // entered count.
            controller.MoveXRel((int)numeric_Test.Value);
        }

        private void numeric_HomingSpeedFast_Leave(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            // Compares an int cast of the decimal but writes the decimal directly. Within the
            // 1..1000000 range, both give the same number.
            if((int) numeric_HomingSpeedFast.Value == back_HomeSettings.FastHome)
                return;
            bDoNotRunHandler = true;
            back_HomeSettings.FastHome = (uint)numeric_HomingSpeedFast.Value;
            controller.setSettings_Home(back_HomeSettings);
            bDoNotRunHandler = false;
        }

        private void numeric_HomingSpeedSlow_Leave(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            // Same pattern as the fast homing speed, writing the slow field of the same home
            // structure.
            if ((int)numeric_HomingSpeedSlow.Value == back_HomeSettings.SlowHome)
                return;
            bDoNotRunHandler = true;
            back_HomeSettings.SlowHome = (uint)numeric_HomingSpeedSlow.Value;
            controller.setSettings_Home(back_HomeSettings);
            bDoNotRunHandler = false;
        }

        /// <summary>
        /// Max speed lives in the engine structure, not the move structure. It is therefore sent
        /// with setSettings_Engine, along with the back copy's current and microstep mode.
        /// </summary>
        private void numeric_FrequencyMax_Leave(object sender, EventArgs e)
        {
            if (bDoNotRunHandler)
                return;
            int value = (int)numeric_FrequencyMax.Value;
            if (value == back_EngineSettings.NomSpeed)
                return;
            bDoNotRunHandler = true;
            back_EngineSettings.NomSpeed = (uint) value;
            controller.setSettings_Engine(back_EngineSettings);
            bDoNotRunHandler = false;
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// The components container holds the timer and the tooltip. Child controls are
			// released by base.Dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettings_PowerXp));
			this.btn_SaveSettings = new System.Windows.Forms.Button();
			this.btn_ReadSettings = new System.Windows.Forms.Button();
			this.groupBoxGeneralSettings = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.numeric_FrequencyMax = new System.Windows.Forms.NumericUpDown();
            this.label_StepFreqMax = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.numeric_HomingSpeedSlow = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.numeric_HomingSpeedFast = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numeric_Test = new System.Windows.Forms.NumericUpDown();
            this.btn_Test = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.numeric_Current = new System.Windows.Forms.NumericUpDown();
            this.btnLoadDefaultSettings = new System.Windows.Forms.Button();
            this.labelDecelerationLimits = new System.Windows.Forms.Label();
            this.btnLoadOptimizedSettings = new System.Windows.Forms.Button();
            this.checkBox_En = new System.Windows.Forms.CheckBox();
            this.numeric_FrequencyNom = new System.Windows.Forms.NumericUpDown();
            this.labelDeceleration = new System.Windows.Forms.Label();
            this.numeric_Deceleration = new System.Windows.Forms.NumericUpDown();
            this.labelaccelerationLimits = new System.Windows.Forms.Label();
            this.labelAcceleration = new System.Windows.Forms.Label();
            this.label_StepFreqNom = new System.Windows.Forms.Label();
            this.numeric_Acceleration = new System.Windows.Forms.NumericUpDown();
            this.comboBox_Resolution = new System.Windows.Forms.ComboBox();
            this.labelResolution = new System.Windows.Forms.Label();
            this.timer_Trackbars = new System.Windows.Forms.Timer(this.components);
            this.toolSettings = new System.Windows.Forms.ToolTip(this.components);
            this.labelFocus = new System.Windows.Forms.Label();
            this.groupBoxGeneralSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_FrequencyMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_HomingSpeedSlow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_HomingSpeedFast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Test)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Current)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_FrequencyNom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Deceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Acceleration)).BeginInit();
            this.SuspendLayout();
            // 
            // btn_SaveSettings
            // 
            this.btn_SaveSettings.Enabled = false;
            this.btn_SaveSettings.Location = new System.Drawing.Point(155, 369);
            this.btn_SaveSettings.Name = "btn_SaveSettings";
            this.btn_SaveSettings.Size = new System.Drawing.Size(99, 26);
            this.btn_SaveSettings.TabIndex = 36;
            this.btn_SaveSettings.Text = "Write Settings";
            this.toolSettings.SetToolTip(this.btn_SaveSettings, "Write current settings to controllers memory.\r\n");
            this.btn_SaveSettings.UseVisualStyleBackColor = true;
            this.btn_SaveSettings.Click += new System.EventHandler(this.buttonsaveSettings_Click);
            // 
            // btn_ReadSettings
            // 
            this.btn_ReadSettings.Location = new System.Drawing.Point(260, 369);
            this.btn_ReadSettings.Name = "btn_ReadSettings";
            this.btn_ReadSettings.Size = new System.Drawing.Size(99, 26);
            this.btn_ReadSettings.TabIndex = 49;
            this.btn_ReadSettings.Text = "Read Settings";
            this.toolSettings.SetToolTip(this.btn_ReadSettings, "Read controller settings from controller.");
            this.btn_ReadSettings.UseVisualStyleBackColor = true;
            this.btn_ReadSettings.Click += new System.EventHandler(this.buttonReadSettings_Click);
            // 
            // groupBoxGeneralSettings
            // 
            this.groupBoxGeneralSettings.Controls.Add(this.label9);
            this.groupBoxGeneralSettings.Controls.Add(this.numeric_FrequencyMax);
            this.groupBoxGeneralSettings.Controls.Add(this.label_StepFreqMax);
            this.groupBoxGeneralSettings.Controls.Add(this.label7);
            this.groupBoxGeneralSettings.Controls.Add(this.btnLoadOptimizedSettings);
            this.groupBoxGeneralSettings.Controls.Add(this.numeric_HomingSpeedSlow);
            this.groupBoxGeneralSettings.Controls.Add(this.label8);
            this.groupBoxGeneralSettings.Controls.Add(this.label5);
            this.groupBoxGeneralSettings.Controls.Add(this.numeric_HomingSpeedFast);
            this.groupBoxGeneralSettings.Controls.Add(this.label6);
            this.groupBoxGeneralSettings.Controls.Add(this.label4);
            this.groupBoxGeneralSettings.Controls.Add(this.numeric_Test);
            this.groupBoxGeneralSettings.Controls.Add(this.btn_Test);
            this.groupBoxGeneralSettings.Controls.Add(this.label3);
            this.groupBoxGeneralSettings.Controls.Add(this.label2);
            this.groupBoxGeneralSettings.Controls.Add(this.label1);
            this.groupBoxGeneralSettings.Controls.Add(this.numeric_Current);
            this.groupBoxGeneralSettings.Controls.Add(this.labelDecelerationLimits);
            this.groupBoxGeneralSettings.Controls.Add(this.checkBox_En);
            this.groupBoxGeneralSettings.Controls.Add(this.numeric_FrequencyNom);
            this.groupBoxGeneralSettings.Controls.Add(this.labelDeceleration);
            this.groupBoxGeneralSettings.Controls.Add(this.numeric_Deceleration);
            this.groupBoxGeneralSettings.Controls.Add(this.labelaccelerationLimits);
            this.groupBoxGeneralSettings.Controls.Add(this.labelAcceleration);
            this.groupBoxGeneralSettings.Controls.Add(this.label_StepFreqNom);
            this.groupBoxGeneralSettings.Controls.Add(this.numeric_Acceleration);
            this.groupBoxGeneralSettings.Controls.Add(this.comboBox_Resolution);
            this.groupBoxGeneralSettings.Controls.Add(this.labelResolution);
            this.groupBoxGeneralSettings.Location = new System.Drawing.Point(3, 4);
            this.groupBoxGeneralSettings.Name = "groupBoxGeneralSettings";
            this.groupBoxGeneralSettings.Size = new System.Drawing.Size(356, 359);
            this.groupBoxGeneralSettings.TabIndex = 54;
            this.groupBoxGeneralSettings.TabStop = false;
            this.groupBoxGeneralSettings.Text = "General Settings";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(201, 110);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(88, 13);
            this.label9.TabIndex = 73;
            this.label9.Text = "1..10E6 [steps/s]";
            this.label9.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // numeric_FrequencyMax
            // 
            this.numeric_FrequencyMax.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.numeric_FrequencyMax.Enabled = false;
            this.numeric_FrequencyMax.Location = new System.Drawing.Point(118, 103);
            this.numeric_FrequencyMax.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numeric_FrequencyMax.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_FrequencyMax.Name = "numeric_FrequencyMax";
            this.numeric_FrequencyMax.Size = new System.Drawing.Size(83, 20);
            this.numeric_FrequencyMax.TabIndex = 71;
            this.numeric_FrequencyMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolSettings.SetToolTip(this.numeric_FrequencyMax, "Stepper motor step frequency: 1..10E6 [steps/s]");
            this.numeric_FrequencyMax.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_FrequencyMax.ValueChanged += new System.EventHandler(this.numeric_FrequencyMax_Leave);
            this.numeric_FrequencyMax.Leave += new System.EventHandler(this.numeric_FrequencyMax_Leave);
            // 
            // label_StepFreqMax
            // 
            this.label_StepFreqMax.AutoSize = true;
            this.label_StepFreqMax.Enabled = false;
            this.label_StepFreqMax.Location = new System.Drawing.Point(19, 105);
            this.label_StepFreqMax.Name = "label_StepFreqMax";
            this.label_StepFreqMax.Size = new System.Drawing.Size(95, 13);
            this.label_StepFreqMax.TabIndex = 72;
            this.label_StepFreqMax.Text = "Step Speed (Max):";
            this.label_StepFreqMax.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(201, 156);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(88, 13);
            this.label7.TabIndex = 70;
            this.label7.Text = "1..10E6 [steps/s]";
            this.label7.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // numeric_HomingSpeedSlow
            // 
            this.numeric_HomingSpeedSlow.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.numeric_HomingSpeedSlow.Enabled = false;
            this.numeric_HomingSpeedSlow.Location = new System.Drawing.Point(118, 149);
            this.numeric_HomingSpeedSlow.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numeric_HomingSpeedSlow.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_HomingSpeedSlow.Name = "numeric_HomingSpeedSlow";
            this.numeric_HomingSpeedSlow.Size = new System.Drawing.Size(83, 20);
            this.numeric_HomingSpeedSlow.TabIndex = 68;
            this.numeric_HomingSpeedSlow.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolSettings.SetToolTip(this.numeric_HomingSpeedSlow, "Stepper motor step frequency: 1..10E6 [steps/s]");
            this.numeric_HomingSpeedSlow.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_HomingSpeedSlow.ValueChanged += new System.EventHandler(this.numeric_HomingSpeedSlow_Leave);
            this.numeric_HomingSpeedSlow.Leave += new System.EventHandler(this.numeric_HomingSpeedSlow_Leave);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Enabled = false;
            this.label8.Location = new System.Drawing.Point(6, 151);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(109, 13);
            this.label8.TabIndex = 69;
            this.label8.Text = " Homing Speed Slow:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(201, 133);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(88, 13);
            this.label5.TabIndex = 67;
            this.label5.Text = "1..10E6 [steps/s]";
            this.label5.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // numeric_HomingSpeedFast
            // 
            this.numeric_HomingSpeedFast.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.numeric_HomingSpeedFast.Enabled = false;
            this.numeric_HomingSpeedFast.Location = new System.Drawing.Point(118, 126);
            this.numeric_HomingSpeedFast.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numeric_HomingSpeedFast.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_HomingSpeedFast.Name = "numeric_HomingSpeedFast";
            this.numeric_HomingSpeedFast.Size = new System.Drawing.Size(83, 20);
            this.numeric_HomingSpeedFast.TabIndex = 65;
            this.numeric_HomingSpeedFast.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolSettings.SetToolTip(this.numeric_HomingSpeedFast, "Stepper motor step frequency: 1..10E6 [steps/s]");
            this.numeric_HomingSpeedFast.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_HomingSpeedFast.ValueChanged += new System.EventHandler(this.numeric_HomingSpeedFast_Leave);
            this.numeric_HomingSpeedFast.Leave += new System.EventHandler(this.numeric_HomingSpeedFast_Leave);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Enabled = false;
            this.label6.Location = new System.Drawing.Point(9, 128);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(106, 13);
            this.label6.TabIndex = 66;
            this.label6.Text = " Homing Speed Fast:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(201, 258);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(46, 13);
            this.label4.TabIndex = 64;
            this.label4.Text = "[uSteps]";
            this.label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // numeric_Test
            // 
            this.numeric_Test.Enabled = false;
            this.numeric_Test.Location = new System.Drawing.Point(118, 252);
            this.numeric_Test.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.numeric_Test.Minimum = new decimal(new int[] {
            99999999,
            0,
            0,
            -2147483648});
            this.numeric_Test.Name = "numeric_Test";
            this.numeric_Test.Size = new System.Drawing.Size(83, 20);
            this.numeric_Test.TabIndex = 63;
            this.numeric_Test.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolSettings.SetToolTip(this.numeric_Test, "# of uSteps to turn motor");
            this.numeric_Test.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // btn_Test
            // 
            this.btn_Test.Location = new System.Drawing.Point(37, 249);
            this.btn_Test.Name = "btn_Test";
            this.btn_Test.Size = new System.Drawing.Size(75, 23);
            this.btn_Test.TabIndex = 62;
            this.btn_Test.Text = "Move";
            this.btn_Test.UseVisualStyleBackColor = true;
            this.btn_Test.Visible = false;
            this.btn_Test.Click += new System.EventHandler(this.btn_Test_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(201, 179);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(73, 13);
            this.label3.TabIndex = 61;
            this.label3.Text = "1..65535 [mA]";
            this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(201, 86);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 13);
            this.label2.TabIndex = 59;
            this.label2.Text = "1..10E6 [steps/s]";
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Enabled = false;
            this.label1.Location = new System.Drawing.Point(40, 174);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 60;
            this.label1.Text = "Motor Current:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // numeric_Current
            // 
            this.numeric_Current.Enabled = false;
            this.numeric_Current.Location = new System.Drawing.Point(118, 172);
            this.numeric_Current.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numeric_Current.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_Current.Name = "numeric_Current";
            this.numeric_Current.Size = new System.Drawing.Size(83, 20);
            this.numeric_Current.TabIndex = 59;
            this.numeric_Current.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolSettings.SetToolTip(this.numeric_Current, "Motor current: 1..65535 [mA]");
            this.numeric_Current.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_Current.ValueChanged += new System.EventHandler(this.numeric_Current_Leave);
            this.numeric_Current.Leave += new System.EventHandler(this.numeric_Current_Leave);
            // 
            // btnLoadDefaultSettings
            // 
            this.btnLoadDefaultSettings.Location = new System.Drawing.Point(3, 369);
            this.btnLoadDefaultSettings.Name = "btnLoadDefaultSettings";
            this.btnLoadDefaultSettings.Size = new System.Drawing.Size(82, 26);
            this.btnLoadDefaultSettings.TabIndex = 59;
            this.btnLoadDefaultSettings.Text = "Load default";
            this.toolSettings.SetToolTip(this.btnLoadDefaultSettings, "Load factory default settings. All \"Watt Pilots\" are tested using such settings.\r" +
                    "\nThere is no guarantee, that optimized settings will work correctly.");
            this.btnLoadDefaultSettings.UseVisualStyleBackColor = true;
            this.btnLoadDefaultSettings.Click += new System.EventHandler(this.btn_LoadDefaults_Click);
            // 
            // labelDecelerationLimits
            // 
            this.labelDecelerationLimits.AutoSize = true;
            this.labelDecelerationLimits.Enabled = false;
            this.labelDecelerationLimits.Location = new System.Drawing.Point(201, 225);
            this.labelDecelerationLimits.Name = "labelDecelerationLimits";
            this.labelDecelerationLimits.Size = new System.Drawing.Size(105, 13);
            this.labelDecelerationLimits.TabIndex = 26;
            this.labelDecelerationLimits.Text = "1..65535 [steps/s^2]";
            this.labelDecelerationLimits.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnLoadOptimizedSettings
            // 
            this.btnLoadOptimizedSettings.Location = new System.Drawing.Point(240, 312);
            this.btnLoadOptimizedSettings.Name = "btnLoadOptimizedSettings";
            this.btnLoadOptimizedSettings.Size = new System.Drawing.Size(95, 26);
            this.btnLoadOptimizedSettings.TabIndex = 58;
            this.btnLoadOptimizedSettings.Text = "Load optimized";
            this.toolSettings.SetToolTip(this.btnLoadOptimizedSettings, "Load settings with higher speed and no acceleration. If \"Watt Pilot\" dies not work" +
                    " correctly with such settings,\r\nyou should use default settings by clicking on" +
                    " \"Load default settings..\" button.");
            this.btnLoadOptimizedSettings.UseVisualStyleBackColor = true;
            this.btnLoadOptimizedSettings.Click += new System.EventHandler(this.btnLoadOptimizedSettings_Click);
            // 
            // checkBox_En
            // 
            this.checkBox_En.AutoSize = true;
            this.checkBox_En.Enabled = false;
            this.checkBox_En.Location = new System.Drawing.Point(6, 19);
            this.checkBox_En.Name = "checkBox_En";
            this.checkBox_En.Size = new System.Drawing.Size(95, 17);
            this.checkBox_En.TabIndex = 2;
            this.checkBox_En.Text = "Motor Enabled";
            this.toolSettings.SetToolTip(this.checkBox_En, "If this is uncheked, no current is flowing through motor.\r\nUse it only for debuggi" +
                    "ng purpose.");
            this.checkBox_En.UseVisualStyleBackColor = true;
            this.checkBox_En.CheckedChanged += new System.EventHandler(this.checkBox_En_CheckedChanged);
            // 
            // numeric_FrequencyNom
            // 
            this.numeric_FrequencyNom.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.numeric_FrequencyNom.Enabled = false;
            this.numeric_FrequencyNom.Location = new System.Drawing.Point(118, 79);
            this.numeric_FrequencyNom.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numeric_FrequencyNom.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_FrequencyNom.Name = "numeric_FrequencyNom";
            this.numeric_FrequencyNom.Size = new System.Drawing.Size(83, 20);
            this.numeric_FrequencyNom.TabIndex = 35;
            this.numeric_FrequencyNom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolSettings.SetToolTip(this.numeric_FrequencyNom, "Stepper motor step frequency: 1..10E6 [steps/s]");
            this.numeric_FrequencyNom.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_FrequencyNom.ValueChanged += new System.EventHandler(this.numeric_Frequency_Leave);
            this.numeric_FrequencyNom.Leave += new System.EventHandler(this.numeric_Frequency_Leave);
            // 
            // labelDeceleration
            // 
            this.labelDeceleration.AutoSize = true;
            this.labelDeceleration.Enabled = false;
            this.labelDeceleration.Location = new System.Drawing.Point(44, 223);
            this.labelDeceleration.Name = "labelDeceleration";
            this.labelDeceleration.Size = new System.Drawing.Size(70, 13);
            this.labelDeceleration.TabIndex = 25;
            this.labelDeceleration.Text = "Deceleration:";
            this.labelDeceleration.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // numeric_Deceleration
            // 
            this.numeric_Deceleration.Enabled = false;
            this.numeric_Deceleration.Location = new System.Drawing.Point(118, 221);
            this.numeric_Deceleration.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numeric_Deceleration.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_Deceleration.Name = "numeric_Deceleration";
            this.numeric_Deceleration.Size = new System.Drawing.Size(83, 20);
            this.numeric_Deceleration.TabIndex = 24;
            this.numeric_Deceleration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolSettings.SetToolTip(this.numeric_Deceleration, "steps/s^2");
            this.numeric_Deceleration.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_Deceleration.ValueChanged += new System.EventHandler(this.numericDeceleration_ValueChanged);
            this.numeric_Deceleration.Leave += new System.EventHandler(this.numericDeceleration_ValueChanged);
            // 
            // labelaccelerationLimits
            // 
            this.labelaccelerationLimits.AutoSize = true;
            this.labelaccelerationLimits.Enabled = false;
            this.labelaccelerationLimits.Location = new System.Drawing.Point(201, 202);
            this.labelaccelerationLimits.Name = "labelaccelerationLimits";
            this.labelaccelerationLimits.Size = new System.Drawing.Size(105, 13);
            this.labelaccelerationLimits.TabIndex = 23;
            this.labelaccelerationLimits.Text = "1..65535 [steps/s^2]";
            this.labelaccelerationLimits.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // labelAcceleration
            // 
            this.labelAcceleration.AutoSize = true;
            this.labelAcceleration.Enabled = false;
            this.labelAcceleration.Location = new System.Drawing.Point(45, 200);
            this.labelAcceleration.Name = "labelAcceleration";
            this.labelAcceleration.Size = new System.Drawing.Size(69, 13);
            this.labelAcceleration.TabIndex = 22;
            this.labelAcceleration.Text = "Acceleration:";
            this.labelAcceleration.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // label_StepFreqNom
            // 
            this.label_StepFreqNom.AutoSize = true;
            this.label_StepFreqNom.Enabled = false;
            this.label_StepFreqNom.Location = new System.Drawing.Point(19, 81);
            this.label_StepFreqNom.Name = "label_StepFreqNom";
            this.label_StepFreqNom.Size = new System.Drawing.Size(97, 13);
            this.label_StepFreqNom.TabIndex = 36;
            this.label_StepFreqNom.Text = "Step Speed (Nom):";
            this.label_StepFreqNom.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // numeric_Acceleration
            // 
            this.numeric_Acceleration.Enabled = false;
            this.numeric_Acceleration.Location = new System.Drawing.Point(118, 198);
            this.numeric_Acceleration.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numeric_Acceleration.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_Acceleration.Name = "numeric_Acceleration";
            this.numeric_Acceleration.Size = new System.Drawing.Size(83, 20);
            this.numeric_Acceleration.TabIndex = 21;
            this.numeric_Acceleration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolSettings.SetToolTip(this.numeric_Acceleration, "steps/s^2");
            this.numeric_Acceleration.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numeric_Acceleration.ValueChanged += new System.EventHandler(this.numericAcceleration_ValueChanged);
            this.numeric_Acceleration.Leave += new System.EventHandler(this.numericAcceleration_ValueChanged);
            // 
            // comboBox_Resolution
            // 
            this.comboBox_Resolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Resolution.Enabled = false;
            this.comboBox_Resolution.FormattingEnabled = true;
            this.comboBox_Resolution.Location = new System.Drawing.Point(6, 53);
            this.comboBox_Resolution.Name = "comboBox_Resolution";
            this.comboBox_Resolution.Size = new System.Drawing.Size(256, 21);
            this.comboBox_Resolution.TabIndex = 15;
            this.toolSettings.SetToolTip(this.comboBox_Resolution, resources.GetString("comboBox_Resolution.ToolTip"));
            this.comboBox_Resolution.SelectedIndexChanged += new System.EventHandler(this.comboBox_Resolution_SelectedIndexChanged);
            // 
            // labelResolution
            // 
            this.labelResolution.AutoSize = true;
            this.labelResolution.Enabled = false;
            this.labelResolution.Location = new System.Drawing.Point(6, 37);
            this.labelResolution.Name = "labelResolution";
            this.labelResolution.Size = new System.Drawing.Size(60, 13);
            this.labelResolution.TabIndex = 16;
            this.labelResolution.Text = "Resolution:";
            // 
            // timer_Trackbars
            // 
            this.timer_Trackbars.Interval = 20;
            this.timer_Trackbars.Tag = "Trackbar lag removing timer";
            this.timer_Trackbars.Tick += new System.EventHandler(this.timer_Trackbars_Tick);
            // 
            // toolSettings
            // 
            this.toolSettings.AutoPopDelay = 30000;
            this.toolSettings.InitialDelay = 300;
            this.toolSettings.ReshowDelay = 100;
            // 
            // labelFocus
            // 
            this.labelFocus.AutoSize = true;
            this.labelFocus.Location = new System.Drawing.Point(221, 25);
            this.labelFocus.Name = "labelFocus";
            this.labelFocus.Size = new System.Drawing.Size(0, 13);
            this.labelFocus.TabIndex = 56;
            // 
            // FormSettings_PowerXp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(362, 447);
            this.Controls.Add(this.labelFocus);
            this.Controls.Add(this.groupBoxGeneralSettings);
            this.Controls.Add(this.btn_SaveSettings);
            this.Controls.Add(this.btn_ReadSettings);
            this.Controls.Add(this.btnLoadDefaultSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormSettings_PowerXp";
            this.Text = "..";
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.groupBoxGeneralSettings.ResumeLayout(false);
            this.groupBoxGeneralSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_FrequencyMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_HomingSpeedSlow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_HomingSpeedFast)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Test)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Current)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_FrequencyNom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Deceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Acceleration)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion
    }
}
