namespace FIRMWARE
{
    partial class FormFwUpgrade
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFwUpgrade));
            this.labelPath = new System.Windows.Forms.Label();
            this.textPath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnEnterFW = new System.Windows.Forms.Button();
            this.btnHelpImage = new System.Windows.Forms.Button();
            this.labelHelpMain = new System.Windows.Forms.Label();
            this.btnRescanCom = new System.Windows.Forms.Button();
            this.comboBoxComPorts = new System.Windows.Forms.ComboBox();
            this.timerEnterFwUbutton = new System.Windows.Forms.Timer(this.components);
            this.labelProgress = new System.Windows.Forms.Label();
            this.timerProgressBar = new System.Windows.Forms.Timer(this.components);
            this.checkBoxManualHexFile = new System.Windows.Forms.CheckBox();
            this.timerFlashCounter = new System.Windows.Forms.Timer(this.components);
            this.timerWarning = new System.Windows.Forms.Timer(this.components);
            this.labelWarning = new System.Windows.Forms.Label();
            this.timerProgress = new System.Windows.Forms.Timer(this.components);
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelVerbose = new System.Windows.Forms.Label();
            this.linkLabelMain = new System.Windows.Forms.LinkLabel();
            this.timerRescanControllers = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelPath
            // 
            this.labelPath.AutoSize = true;
            this.labelPath.Enabled = false;
            this.labelPath.Location = new System.Drawing.Point(316, 186);
            this.labelPath.Name = "labelPath";
            this.labelPath.Size = new System.Drawing.Size(101, 13);
            this.labelPath.TabIndex = 5;
            this.labelPath.Text = "Firmware file (*.hex):";
            // 
            // textPath
            // 
            this.textPath.Enabled = false;
            this.textPath.Location = new System.Drawing.Point(136, 206);
            this.textPath.Name = "textPath";
            this.textPath.Size = new System.Drawing.Size(282, 20);
            this.textPath.TabIndex = 6;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Enabled = false;
            this.btnBrowse.Location = new System.Drawing.Point(9, 205);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(121, 23);
            this.btnBrowse.TabIndex = 7;
            this.btnBrowse.Text = "Browse for hex file...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnEnterFW
            // 
            this.btnEnterFW.Enabled = false;
            this.btnEnterFW.Location = new System.Drawing.Point(10, 127);
            this.btnEnterFW.Name = "btnEnterFW";
            this.btnEnterFW.Size = new System.Drawing.Size(198, 48);
            this.btnEnterFW.TabIndex = 8;
            this.btnEnterFW.Text = "Upgrade Firmware";
            this.btnEnterFW.UseVisualStyleBackColor = true;
            this.btnEnterFW.Click += new System.EventHandler(this.btnEnterFW_Click);
            // 
            // btnHelpImage
            // 
            this.btnHelpImage.Location = new System.Drawing.Point(266, 127);
            this.btnHelpImage.Name = "btnHelpImage";
            this.btnHelpImage.Size = new System.Drawing.Size(152, 48);
            this.btnHelpImage.TabIndex = 12;
            this.btnHelpImage.Text = "Where is Firmware Upgrade button on my controller?";
            this.btnHelpImage.UseVisualStyleBackColor = true;
            this.btnHelpImage.Visible = false;
            this.btnHelpImage.Click += new System.EventHandler(this.btnHelpImage_Click);
            // 
            // labelHelpMain
            // 
            this.labelHelpMain.AutoSize = true;
            this.labelHelpMain.Location = new System.Drawing.Point(7, 42);
            this.labelHelpMain.Name = "labelHelpMain";
            this.labelHelpMain.Size = new System.Drawing.Size(12, 65);
            this.labelHelpMain.TabIndex = 13;
            this.labelHelpMain.Text = "\\\r\n\\\r\n\\\r\n\\\r\n\\";
            // 
            // btnRescanCom
            // 
            this.btnRescanCom.Location = new System.Drawing.Point(12, 10);
            this.btnRescanCom.Name = "btnRescanCom";
            this.btnRescanCom.Size = new System.Drawing.Size(181, 23);
            this.btnRescanCom.TabIndex = 21;
            this.btnRescanCom.Text = "Rescan serial ports";
            this.btnRescanCom.UseVisualStyleBackColor = true;
            this.btnRescanCom.Click += new System.EventHandler(this.btnRescanCom_Click);
            // 
            // comboBoxComPorts
            // 
            this.comboBoxComPorts.FormattingEnabled = true;
            this.comboBoxComPorts.Location = new System.Drawing.Point(199, 10);
            this.comboBoxComPorts.Name = "comboBoxComPorts";
            this.comboBoxComPorts.Size = new System.Drawing.Size(219, 21);
            this.comboBoxComPorts.TabIndex = 20;
            // 
            // labelProgress
            // 
            this.labelProgress.AutoSize = true;
            this.labelProgress.Location = new System.Drawing.Point(6, 235);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(0, 13);
            this.labelProgress.TabIndex = 22;
            // 
            // timerProgressBar
            // 
            this.timerProgressBar.Interval = 500;
            // 
            // checkBoxManualHexFile
            // 
            this.checkBoxManualHexFile.AutoSize = true;
            this.checkBoxManualHexFile.Location = new System.Drawing.Point(9, 185);
            this.checkBoxManualHexFile.Name = "checkBoxManualHexFile";
            this.checkBoxManualHexFile.Size = new System.Drawing.Size(267, 17);
            this.checkBoxManualHexFile.TabIndex = 23;
            this.checkBoxManualHexFile.Text = "Manually choose hex file (for advanced users only!)";
            this.checkBoxManualHexFile.UseVisualStyleBackColor = true;
            this.checkBoxManualHexFile.CheckedChanged += new System.EventHandler(this.checkBoxManualHexFile_CheckedChanged);
            // 
            // timerFlashCounter
            // 
            this.timerFlashCounter.Interval = 300;
            this.timerFlashCounter.Tick += new System.EventHandler(this.timerFlashCounter_Tick);
            // 
            // timerWarning
            // 
            this.timerWarning.Interval = 600;
            this.timerWarning.Tick += new System.EventHandler(this.timerWarning_Tick);
            // 
            // labelWarning
            // 
            this.labelWarning.AutoSize = true;
            this.labelWarning.BackColor = System.Drawing.Color.Transparent;
            this.labelWarning.ForeColor = System.Drawing.Color.Red;
            this.labelWarning.Location = new System.Drawing.Point(141, 283);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new System.Drawing.Size(0, 13);
            this.labelWarning.TabIndex = 24;
            this.labelWarning.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timerProgress
            // 
            this.timerProgress.Enabled = true;
            this.timerProgress.Interval = 300;
            this.timerProgress.Tick += new System.EventHandler(this.timerProgress_Tick);
            // 
            // progressBar
            // 
            this.progressBar.Enabled = false;
            this.progressBar.Location = new System.Drawing.Point(9, 251);
            this.progressBar.Maximum = 1000;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(408, 23);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 25;
            // 
            // labelVerbose
            // 
            this.labelVerbose.AutoSize = true;
            this.labelVerbose.Location = new System.Drawing.Point(9, 42);
            this.labelVerbose.Name = "labelVerbose";
            this.labelVerbose.Size = new System.Drawing.Size(0, 13);
            this.labelVerbose.TabIndex = 26;
            this.labelVerbose.Visible = false;
            // 
            // linkLabelMain
            // 
            this.linkLabelMain.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabelMain.Location = new System.Drawing.Point(9, 37);
            this.linkLabelMain.Name = "linkLabelMain";
            this.linkLabelMain.Size = new System.Drawing.Size(409, 87);
            this.linkLabelMain.TabIndex = 28;
            this.linkLabelMain.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabelMain.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelMain_LinkClicked);
            // 
            // timerRescanControllers
            // 
            this.timerRescanControllers.Enabled = true;
            this.timerRescanControllers.Interval = 201;
            this.timerRescanControllers.Tick += new System.EventHandler(this.timerRescanControllers_Tick);
            // 
            // FormFwUpgrade
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(429, 305);
            this.Controls.Add(this.linkLabelMain);
            this.Controls.Add(this.labelVerbose);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelWarning);
            this.Controls.Add(this.checkBoxManualHexFile);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.btnRescanCom);
            this.Controls.Add(this.comboBoxComPorts);
            this.Controls.Add(this.labelHelpMain);
            this.Controls.Add(this.btnHelpImage);
            this.Controls.Add(this.btnEnterFW);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.textPath);
            this.Controls.Add(this.labelPath);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormFwUpgrade";
            this.Text = "Firmware Upgrade";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormFwUpgrade_FormClosing);
            this.Load += new System.EventHandler(this.FormFwUpgrade_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelPath;
        private System.Windows.Forms.TextBox textPath;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnEnterFW;
        private System.Windows.Forms.Button btnHelpImage;
        private System.Windows.Forms.Label labelHelpMain;
        private System.Windows.Forms.Button btnRescanCom;
        public System.Windows.Forms.ComboBox comboBoxComPorts;
        private System.Windows.Forms.Timer timerEnterFwUbutton;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.Timer timerProgressBar;
        private System.Windows.Forms.CheckBox checkBoxManualHexFile;
        private System.Windows.Forms.Timer timerFlashCounter;
        private System.Windows.Forms.Timer timerWarning;
        private System.Windows.Forms.Label labelWarning;
        private System.Windows.Forms.Timer timerProgress;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelVerbose;
        private System.Windows.Forms.LinkLabel linkLabelMain;
        private System.Windows.Forms.Timer timerRescanControllers;


    }
}
