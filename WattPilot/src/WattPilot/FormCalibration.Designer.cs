namespace WattPilot
{
    partial class FormCalibration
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCalibration));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnGoHome = new System.Windows.Forms.Button();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.labelOldOffset = new System.Windows.Forms.Label();
            this.labelText_OffsetCalculated = new System.Windows.Forms.Label();
            this.lblAngularOffset = new System.Windows.Forms.Label();
            this.textBoxAngularOffset = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.labelTxtMeasUnits1 = new System.Windows.Forms.Label();
            this.textBoxMeasurementUnits = new System.Windows.Forms.TextBox();
            this.checkBoxUseAbsoluteMeasUnits = new System.Windows.Forms.CheckBox();
            this.labelMaxUnits = new System.Windows.Forms.Label();
            this.textBoxMin = new System.Windows.Forms.TextBox();
            this.labelMinUnits = new System.Windows.Forms.Label();
            this.LabelTxtEnMin = new System.Windows.Forms.Label();
            this.textBoxMax = new System.Windows.Forms.TextBox();
            this.LabelTxtEnMax = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.radioButtonMaximum = new System.Windows.Forms.RadioButton();
            this.radioButtonMinimum = new System.Windows.Forms.RadioButton();
            this.labelHintPressButton = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnBackward = new System.Windows.Forms.Button();
            this.btnForward = new System.Windows.Forms.Button();
            this.labelHint1 = new System.Windows.Forms.Label();
            this.b8 = new System.Windows.Forms.Button();
            this.b4 = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.labelStepPosition = new System.Windows.Forms.Label();
            this.b7 = new System.Windows.Forms.Button();
            this.b3 = new System.Windows.Forms.Button();
            this.b6 = new System.Windows.Forms.Button();
            this.b1 = new System.Windows.Forms.Button();
            this.b2 = new System.Windows.Forms.Button();
            this.b5 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.checkBoxBigApertureWp = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnDriveToMinPower = new System.Windows.Forms.Button();
            this.btnDriveToMaxPower = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelFocus = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnGoHome);
            this.groupBox1.Location = new System.Drawing.Point(0, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(539, 50);
            this.groupBox1.TabIndex = 32;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Step 1.";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(225, 20);
            this.label1.TabIndex = 46;
            this.label1.Text = "Drive waveplate rotator to home limit switch";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnGoHome
            // 
            this.btnGoHome.Location = new System.Drawing.Point(247, 19);
            this.btnGoHome.Name = "btnGoHome";
            this.btnGoHome.Size = new System.Drawing.Size(55, 23);
            this.btnGoHome.TabIndex = 47;
            this.btnGoHome.Tag = "Press this button to seek zero position switch. Controller will reset its step counter to zero on limitswitch. You will need to recalibrate energy after this - go to \"Calibrate\" Tab. Use with caution!";
            this.btnGoHome.Text = "GO";
            this.toolTip1.SetToolTip(this.btnGoHome, "Make sure that attenuator is correctly aligned before calibrating!\r\nClick \"GO\" button and wait till motor stops.\r\nThis will drive waveplate holder to hardware zero limit switch.");
            this.btnGoHome.UseVisualStyleBackColor = true;
            this.btnGoHome.Click += new System.EventHandler(this.buttonGoToZero_Click);
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label2);
            this.groupBox7.Controls.Add(this.labelOldOffset);
            this.groupBox7.Controls.Add(this.labelText_OffsetCalculated);
            this.groupBox7.Controls.Add(this.lblAngularOffset);
            this.groupBox7.Controls.Add(this.textBoxAngularOffset);
            this.groupBox7.Location = new System.Drawing.Point(0, 373);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(539, 61);
            this.groupBox7.TabIndex = 80;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Step 7.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(299, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(28, 13);
            this.label2.TabIndex = 74;
            this.label2.Text = "deg.";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelOldOffset
            // 
            this.labelOldOffset.Location = new System.Drawing.Point(326, 36);
            this.labelOldOffset.Name = "labelOldOffset";
            this.labelOldOffset.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.labelOldOffset.Size = new System.Drawing.Size(204, 13);
            this.labelOldOffset.TabIndex = 73;
            this.labelOldOffset.Text = ".";
            this.labelOldOffset.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelText_OffsetCalculated
            // 
            this.labelText_OffsetCalculated.AutoSize = true;
            this.labelText_OffsetCalculated.Location = new System.Drawing.Point(12, 36);
            this.labelText_OffsetCalculated.Name = "labelText_OffsetCalculated";
            this.labelText_OffsetCalculated.Size = new System.Drawing.Size(212, 13);
            this.labelText_OffsetCalculated.TabIndex = 72;
            this.labelText_OffsetCalculated.Text = "New offset angle (calculated automatically):";
            this.labelText_OffsetCalculated.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAngularOffset
            // 
            this.lblAngularOffset.AutoSize = true;
            this.lblAngularOffset.Location = new System.Drawing.Point(14, 17);
            this.lblAngularOffset.Name = "lblAngularOffset";
            this.lblAngularOffset.Size = new System.Drawing.Size(156, 13);
            this.lblAngularOffset.TabIndex = 70;
            this.lblAngularOffset.Text = "Click \"Apply\" to apply changes.";
            // 
            // textBoxAngularOffset
            // 
            this.textBoxAngularOffset.Location = new System.Drawing.Point(225, 33);
            this.textBoxAngularOffset.Name = "textBoxAngularOffset";
            this.textBoxAngularOffset.Size = new System.Drawing.Size(73, 20);
            this.textBoxAngularOffset.TabIndex = 69;
            this.textBoxAngularOffset.Text = "1.2345678";
            this.textBoxAngularOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.textBoxAngularOffset, "Offset angle can be adjusted here.");
            this.textBoxAngularOffset.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxAngularOffset_KeyDown);
            this.textBoxAngularOffset.Leave += new System.EventHandler(this.textBoxAngularOffset_Leave);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(304, 441);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(113, 25);
            this.btnCancel.TabIndex = 73;
            this.btnCancel.Text = "Cancel";
            this.toolTip1.SetToolTip(this.btnCancel, "Cancel changes and close window.");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            this.btnApply.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(186)));
            this.btnApply.Location = new System.Drawing.Point(424, 441);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(113, 25);
            this.btnApply.TabIndex = 71;
            this.btnApply.Text = "Apply";
            this.toolTip1.SetToolTip(this.btnApply, "Accept changes.");
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.labelTxtMeasUnits1);
            this.groupBox5.Controls.Add(this.textBoxMeasurementUnits);
            this.groupBox5.Controls.Add(this.checkBoxUseAbsoluteMeasUnits);
            this.groupBox5.Controls.Add(this.labelMaxUnits);
            this.groupBox5.Controls.Add(this.textBoxMin);
            this.groupBox5.Controls.Add(this.labelMinUnits);
            this.groupBox5.Controls.Add(this.LabelTxtEnMin);
            this.groupBox5.Controls.Add(this.textBoxMax);
            this.groupBox5.Controls.Add(this.LabelTxtEnMax);
            this.groupBox5.Location = new System.Drawing.Point(0, 312);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(539, 60);
            this.groupBox5.TabIndex = 79;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Step 6.";
            // 
            // labelTxtMeasUnits1
            // 
            this.labelTxtMeasUnits1.AutoSize = true;
            this.labelTxtMeasUnits1.Location = new System.Drawing.Point(29, 38);
            this.labelTxtMeasUnits1.Name = "labelTxtMeasUnits1";
            this.labelTxtMeasUnits1.Size = new System.Drawing.Size(158, 13);
            this.labelTxtMeasUnits1.TabIndex = 83;
            this.labelTxtMeasUnits1.Text = "Enter measurement units to use:";
            // 
            // textBoxMeasurementUnits
            // 
            this.textBoxMeasurementUnits.Location = new System.Drawing.Point(188, 33);
            this.textBoxMeasurementUnits.Name = "textBoxMeasurementUnits";
            this.textBoxMeasurementUnits.Size = new System.Drawing.Size(69, 20);
            this.textBoxMeasurementUnits.TabIndex = 82;
            this.textBoxMeasurementUnits.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxMeasurementUnits.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMeasurementUnits_KeyDown);
            this.textBoxMeasurementUnits.Leave += new System.EventHandler(this.textBoxMeasurementUnits_Leave);
            // 
            // checkBoxUseAbsoluteMeasUnits
            // 
            this.checkBoxUseAbsoluteMeasUnits.AutoSize = true;
            this.checkBoxUseAbsoluteMeasUnits.Location = new System.Drawing.Point(12, 15);
            this.checkBoxUseAbsoluteMeasUnits.Name = "checkBoxUseAbsoluteMeasUnits";
            this.checkBoxUseAbsoluteMeasUnits.Size = new System.Drawing.Size(214, 17);
            this.checkBoxUseAbsoluteMeasUnits.TabIndex = 81;
            this.checkBoxUseAbsoluteMeasUnits.Text = "Use absolute power measurement units.";
            this.toolTip1.SetToolTip(this.checkBoxUseAbsoluteMeasUnits, resources.GetString("checkBoxUseAbsoluteMeasUnits.ToolTip"));
            this.checkBoxUseAbsoluteMeasUnits.UseVisualStyleBackColor = true;
            this.checkBoxUseAbsoluteMeasUnits.CheckedChanged += new System.EventHandler(this.checkBoxUseAbsoluteMeasUnits_CheckedChanged);
            // 
            // labelMaxUnits
            // 
            this.labelMaxUnits.AutoSize = true;
            this.labelMaxUnits.Location = new System.Drawing.Point(509, 38);
            this.labelMaxUnits.Name = "labelMaxUnits";
            this.labelMaxUnits.Size = new System.Drawing.Size(10, 13);
            this.labelMaxUnits.TabIndex = 45;
            this.labelMaxUnits.Text = ".";
            // 
            // textBoxMin
            // 
            this.textBoxMin.Location = new System.Drawing.Point(433, 11);
            this.textBoxMin.Name = "textBoxMin";
            this.textBoxMin.Size = new System.Drawing.Size(75, 20);
            this.textBoxMin.TabIndex = 7;
            this.textBoxMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.textBoxMin, "Enter minimal power meter reading.\r\nThis value can be acquired by clicking \"Drive to minimum power\" button in step 5.\r\nDecimal separator symbol is \".\", for example 9.99.");
            this.textBoxMin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMin_KeyDown);
            this.textBoxMin.Leave += new System.EventHandler(this.textBoxMin_Leave);
            // 
            // labelMinUnits
            // 
            this.labelMinUnits.AutoSize = true;
            this.labelMinUnits.Location = new System.Drawing.Point(509, 15);
            this.labelMinUnits.Name = "labelMinUnits";
            this.labelMinUnits.Size = new System.Drawing.Size(10, 13);
            this.labelMinUnits.TabIndex = 44;
            this.labelMinUnits.Text = ".";
            // 
            // LabelTxtEnMin
            // 
            this.LabelTxtEnMin.AutoSize = true;
            this.LabelTxtEnMin.Location = new System.Drawing.Point(300, 15);
            this.LabelTxtEnMin.Name = "LabelTxtEnMin";
            this.LabelTxtEnMin.Size = new System.Drawing.Size(129, 13);
            this.LabelTxtEnMin.TabIndex = 9;
            this.LabelTxtEnMin.Text = "Minimum measured value:";
            // 
            // textBoxMax
            // 
            this.textBoxMax.Location = new System.Drawing.Point(433, 33);
            this.textBoxMax.Name = "textBoxMax";
            this.textBoxMax.Size = new System.Drawing.Size(75, 20);
            this.textBoxMax.TabIndex = 8;
            this.textBoxMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.textBoxMax, "Enter maximal power meter reading.\r\nThis value can be acquired by clicking \"Drive to maximum power\" button in step 5.\r\nDecimal separator symbol is \".\", for example 99.9.");
            this.textBoxMax.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMax_KeyDown);
            this.textBoxMax.Leave += new System.EventHandler(this.textBoxMax_Leave);
            // 
            // LabelTxtEnMax
            // 
            this.LabelTxtEnMax.AutoSize = true;
            this.LabelTxtEnMax.Location = new System.Drawing.Point(299, 38);
            this.LabelTxtEnMax.Name = "LabelTxtEnMax";
            this.LabelTxtEnMax.Size = new System.Drawing.Size(132, 13);
            this.LabelTxtEnMax.TabIndex = 10;
            this.LabelTxtEnMax.Text = "Maximum measured value:";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.radioButtonMaximum);
            this.groupBox4.Controls.Add(this.radioButtonMinimum);
            this.groupBox4.Controls.Add(this.labelHintPressButton);
            this.groupBox4.Location = new System.Drawing.Point(0, 196);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(539, 73);
            this.groupBox4.TabIndex = 78;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Step 4.";
            // 
            // radioButtonMaximum
            // 
            this.radioButtonMaximum.AutoSize = true;
            this.radioButtonMaximum.Location = new System.Drawing.Point(12, 32);
            this.radioButtonMaximum.Name = "radioButtonMaximum";
            this.radioButtonMaximum.Size = new System.Drawing.Size(101, 17);
            this.radioButtonMaximum.TabIndex = 76;
            this.radioButtonMaximum.Text = "Maximum power";
            this.toolTip1.SetToolTip(this.radioButtonMaximum, "Select this if laser beam power is at its maximum.");
            this.radioButtonMaximum.UseVisualStyleBackColor = true;
            this.radioButtonMaximum.Click += new System.EventHandler(this.radioButtonMaximum_Click);
            // 
            // radioButtonMinimum
            // 
            this.radioButtonMinimum.AutoSize = true;
            this.radioButtonMinimum.Location = new System.Drawing.Point(12, 51);
            this.radioButtonMinimum.Name = "radioButtonMinimum";
            this.radioButtonMinimum.Size = new System.Drawing.Size(98, 17);
            this.radioButtonMinimum.TabIndex = 77;
            this.radioButtonMinimum.Text = "Minimum power";
            this.toolTip1.SetToolTip(this.radioButtonMinimum, "Select this if laser beam power is at its minimum.");
            this.radioButtonMinimum.UseVisualStyleBackColor = true;
            this.radioButtonMinimum.Click += new System.EventHandler(this.radioButtonMinimum_Click);
            // 
            // labelHintPressButton
            // 
            this.labelHintPressButton.AutoSize = true;
            this.labelHintPressButton.Location = new System.Drawing.Point(6, 16);
            this.labelHintPressButton.Name = "labelHintPressButton";
            this.labelHintPressButton.Size = new System.Drawing.Size(190, 13);
            this.labelHintPressButton.TabIndex = 38;
            this.labelHintPressButton.Text = "Current waveplate rotator position is at:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnBackward);
            this.groupBox3.Controls.Add(this.btnForward);
            this.groupBox3.Controls.Add(this.labelHint1);
            this.groupBox3.Controls.Add(this.b8);
            this.groupBox3.Controls.Add(this.b4);
            this.groupBox3.Controls.Add(this.btnStop);
            this.groupBox3.Controls.Add(this.labelStepPosition);
            this.groupBox3.Controls.Add(this.b7);
            this.groupBox3.Controls.Add(this.b3);
            this.groupBox3.Controls.Add(this.b6);
            this.groupBox3.Controls.Add(this.b1);
            this.groupBox3.Controls.Add(this.b2);
            this.groupBox3.Controls.Add(this.b5);
            this.groupBox3.Location = new System.Drawing.Point(0, 95);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(539, 100);
            this.groupBox3.TabIndex = 77;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Step 3.";
            // 
            // btnBackward
            // 
            this.btnBackward.Location = new System.Drawing.Point(18, 46);
            this.btnBackward.Name = "btnBackward";
            this.btnBackward.Size = new System.Drawing.Size(40, 23);
            this.btnBackward.TabIndex = 49;
            this.btnBackward.Text = "<<";
            this.toolTip1.SetToolTip(this.btnBackward, "Continuously rotate waveplate backward.");
            this.btnBackward.UseVisualStyleBackColor = true;
            this.btnBackward.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBackward_MouseDown);
            this.btnBackward.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnBackward_MouseUp);
            // 
            // btnForward
            // 
            this.btnForward.Location = new System.Drawing.Point(478, 46);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new System.Drawing.Size(40, 23);
            this.btnForward.TabIndex = 31;
            this.btnForward.Text = ">>";
            this.toolTip1.SetToolTip(this.btnForward, "Continuously rotate waveplate forward.");
            this.btnForward.UseVisualStyleBackColor = true;
            this.btnForward.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnForward_MouseDown);
            this.btnForward.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnForward_MouseUp);
            // 
            // labelHint1
            // 
            this.labelHint1.AutoSize = true;
            this.labelHint1.Location = new System.Drawing.Point(16, 15);
            this.labelHint1.Name = "labelHint1";
            this.labelHint1.Size = new System.Drawing.Size(498, 26);
            this.labelHint1.TabIndex = 19;
            this.labelHint1.Text = "Rotate waveplate by using buttons below and measure laser power after attenuator. Search for lowest or\r\nhighest power. Go to “Step 4” when such position is found.";
            // 
            // b8
            // 
            this.b8.Location = new System.Drawing.Point(417, 46);
            this.b8.Name = "b8";
            this.b8.Size = new System.Drawing.Size(55, 23);
            this.b8.TabIndex = 20;
            this.b8.UseVisualStyleBackColor = true;
            this.b8.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // b4
            // 
            this.b4.Location = new System.Drawing.Point(226, 46);
            this.b4.Name = "b4";
            this.b4.Size = new System.Drawing.Size(34, 23);
            this.b4.TabIndex = 29;
            this.b4.UseVisualStyleBackColor = true;
            this.b4.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(417, 73);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(55, 23);
            this.btnStop.TabIndex = 21;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // labelStepPosition
            // 
            this.labelStepPosition.Location = new System.Drawing.Point(19, 75);
            this.labelStepPosition.Name = "labelStepPosition";
            this.labelStepPosition.Size = new System.Drawing.Size(392, 18);
            this.labelStepPosition.TabIndex = 20;
            this.labelStepPosition.Text = ".";
            this.labelStepPosition.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // b7
            // 
            this.b7.Location = new System.Drawing.Point(356, 46);
            this.b7.Name = "b7";
            this.b7.Size = new System.Drawing.Size(55, 23);
            this.b7.TabIndex = 23;
            this.b7.UseVisualStyleBackColor = true;
            this.b7.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // b3
            // 
            this.b3.Location = new System.Drawing.Point(186, 46);
            this.b3.Name = "b3";
            this.b3.Size = new System.Drawing.Size(34, 23);
            this.b3.TabIndex = 28;
            this.b3.UseVisualStyleBackColor = true;
            this.b3.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // b6
            // 
            this.b6.Location = new System.Drawing.Point(316, 46);
            this.b6.Name = "b6";
            this.b6.Size = new System.Drawing.Size(34, 23);
            this.b6.TabIndex = 24;
            this.b6.UseVisualStyleBackColor = true;
            this.b6.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // b1
            // 
            this.b1.Location = new System.Drawing.Point(64, 46);
            this.b1.Name = "b1";
            this.b1.Size = new System.Drawing.Size(55, 23);
            this.b1.TabIndex = 26;
            this.b1.UseVisualStyleBackColor = true;
            this.b1.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // b2
            // 
            this.b2.Location = new System.Drawing.Point(125, 46);
            this.b2.Name = "b2";
            this.b2.Size = new System.Drawing.Size(55, 23);
            this.b2.TabIndex = 27;
            this.b2.UseVisualStyleBackColor = true;
            this.b2.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // b5
            // 
            this.b5.Location = new System.Drawing.Point(276, 46);
            this.b5.Name = "b5";
            this.b5.Size = new System.Drawing.Size(34, 23);
            this.b5.TabIndex = 25;
            this.b5.UseVisualStyleBackColor = true;
            this.b5.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 30000;
            this.toolTip1.InitialDelay = 300;
            this.toolTip1.ReshowDelay = 100;
            // 
            // checkBoxBigApertureWp
            // 
            this.checkBoxBigApertureWp.AutoSize = true;
            this.checkBoxBigApertureWp.Location = new System.Drawing.Point(12, 15);
            this.checkBoxBigApertureWp.Name = "checkBoxBigApertureWp";
            this.checkBoxBigApertureWp.Size = new System.Drawing.Size(297, 17);
            this.checkBoxBigApertureWp.TabIndex = 48;
            this.checkBoxBigApertureWp.Text = "Select if you have Watt Pilot with waveplate CA > 25 mm.";
            this.toolTip1.SetToolTip(this.checkBoxBigApertureWp, "This is only for users using Watt Pilot with \"Big aperture\" option. Usually must be unchecked.");
            this.checkBoxBigApertureWp.UseVisualStyleBackColor = true;
            this.checkBoxBigApertureWp.CheckedChanged += new System.EventHandler(this.checkBoxBigApertureWp_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 13);
            this.label3.TabIndex = 82;
            this.label3.Text = "Check results (optional):";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.label3, "Rotate waveplate to min or max power position using current settings and fine tune using step 3 and 4 if necessary.");
            // 
            // btnDriveToMinPower
            // 
            this.btnDriveToMinPower.Location = new System.Drawing.Point(133, 11);
            this.btnDriveToMinPower.Name = "btnDriveToMinPower";
            this.btnDriveToMinPower.Size = new System.Drawing.Size(152, 23);
            this.btnDriveToMinPower.TabIndex = 48;
            this.btnDriveToMinPower.Tag = "Press this button to seek zero position switch. Controller will reset its step counter to zero on limitswitch. You will need to recalibrate energy after this - go to \"Calibrate\" Tab. Use with caution!";
            this.btnDriveToMinPower.Text = "Drive to minimum power";
            this.toolTip1.SetToolTip(this.btnDriveToMinPower, "Minimum power reading can be used in \"Step 6\".");
            this.btnDriveToMinPower.UseVisualStyleBackColor = true;
            this.btnDriveToMinPower.Click += new System.EventHandler(this.btnDriveToMinPower_Click);
            // 
            // btnDriveToMaxPower
            // 
            this.btnDriveToMaxPower.Location = new System.Drawing.Point(320, 11);
            this.btnDriveToMaxPower.Name = "btnDriveToMaxPower";
            this.btnDriveToMaxPower.Size = new System.Drawing.Size(152, 23);
            this.btnDriveToMaxPower.TabIndex = 83;
            this.btnDriveToMaxPower.Tag = "Press this button to seek zero position switch. Controller will reset its step counter to zero on limitswitch. You will need to recalibrate energy after this - go to \"Calibrate\" Tab. Use with caution!";
            this.btnDriveToMaxPower.Text = "Drive to maximum power";
            this.toolTip1.SetToolTip(this.btnDriveToMaxPower, "Maximum power reading can be used in \"Step 6\".");
            this.btnDriveToMaxPower.UseVisualStyleBackColor = true;
            this.btnDriveToMaxPower.Click += new System.EventHandler(this.btnDriveToMaxPower_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelFocus);
            this.groupBox2.Controls.Add(this.checkBoxBigApertureWp);
            this.groupBox2.Location = new System.Drawing.Point(0, 55);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(539, 39);
            this.groupBox2.TabIndex = 48;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Step 2.";
            // 
            // labelFocus
            // 
            this.labelFocus.AutoSize = true;
            this.labelFocus.Location = new System.Drawing.Point(498, 22);
            this.labelFocus.Name = "labelFocus";
            this.labelFocus.Size = new System.Drawing.Size(0, 13);
            this.labelFocus.TabIndex = 50;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.btnDriveToMaxPower);
            this.groupBox6.Controls.Add(this.btnDriveToMinPower);
            this.groupBox6.Controls.Add(this.label3);
            this.groupBox6.Location = new System.Drawing.Point(0, 270);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(539, 41);
            this.groupBox6.TabIndex = 81;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Step 5.";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(185, 441);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(113, 25);
            this.btnOk.TabIndex = 82;
            this.btnOk.Text = "OK";
            this.toolTip1.SetToolTip(this.btnOk, "Accept changes and close window.");
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // FormCalibration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(539, 469);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormCalibration";
            this.Text = "FormCalibration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCalibration_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnGoHome;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Label labelText_OffsetCalculated;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label lblAngularOffset;
        private System.Windows.Forms.TextBox textBoxAngularOffset;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label labelMaxUnits;
        private System.Windows.Forms.Label LabelTxtEnMin;
        private System.Windows.Forms.Label labelMinUnits;
        private System.Windows.Forms.Label LabelTxtEnMax;
        private System.Windows.Forms.TextBox textBoxMax;
        private System.Windows.Forms.TextBox textBoxMin;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label labelHintPressButton;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label labelHint1;
        private System.Windows.Forms.Button b8;
        private System.Windows.Forms.Button b4;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Label labelStepPosition;
        private System.Windows.Forms.Button b7;
        private System.Windows.Forms.Button b3;
        private System.Windows.Forms.Button b6;
        private System.Windows.Forms.Button b1;
        private System.Windows.Forms.Button b2;
        private System.Windows.Forms.Button b5;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox checkBoxBigApertureWp;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnBackward;
        private System.Windows.Forms.Button btnForward;
        private System.Windows.Forms.Label labelFocus;
        private System.Windows.Forms.Label labelOldOffset;
        private System.Windows.Forms.RadioButton radioButtonMaximum;
        private System.Windows.Forms.RadioButton radioButtonMinimum;
        private System.Windows.Forms.TextBox textBoxMeasurementUnits;
        private System.Windows.Forms.CheckBox checkBoxUseAbsoluteMeasUnits;
        private System.Windows.Forms.Label labelTxtMeasUnits1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button btnDriveToMaxPower;
        private System.Windows.Forms.Button btnDriveToMinPower;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnOk;
    }
}
