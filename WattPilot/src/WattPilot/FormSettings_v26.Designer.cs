namespace WattPilot
{
    partial class FormSettings_v26
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettings_v26));
            this.btn_SaveSettings = new System.Windows.Forms.Button();
            this.btn_ReadSettings = new System.Windows.Forms.Button();
            this.groupBoxGeneralSettings = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.checkBoxAcceleration = new System.Windows.Forms.CheckBox();
            this.btnLoadDefaultSettings = new System.Windows.Forms.Button();
            this.labelDecelerationLimits = new System.Windows.Forms.Label();
            this.checkBoxDeceleration = new System.Windows.Forms.CheckBox();
            this.btnLoadOptimizedSettings = new System.Windows.Forms.Button();
            this.checkBox_En = new System.Windows.Forms.CheckBox();
            this.numeric_Frequency = new System.Windows.Forms.NumericUpDown();
            this.labelDeceleration = new System.Windows.Forms.Label();
            this.numericDeceleration = new System.Windows.Forms.NumericUpDown();
            this.checkBoxZpResetU = new System.Windows.Forms.CheckBox();
            this.labelaccelerationLimits = new System.Windows.Forms.Label();
            this.labelAcceleration = new System.Windows.Forms.Label();
            this.labelFrequency = new System.Windows.Forms.Label();
            this.labelText_FreqLimits = new System.Windows.Forms.Label();
            this.numericAcceleration = new System.Windows.Forms.NumericUpDown();
            this.labelText_SpeedLimits = new System.Windows.Forms.Label();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.numeric_Speed = new System.Windows.Forms.NumericUpDown();
            this.comboBox_Resolution = new System.Windows.Forms.ComboBox();
            this.labelResolution = new System.Windows.Forms.Label();
            this.checkBoxZpReportU = new System.Windows.Forms.CheckBox();
            this.trackBar_Ws = new System.Windows.Forms.TrackBar();
            this.labelStandByCurrent = new System.Windows.Forms.Label();
            this.labelMotionCurrent = new System.Windows.Forms.Label();
            this.trackBar_Wm = new System.Windows.Forms.TrackBar();
            this.timer_Trackbars = new System.Windows.Forms.Timer(this.components);
            this.toolSettings = new System.Windows.Forms.ToolTip(this.components);
            this.trackBarTTL = new System.Windows.Forms.TrackBar();
            this.checkBoxSoftwareEnable = new System.Windows.Forms.CheckBox();
            this.checkBoxSoftwareDirInput = new System.Windows.Forms.CheckBox();
            this.labelFocus = new System.Windows.Forms.Label();
            this.groupBoxTtlStepDirSettings = new System.Windows.Forms.GroupBox();
            this.checkBoxCountStepsT = new System.Windows.Forms.CheckBox();
            this.checkBoxZpResetT = new System.Windows.Forms.CheckBox();
            this.checkBoxZpReportT = new System.Windows.Forms.CheckBox();
            this.comboBoxEnValue = new System.Windows.Forms.ComboBox();
            this.comboBoxDirValue = new System.Windows.Forms.ComboBox();
            this.labelStepDirCurrent = new System.Windows.Forms.Label();
            this.maskedTextBoxPassword = new System.Windows.Forms.MaskedTextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.groupBoxCurrent = new System.Windows.Forms.GroupBox();
            this.groupBoxGeneralSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Frequency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericDeceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericAcceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Speed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Ws)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Wm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTTL)).BeginInit();
            this.groupBoxTtlStepDirSettings.SuspendLayout();
            this.groupBoxCurrent.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_SaveSettings
            // 
            this.btn_SaveSettings.Enabled = false;
            this.btn_SaveSettings.Location = new System.Drawing.Point(277, 185);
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
            this.btn_ReadSettings.Location = new System.Drawing.Point(426, 185);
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
            this.groupBoxGeneralSettings.Controls.Add(this.button1);
            this.groupBoxGeneralSettings.Controls.Add(this.checkBoxAcceleration);
            this.groupBoxGeneralSettings.Controls.Add(this.btnLoadDefaultSettings);
            this.groupBoxGeneralSettings.Controls.Add(this.labelDecelerationLimits);
            this.groupBoxGeneralSettings.Controls.Add(this.checkBoxDeceleration);
            this.groupBoxGeneralSettings.Controls.Add(this.btnLoadOptimizedSettings);
            this.groupBoxGeneralSettings.Controls.Add(this.checkBox_En);
            this.groupBoxGeneralSettings.Controls.Add(this.numeric_Frequency);
            this.groupBoxGeneralSettings.Controls.Add(this.labelDeceleration);
            this.groupBoxGeneralSettings.Controls.Add(this.numericDeceleration);
            this.groupBoxGeneralSettings.Controls.Add(this.checkBoxZpResetU);
            this.groupBoxGeneralSettings.Controls.Add(this.labelaccelerationLimits);
            this.groupBoxGeneralSettings.Controls.Add(this.labelAcceleration);
            this.groupBoxGeneralSettings.Controls.Add(this.labelFrequency);
            this.groupBoxGeneralSettings.Controls.Add(this.labelText_FreqLimits);
            this.groupBoxGeneralSettings.Controls.Add(this.numericAcceleration);
            this.groupBoxGeneralSettings.Controls.Add(this.labelText_SpeedLimits);
            this.groupBoxGeneralSettings.Controls.Add(this.labelSpeed);
            this.groupBoxGeneralSettings.Controls.Add(this.numeric_Speed);
            this.groupBoxGeneralSettings.Controls.Add(this.comboBox_Resolution);
            this.groupBoxGeneralSettings.Controls.Add(this.labelResolution);
            this.groupBoxGeneralSettings.Controls.Add(this.checkBoxZpReportU);
            this.groupBoxGeneralSettings.Location = new System.Drawing.Point(3, 4);
            this.groupBoxGeneralSettings.Name = "groupBoxGeneralSettings";
            this.groupBoxGeneralSettings.Size = new System.Drawing.Size(268, 130);
            this.groupBoxGeneralSettings.TabIndex = 54;
            this.groupBoxGeneralSettings.TabStop = false;
            this.groupBoxGeneralSettings.Text = "General Settings";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(155, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(107, 35);
            this.button1.TabIndex = 61;
            this.button1.Text = "Change mismatched SN...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // checkBoxAcceleration
            // 
            this.checkBoxAcceleration.AutoSize = true;
            this.checkBoxAcceleration.Enabled = false;
            this.checkBoxAcceleration.Location = new System.Drawing.Point(6, 106);
            this.checkBoxAcceleration.Name = "checkBoxAcceleration";
            this.checkBoxAcceleration.Size = new System.Drawing.Size(77, 17);
            this.checkBoxAcceleration.TabIndex = 60;
            this.checkBoxAcceleration.Text = "Accelerate";
            this.toolSettings.SetToolTip(this.checkBoxAcceleration, "If checked, motor will increase rotation speed from zero to max linearly.\r\nIf unchecked, motor will move immediatelly - this is more faster.\r\nDefault is unchecked.");
            this.checkBoxAcceleration.UseVisualStyleBackColor = true;
            this.checkBoxAcceleration.CheckedChanged += new System.EventHandler(this.checkBoxAcceleration_CheckedChanged);
            // 
            // btnLoadDefaultSettings
            // 
            this.btnLoadDefaultSettings.Location = new System.Drawing.Point(182, 262);
            this.btnLoadDefaultSettings.Name = "btnLoadDefaultSettings";
            this.btnLoadDefaultSettings.Size = new System.Drawing.Size(80, 22);
            this.btnLoadDefaultSettings.TabIndex = 59;
            this.btnLoadDefaultSettings.Text = "Load default";
            this.toolSettings.SetToolTip(this.btnLoadDefaultSettings, "Load factory default settings. All \"Watt Pilots\" are tested using such settings.\r\nThere is no guarantee, that optimized settings will work correctly.");
            this.btnLoadDefaultSettings.UseVisualStyleBackColor = true;
            this.btnLoadDefaultSettings.Click += new System.EventHandler(this.btn_LoadDefaults_Click);
            // 
            // labelDecelerationLimits
            // 
            this.labelDecelerationLimits.AutoSize = true;
            this.labelDecelerationLimits.Enabled = false;
            this.labelDecelerationLimits.Location = new System.Drawing.Point(161, 206);
            this.labelDecelerationLimits.Name = "labelDecelerationLimits";
            this.labelDecelerationLimits.Size = new System.Drawing.Size(46, 13);
            this.labelDecelerationLimits.TabIndex = 26;
            this.labelDecelerationLimits.Text = "(0 - 255)";
            this.labelDecelerationLimits.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // checkBoxDeceleration
            // 
            this.checkBoxDeceleration.AutoSize = true;
            this.checkBoxDeceleration.Enabled = false;
            this.checkBoxDeceleration.Location = new System.Drawing.Point(129, 107);
            this.checkBoxDeceleration.Name = "checkBoxDeceleration";
            this.checkBoxDeceleration.Size = new System.Drawing.Size(78, 17);
            this.checkBoxDeceleration.TabIndex = 59;
            this.checkBoxDeceleration.Text = "Decelerate";
            this.toolSettings.SetToolTip(this.checkBoxDeceleration, "If checked, motor will decrease rotation speed from max to zero linearly.\r\nIf unchecked, motor will stop immediatelly - this is more faster.\r\nDefault is unchecked.");
            this.checkBoxDeceleration.UseVisualStyleBackColor = true;
            this.checkBoxDeceleration.CheckedChanged += new System.EventHandler(this.checkBoxDeceleration_CheckedChanged);
            // 
            // btnLoadOptimizedSettings
            // 
            this.btnLoadOptimizedSettings.Location = new System.Drawing.Point(83, 262);
            this.btnLoadOptimizedSettings.Name = "btnLoadOptimizedSettings";
            this.btnLoadOptimizedSettings.Size = new System.Drawing.Size(95, 22);
            this.btnLoadOptimizedSettings.TabIndex = 58;
            this.btnLoadOptimizedSettings.Text = "Load optimized";
            this.toolSettings.SetToolTip(this.btnLoadOptimizedSettings, "Load settings with higher speed and no acceleration. If \"Watt Pilot\" dies not work correctly with such settings,\r\nyou should use default settings by clicking on \"Load default settings..\" button.");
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
            this.toolSettings.SetToolTip(this.checkBox_En, "If this is uncheked, no current is flowing through motor.\r\nUse it only for debugging purpose.");
            this.checkBox_En.UseVisualStyleBackColor = true;
            this.checkBox_En.CheckedChanged += new System.EventHandler(this.checkBox_En_CheckedChanged);
            // 
            // numeric_Frequency
            // 
            this.numeric_Frequency.DecimalPlaces = 1;
            this.numeric_Frequency.Enabled = false;
            this.numeric_Frequency.Location = new System.Drawing.Point(89, 79);
            this.numeric_Frequency.Maximum = new decimal(new int[] {
            66000,
            0,
            0,
            0});
            this.numeric_Frequency.Name = "numeric_Frequency";
            this.numeric_Frequency.Size = new System.Drawing.Size(83, 20);
            this.numeric_Frequency.TabIndex = 35;
            this.numeric_Frequency.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolSettings.SetToolTip(this.numeric_Frequency, "Stepper motor maximal step frequency, or speed.");
            this.numeric_Frequency.ValueChanged += new System.EventHandler(this.numeric_Frequency_ValueChanged);
            this.numeric_Frequency.Leave += new System.EventHandler(this.numeric_Frequency_Leave);
            // 
            // labelDeceleration
            // 
            this.labelDeceleration.AutoSize = true;
            this.labelDeceleration.Enabled = false;
            this.labelDeceleration.Location = new System.Drawing.Point(3, 209);
            this.labelDeceleration.Name = "labelDeceleration";
            this.labelDeceleration.Size = new System.Drawing.Size(70, 13);
            this.labelDeceleration.TabIndex = 25;
            this.labelDeceleration.Text = "Deceleration:";
            this.labelDeceleration.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // numericDeceleration
            // 
            this.numericDeceleration.Enabled = false;
            this.numericDeceleration.Location = new System.Drawing.Point(78, 202);
            this.numericDeceleration.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numericDeceleration.Name = "numericDeceleration";
            this.numericDeceleration.Size = new System.Drawing.Size(83, 20);
            this.numericDeceleration.TabIndex = 24;
            this.toolSettings.SetToolTip(this.numericDeceleration, "Enter \"0\" to move motor without deceleration. \"232\" should be entered if motor speed is more than 59000");
            this.numericDeceleration.ValueChanged += new System.EventHandler(this.numericDeceleration_ValueChanged);
            // 
            // checkBoxZpResetU
            // 
            this.checkBoxZpResetU.AutoSize = true;
            this.checkBoxZpResetU.Enabled = false;
            this.checkBoxZpResetU.Location = new System.Drawing.Point(6, 245);
            this.checkBoxZpResetU.Name = "checkBoxZpResetU";
            this.checkBoxZpResetU.Size = new System.Drawing.Size(170, 17);
            this.checkBoxZpResetU.TabIndex = 4;
            this.checkBoxZpResetU.Text = "Reset position after limit switch";
            this.toolSettings.SetToolTip(this.checkBoxZpResetU, "When checked, controller resets position counter to \"0\" after hitting \"home position\" switch. For debugging purpose only, default is unchecked.");
            this.checkBoxZpResetU.UseVisualStyleBackColor = true;
            this.checkBoxZpResetU.CheckedChanged += new System.EventHandler(this.checkBoxZpResetU_CheckedChanged);
            // 
            // labelaccelerationLimits
            // 
            this.labelaccelerationLimits.AutoSize = true;
            this.labelaccelerationLimits.Enabled = false;
            this.labelaccelerationLimits.Location = new System.Drawing.Point(161, 183);
            this.labelaccelerationLimits.Name = "labelaccelerationLimits";
            this.labelaccelerationLimits.Size = new System.Drawing.Size(46, 13);
            this.labelaccelerationLimits.TabIndex = 23;
            this.labelaccelerationLimits.Text = "(0 - 255)";
            this.labelaccelerationLimits.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // labelAcceleration
            // 
            this.labelAcceleration.AutoSize = true;
            this.labelAcceleration.Enabled = false;
            this.labelAcceleration.Location = new System.Drawing.Point(3, 186);
            this.labelAcceleration.Name = "labelAcceleration";
            this.labelAcceleration.Size = new System.Drawing.Size(69, 13);
            this.labelAcceleration.TabIndex = 22;
            this.labelAcceleration.Text = "Acceleration:";
            this.labelAcceleration.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // labelFrequency
            // 
            this.labelFrequency.AutoSize = true;
            this.labelFrequency.Enabled = false;
            this.labelFrequency.Location = new System.Drawing.Point(3, 82);
            this.labelFrequency.Name = "labelFrequency";
            this.labelFrequency.Size = new System.Drawing.Size(85, 13);
            this.labelFrequency.TabIndex = 36;
            this.labelFrequency.Text = "Step Frequency:";
            this.labelFrequency.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // labelText_FreqLimits
            // 
            this.labelText_FreqLimits.AutoSize = true;
            this.labelText_FreqLimits.Enabled = false;
            this.labelText_FreqLimits.Location = new System.Drawing.Point(171, 82);
            this.labelText_FreqLimits.Name = "labelText_FreqLimits";
            this.labelText_FreqLimits.Size = new System.Drawing.Size(13, 13);
            this.labelText_FreqLimits.TabIndex = 37;
            this.labelText_FreqLimits.Text = "()";
            this.labelText_FreqLimits.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // numericAcceleration
            // 
            this.numericAcceleration.Enabled = false;
            this.numericAcceleration.Location = new System.Drawing.Point(78, 179);
            this.numericAcceleration.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numericAcceleration.Name = "numericAcceleration";
            this.numericAcceleration.Size = new System.Drawing.Size(83, 20);
            this.numericAcceleration.TabIndex = 21;
            this.toolSettings.SetToolTip(this.numericAcceleration, "Enter \"0\" to move motor without acceleration. \"232\" should be entered if motor speed is more than 59000");
            this.numericAcceleration.ValueChanged += new System.EventHandler(this.numericAcceleration_ValueChanged);
            // 
            // labelText_SpeedLimits
            // 
            this.labelText_SpeedLimits.AutoSize = true;
            this.labelText_SpeedLimits.Enabled = false;
            this.labelText_SpeedLimits.Location = new System.Drawing.Point(162, 159);
            this.labelText_SpeedLimits.Name = "labelText_SpeedLimits";
            this.labelText_SpeedLimits.Size = new System.Drawing.Size(13, 13);
            this.labelText_SpeedLimits.TabIndex = 20;
            this.labelText_SpeedLimits.Text = "()";
            this.labelText_SpeedLimits.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // labelSpeed
            // 
            this.labelSpeed.AutoSize = true;
            this.labelSpeed.Enabled = false;
            this.labelSpeed.Location = new System.Drawing.Point(3, 163);
            this.labelSpeed.Name = "labelSpeed";
            this.labelSpeed.Size = new System.Drawing.Size(61, 13);
            this.labelSpeed.TabIndex = 19;
            this.labelSpeed.Text = "Speed (int):";
            this.labelSpeed.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // numeric_Speed
            // 
            this.numeric_Speed.Enabled = false;
            this.numeric_Speed.Location = new System.Drawing.Point(79, 156);
            this.numeric_Speed.Maximum = new decimal(new int[] {
            66000,
            0,
            0,
            0});
            this.numeric_Speed.Name = "numeric_Speed";
            this.numeric_Speed.Size = new System.Drawing.Size(83, 20);
            this.numeric_Speed.TabIndex = 18;
            this.numeric_Speed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolSettings.SetToolTip(this.numeric_Speed, "Waveplates holder angular velocity parameter, can be converted\r\nto step frequency or degrees per second. Higher value means higher speed.\r\nSpeed parameter is not linear.");
            this.numeric_Speed.ValueChanged += new System.EventHandler(this.numeric_Speed_ValueChanged);
            this.numeric_Speed.Leave += new System.EventHandler(this.numericSpeed_Leave);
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
            // checkBoxZpReportU
            // 
            this.checkBoxZpReportU.AutoSize = true;
            this.checkBoxZpReportU.Enabled = false;
            this.checkBoxZpReportU.Location = new System.Drawing.Point(6, 227);
            this.checkBoxZpReportU.Name = "checkBoxZpReportU";
            this.checkBoxZpReportU.Size = new System.Drawing.Size(172, 17);
            this.checkBoxZpReportU.TabIndex = 3;
            this.checkBoxZpReportU.Text = "Report Hardware Zero Position";
            this.toolSettings.SetToolTip(this.checkBoxZpReportU, "When checked, controller sends its position after hitting \"home position\" switch. For debugging only, default is unchecked.");
            this.checkBoxZpReportU.UseVisualStyleBackColor = true;
            this.checkBoxZpReportU.CheckedChanged += new System.EventHandler(this.checkBoxZpReportU_CheckedChanged);
            // 
            // trackBar_Ws
            // 
            this.trackBar_Ws.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar_Ws.Enabled = false;
            this.trackBar_Ws.Location = new System.Drawing.Point(6, 123);
            this.trackBar_Ws.Maximum = 255;
            this.trackBar_Ws.Name = "trackBar_Ws";
            this.trackBar_Ws.Size = new System.Drawing.Size(242, 45);
            this.trackBar_Ws.TabIndex = 33;
            this.trackBar_Ws.TickFrequency = 5;
            this.toolSettings.SetToolTip(this.trackBar_Ws, "Move this slider to change maximum current applied to motor if motor is not moving (holding torque)");
            this.trackBar_Ws.Scroll += new System.EventHandler(this.trackBar_Ws_Scroll);
            // 
            // labelStandByCurrent
            // 
            this.labelStandByCurrent.AutoSize = true;
            this.labelStandByCurrent.Enabled = false;
            this.labelStandByCurrent.Location = new System.Drawing.Point(10, 110);
            this.labelStandByCurrent.Name = "labelStandByCurrent";
            this.labelStandByCurrent.Size = new System.Drawing.Size(101, 13);
            this.labelStandByCurrent.TabIndex = 31;
            this.labelStandByCurrent.Text = "DIDELIS TEKSTAS";
            this.labelStandByCurrent.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // labelMotionCurrent
            // 
            this.labelMotionCurrent.AutoSize = true;
            this.labelMotionCurrent.Enabled = false;
            this.labelMotionCurrent.Location = new System.Drawing.Point(10, 53);
            this.labelMotionCurrent.Name = "labelMotionCurrent";
            this.labelMotionCurrent.Size = new System.Drawing.Size(101, 13);
            this.labelMotionCurrent.TabIndex = 28;
            this.labelMotionCurrent.Text = "DIDELIS TEKSTAS";
            this.labelMotionCurrent.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // trackBar_Wm
            // 
            this.trackBar_Wm.Enabled = false;
            this.trackBar_Wm.Location = new System.Drawing.Point(6, 66);
            this.trackBar_Wm.Maximum = 255;
            this.trackBar_Wm.Name = "trackBar_Wm";
            this.trackBar_Wm.Size = new System.Drawing.Size(242, 45);
            this.trackBar_Wm.TabIndex = 20;
            this.trackBar_Wm.TickFrequency = 5;
            this.toolSettings.SetToolTip(this.trackBar_Wm, "Move this slider to change maximum current applied to motor while moving");
            this.trackBar_Wm.Scroll += new System.EventHandler(this.trackBarWm_Scroll);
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
            // trackBarTTL
            // 
            this.trackBarTTL.Enabled = false;
            this.trackBarTTL.Location = new System.Drawing.Point(6, 180);
            this.trackBarTTL.Maximum = 255;
            this.trackBarTTL.Name = "trackBarTTL";
            this.trackBarTTL.Size = new System.Drawing.Size(242, 45);
            this.trackBarTTL.TabIndex = 36;
            this.trackBarTTL.TickFrequency = 5;
            this.toolSettings.SetToolTip(this.trackBarTTL, resources.GetString("trackBarTTL.ToolTip"));
            this.trackBarTTL.Visible = false;
            this.trackBarTTL.Scroll += new System.EventHandler(this.trackBarTTL_Scroll);
            // 
            // checkBoxSoftwareEnable
            // 
            this.checkBoxSoftwareEnable.AutoSize = true;
            this.checkBoxSoftwareEnable.Location = new System.Drawing.Point(6, 15);
            this.checkBoxSoftwareEnable.Name = "checkBoxSoftwareEnable";
            this.checkBoxSoftwareEnable.Size = new System.Drawing.Size(134, 17);
            this.checkBoxSoftwareEnable.TabIndex = 30;
            this.checkBoxSoftwareEnable.Text = "Overwrite Enable Input";
            this.toolSettings.SetToolTip(this.checkBoxSoftwareEnable, "Check this if \"Enable\" pins 3 and 11 in DB15 connector should be software overwritten\r\nas allways high or low. See user manual for details about step dir interface.");
            this.checkBoxSoftwareEnable.UseVisualStyleBackColor = true;
            this.checkBoxSoftwareEnable.CheckedChanged += new System.EventHandler(this.checkBoxSoftwareEnable_CheckedChanged);
            // 
            // checkBoxSoftwareDirInput
            // 
            this.checkBoxSoftwareDirInput.AutoSize = true;
            this.checkBoxSoftwareDirInput.Location = new System.Drawing.Point(6, 38);
            this.checkBoxSoftwareDirInput.Name = "checkBoxSoftwareDirInput";
            this.checkBoxSoftwareDirInput.Size = new System.Drawing.Size(114, 17);
            this.checkBoxSoftwareDirInput.TabIndex = 28;
            this.checkBoxSoftwareDirInput.Text = "Overwrite Dir Input";
            this.toolSettings.SetToolTip(this.checkBoxSoftwareDirInput, "Check this if \"Direction\" pins 2 and 10 in DB15 connector should be software overwritten.\r\nSee user manual for details about step dir interface.");
            this.checkBoxSoftwareDirInput.UseVisualStyleBackColor = true;
            this.checkBoxSoftwareDirInput.CheckedChanged += new System.EventHandler(this.checkBoxSoftwareDirInput_CheckedChanged);
            // 
            // labelFocus
            // 
            this.labelFocus.AutoSize = true;
            this.labelFocus.Location = new System.Drawing.Point(221, 25);
            this.labelFocus.Name = "labelFocus";
            this.labelFocus.Size = new System.Drawing.Size(0, 13);
            this.labelFocus.TabIndex = 56;
            // 
            // groupBoxTtlStepDirSettings
            // 
            this.groupBoxTtlStepDirSettings.Controls.Add(this.checkBoxCountStepsT);
            this.groupBoxTtlStepDirSettings.Controls.Add(this.checkBoxZpResetT);
            this.groupBoxTtlStepDirSettings.Controls.Add(this.checkBoxZpReportT);
            this.groupBoxTtlStepDirSettings.Controls.Add(this.checkBoxSoftwareEnable);
            this.groupBoxTtlStepDirSettings.Controls.Add(this.comboBoxEnValue);
            this.groupBoxTtlStepDirSettings.Controls.Add(this.checkBoxSoftwareDirInput);
            this.groupBoxTtlStepDirSettings.Controls.Add(this.comboBoxDirValue);
            this.groupBoxTtlStepDirSettings.Location = new System.Drawing.Point(3, 137);
            this.groupBoxTtlStepDirSettings.Name = "groupBoxTtlStepDirSettings";
            this.groupBoxTtlStepDirSettings.Size = new System.Drawing.Size(268, 63);
            this.groupBoxTtlStepDirSettings.TabIndex = 57;
            this.groupBoxTtlStepDirSettings.TabStop = false;
            this.groupBoxTtlStepDirSettings.Text = "Step-Dir Settings";
            // 
            // checkBoxCountStepsT
            // 
            this.checkBoxCountStepsT.AutoSize = true;
            this.checkBoxCountStepsT.Location = new System.Drawing.Point(6, 271);
            this.checkBoxCountStepsT.Name = "checkBoxCountStepsT";
            this.checkBoxCountStepsT.Size = new System.Drawing.Size(81, 17);
            this.checkBoxCountStepsT.TabIndex = 27;
            this.checkBoxCountStepsT.Text = "CountSteps";
            this.checkBoxCountStepsT.UseVisualStyleBackColor = true;
            // 
            // checkBoxZpResetT
            // 
            this.checkBoxZpResetT.AutoSize = true;
            this.checkBoxZpResetT.Location = new System.Drawing.Point(6, 248);
            this.checkBoxZpResetT.Name = "checkBoxZpResetT";
            this.checkBoxZpResetT.Size = new System.Drawing.Size(178, 17);
            this.checkBoxZpResetT.TabIndex = 27;
            this.checkBoxZpResetT.Text = "Reset Position if in Zero Position";
            this.checkBoxZpResetT.UseVisualStyleBackColor = true;
            // 
            // checkBoxZpReportT
            // 
            this.checkBoxZpReportT.AutoSize = true;
            this.checkBoxZpReportT.Location = new System.Drawing.Point(6, 225);
            this.checkBoxZpReportT.Name = "checkBoxZpReportT";
            this.checkBoxZpReportT.Size = new System.Drawing.Size(172, 17);
            this.checkBoxZpReportT.TabIndex = 27;
            this.checkBoxZpReportT.Text = "Report Hardware Zero Position";
            this.checkBoxZpReportT.UseVisualStyleBackColor = true;
            // 
            // comboBoxEnValue
            // 
            this.comboBoxEnValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEnValue.FormattingEnabled = true;
            this.comboBoxEnValue.Items.AddRange(new object[] {
            "Enabled",
            "Disabled"});
            this.comboBoxEnValue.Location = new System.Drawing.Point(146, 13);
            this.comboBoxEnValue.Name = "comboBoxEnValue";
            this.comboBoxEnValue.Size = new System.Drawing.Size(99, 21);
            this.comboBoxEnValue.TabIndex = 29;
            this.comboBoxEnValue.SelectedIndexChanged += new System.EventHandler(this.comboBoxEnValue_SelectedIndexChanged);
            // 
            // comboBoxDirValue
            // 
            this.comboBoxDirValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDirValue.FormattingEnabled = true;
            this.comboBoxDirValue.Items.AddRange(new object[] {
            "ClockWise",
            "CounterClockWise"});
            this.comboBoxDirValue.Location = new System.Drawing.Point(146, 36);
            this.comboBoxDirValue.Name = "comboBoxDirValue";
            this.comboBoxDirValue.Size = new System.Drawing.Size(99, 21);
            this.comboBoxDirValue.TabIndex = 18;
            this.comboBoxDirValue.SelectedIndexChanged += new System.EventHandler(this.comboBoxDirValue_SelectedIndexChanged);
            // 
            // labelStepDirCurrent
            // 
            this.labelStepDirCurrent.AutoSize = true;
            this.labelStepDirCurrent.Enabled = false;
            this.labelStepDirCurrent.Location = new System.Drawing.Point(10, 167);
            this.labelStepDirCurrent.Name = "labelStepDirCurrent";
            this.labelStepDirCurrent.Size = new System.Drawing.Size(101, 13);
            this.labelStepDirCurrent.TabIndex = 35;
            this.labelStepDirCurrent.Text = "DIDELIS TEKSTAS";
            this.labelStepDirCurrent.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.labelStepDirCurrent.Visible = false;
            // 
            // maskedTextBoxPassword
            // 
            this.maskedTextBoxPassword.Location = new System.Drawing.Point(136, 32);
            this.maskedTextBoxPassword.Name = "maskedTextBoxPassword";
            this.maskedTextBoxPassword.PasswordChar = '*';
            this.maskedTextBoxPassword.Size = new System.Drawing.Size(108, 20);
            this.maskedTextBoxPassword.TabIndex = 60;
            this.maskedTextBoxPassword.TextChanged += new System.EventHandler(this.maskedTextBoxPassword_TextChanged);
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(10, 19);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(229, 26);
            this.labelPassword.TabIndex = 61;
            this.labelPassword.Text = "Enter security passphrase found in user manual\r\nsection \"Motor settings\":";
            this.labelPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxCurrent
            // 
            this.groupBoxCurrent.Controls.Add(this.trackBarTTL);
            this.groupBoxCurrent.Controls.Add(this.labelStepDirCurrent);
            this.groupBoxCurrent.Controls.Add(this.maskedTextBoxPassword);
            this.groupBoxCurrent.Controls.Add(this.labelPassword);
            this.groupBoxCurrent.Controls.Add(this.trackBar_Wm);
            this.groupBoxCurrent.Controls.Add(this.labelMotionCurrent);
            this.groupBoxCurrent.Controls.Add(this.labelStandByCurrent);
            this.groupBoxCurrent.Controls.Add(this.trackBar_Ws);
            this.groupBoxCurrent.Location = new System.Drawing.Point(275, 4);
            this.groupBoxCurrent.Name = "groupBoxCurrent";
            this.groupBoxCurrent.Size = new System.Drawing.Size(252, 172);
            this.groupBoxCurrent.TabIndex = 58;
            this.groupBoxCurrent.TabStop = false;
            this.groupBoxCurrent.Text = "Motor Current";
            // 
            // FormSettings_v26
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 215);
            this.Controls.Add(this.groupBoxCurrent);
            this.Controls.Add(this.groupBoxTtlStepDirSettings);
            this.Controls.Add(this.labelFocus);
            this.Controls.Add(this.groupBoxGeneralSettings);
            this.Controls.Add(this.btn_SaveSettings);
            this.Controls.Add(this.btn_ReadSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormSettings_v26";
            this.Text = "..";
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.groupBoxGeneralSettings.ResumeLayout(false);
            this.groupBoxGeneralSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Frequency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericDeceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericAcceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_Speed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Ws)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Wm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTTL)).EndInit();
            this.groupBoxTtlStepDirSettings.ResumeLayout(false);
            this.groupBoxTtlStepDirSettings.PerformLayout();
            this.groupBoxCurrent.ResumeLayout(false);
            this.groupBoxCurrent.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btn_SaveSettings;
        private System.Windows.Forms.Button btn_ReadSettings;
        private System.Windows.Forms.GroupBox groupBoxGeneralSettings;
        private System.Windows.Forms.TrackBar trackBar_Ws;
        private System.Windows.Forms.Label labelStandByCurrent;
        private System.Windows.Forms.Label labelMotionCurrent;
        private System.Windows.Forms.Label labelDecelerationLimits;
        private System.Windows.Forms.Label labelDeceleration;
        private System.Windows.Forms.NumericUpDown numericDeceleration;
        private System.Windows.Forms.CheckBox checkBoxZpResetU;
        private System.Windows.Forms.Label labelaccelerationLimits;
        private System.Windows.Forms.Label labelAcceleration;
        private System.Windows.Forms.NumericUpDown numericAcceleration;
        private System.Windows.Forms.Label labelText_SpeedLimits;
        private System.Windows.Forms.Label labelSpeed;
        private System.Windows.Forms.NumericUpDown numeric_Speed;
        private System.Windows.Forms.Label labelResolution;
        private System.Windows.Forms.CheckBox checkBox_En;
        private System.Windows.Forms.CheckBox checkBoxZpReportU;
        private System.Windows.Forms.TrackBar trackBar_Wm;
        private System.Windows.Forms.Label labelText_FreqLimits;
        private System.Windows.Forms.NumericUpDown numeric_Frequency;
        private System.Windows.Forms.Label labelFrequency;
        private System.Windows.Forms.Timer timer_Trackbars;
        private System.Windows.Forms.ToolTip toolSettings;
        private System.Windows.Forms.ComboBox comboBox_Resolution;
        private System.Windows.Forms.Label labelFocus;
        private System.Windows.Forms.GroupBox groupBoxTtlStepDirSettings;
        private System.Windows.Forms.TrackBar trackBarTTL;
        private System.Windows.Forms.Label labelStepDirCurrent;
        private System.Windows.Forms.CheckBox checkBoxCountStepsT;
        private System.Windows.Forms.CheckBox checkBoxZpResetT;
        private System.Windows.Forms.CheckBox checkBoxZpReportT;
        private System.Windows.Forms.CheckBox checkBoxSoftwareEnable;
        private System.Windows.Forms.ComboBox comboBoxEnValue;
        private System.Windows.Forms.CheckBox checkBoxSoftwareDirInput;
        private System.Windows.Forms.ComboBox comboBoxDirValue;
        private System.Windows.Forms.Button btnLoadDefaultSettings;
        private System.Windows.Forms.Button btnLoadOptimizedSettings;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxPassword;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.GroupBox groupBoxCurrent;
        private System.Windows.Forms.CheckBox checkBoxDeceleration;
        private System.Windows.Forms.CheckBox checkBoxAcceleration;
        private System.Windows.Forms.Button button1;
    }
}
