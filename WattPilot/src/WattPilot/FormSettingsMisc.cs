/*
 * A dialog for miscellaneous motion and measurement-unit settings, held in settings_sw_tmp, which
 * is taken from formParent.settings_Sw. The constructor fills the controls from those settings,
 * the change handlers write edits into settings_sw_tmp, and OK stores the remaining choices and
 * sets DialogResult.OK. A static flag, bDoNotRunHandler, mutes the handlers while the constructor
 * loads values. The min and max power boxes are checked against each other when they lose focus,
 * and the dBackup fields hold the last accepted values so bad input can be restored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Management;
using System.Text;
using System.Windows.Forms;
using ResourcesGlobal;
using D_FUNCTIONS;
namespace WattPilot
{
    public class FormSettingsMisc : Form
    {
        /// <summary>
        /// This flag is static, so every instance of the form shares it. It stays true during
        /// construction so that CheckedChanged events raised by loading values don't write back.
        /// The Leave handlers never check it.
        /// </summary>
        private static bool bDoNotRunHandler = true;
        /// <summary>
        /// Only btnOk_Click sets this, when continuous rotation changes from enabled in the
        /// parent's settings to disabled here.
        /// </summary>
        public bool bIsHomingNeeded = false;
        private FormWp formParent;
        public FormWp.Settings_Sw settings_sw_tmp; 
        /// <summary>
        /// These hold the last min and max values that passed validation. They are restored into
        /// the text boxes when input is rejected and copied into settings_sw_tmp on OK.
        /// </summary>
        public double dBackup_MeasMax; 
        public double dBackup_MeasMin; 
        public double dBackup_Offset; 

        private IContainer components;
        private Label labelText_HomePosition;
        private ComboBox combo_HOME_POSITION;
        private CheckBox checkBox_ContinousMotion;
        private CheckBox checkBox_AutoMoveOnEnter;
        private ToolTip toolTip1;
        private Button btnCancel;
        private Button btnOk;
        private CheckBox checkBoxRecalculatePreset;
        private Label labelTxtMeasUnits1;
        private TextBox textBoxMeasurementUnits;
        private CheckBox checkBoxUseAbsoluteMeasUnits;
        private Label labelMaxUnits;
        private TextBox textBoxMin;
        private Label labelMinUnits;
        private Label LabelTxtEnMin;
        private TextBox textBoxMax;
        private Label LabelTxtEnMax;
        private Panel panel1;
        private Label labelFocus;
        private CheckBox checkBox_AutoMoveOnTrackbar;
        private CheckBox checkBox_UseAbsoluteMeasUnitsForPreset;

        public FormSettingsMisc(FormWp f, string formCaptionText)
        {
            bDoNotRunHandler = true;
            InitializeComponent();
            D_APPINFO.setCultureInfoForThread();
            this.Icon = ResourcesGlobal.ResourcesGlobal.IcoMain;
            this.Text = formCaptionText;
            formParent = f;
            settings_sw_tmp = formParent.settings_Sw;
            // Without jog buttons the continuous-motion option is hidden and disabled, but its
            // Checked value is still loaded below and saved on OK.
            if (f.isJogButtonsVisible == false)
            {
                checkBox_ContinousMotion.Enabled = false;
                checkBox_ContinousMotion.Visible = false;
            }
            dBackup_MeasMax = settings_sw_tmp.MaxPower;
            dBackup_MeasMin = settings_sw_tmp.MinPower;
            textBoxMin.Text = formParent.printDouble(dBackup_MeasMin);
            textBoxMax.Text = formParent.printDouble(dBackup_MeasMax);

            // One units string fills the editable box and both unit labels beside min and max.
            labelMinUnits.Text = labelMaxUnits.Text = textBoxMeasurementUnits.Text = settings_sw_tmp.MeasurementUnitsText;
            checkBoxUseAbsoluteMeasUnits.Checked = settings_sw_tmp.UseAbsoluteMeasUnits;
            // EnableControls switches the whole panel1 group. When the group is off, the toggle
            // checkbox inside it is re-enabled so the user can turn the group back on.
            if (settings_sw_tmp.UseAbsoluteMeasUnits)
            {
                D_CONTROLS.EnableControls(true, panel1.Controls);
            }
            else
            {
                D_CONTROLS.EnableControls(false, panel1.Controls);
                checkBoxUseAbsoluteMeasUnits.Enabled = true;

            }
            checkBox_UseAbsoluteMeasUnitsForPreset.Checked = settings_sw_tmp.UseAbsoluteMeasUnitsForPresets;

            checkBox_ContinousMotion.Checked = settings_sw_tmp.RotateContinuousEnabled;
            // The enum is used directly as the combo index, so HOME_POSITION's numeric values must
            // match the item order: index 0 for min power, 1 for max power.
            combo_HOME_POSITION.SelectedIndex = (int) settings_sw_tmp.HomePosition;

            checkBox_AutoMoveOnEnter.Checked = settings_sw_tmp.AutoMoveOnEnter;
            // The trackbar option is enabled only while auto-move on Enter is checked, and
            // checkBoxAutoMove_CheckedChanged keeps the two in step.
            checkBox_AutoMoveOnTrackbar.Enabled = settings_sw_tmp.AutoMoveOnEnter;
            checkBox_AutoMoveOnTrackbar.Checked = settings_sw_tmp.AutoMoveOnTrackBarChange;

            checkBoxRecalculatePreset.Checked =  settings_sw_tmp.RacalculatePresetValues;
            // The flag is cleared only after every control value is set, so that later user
            // changes reach the handlers.
            bDoNotRunHandler = false;
        }
        private void btnOk_Click(object sender, EventArgs e)
        {
            settings_sw_tmp.RotateContinuousEnabled = checkBox_ContinousMotion.Checked;
            // Homing is flagged only when continuous rotation is now off and differs from the
            // parent's current setting.
            if (settings_sw_tmp.RotateContinuousEnabled == false && settings_sw_tmp.RotateContinuousEnabled != formParent.settings_Sw.RotateContinuousEnabled) 
                bIsHomingNeeded = true;
           
            settings_sw_tmp.HomePosition = ((FormWp.HOME_POSITION)combo_HOME_POSITION.SelectedIndex);

            settings_sw_tmp.RacalculatePresetValues = checkBoxRecalculatePreset.Checked;
            // Min and max are taken from the backups, which hold the last validated values, and
            // not from the current box text.
            settings_sw_tmp.MaxPower = this.dBackup_MeasMax;
            settings_sw_tmp.MinPower = this.dBackup_MeasMin;

            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// This writes into settings_sw_tmp at once, not only on OK.
        /// </summary>
        private void checkBoxUseAbsoluteMeasUnits_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler) return;
            this.RemoveFocus();
            if (checkBoxUseAbsoluteMeasUnits.Checked) 
            { 
                D_CONTROLS.EnableControls(true, panel1.Controls);
                settings_sw_tmp.UseAbsoluteMeasUnits = true; 
            }
            else 
            {
                D_CONTROLS.EnableControls(false, panel1.Controls);
                settings_sw_tmp.UseAbsoluteMeasUnits = false;
                checkBoxUseAbsoluteMeasUnits.Enabled = true;
            }
        }
        private void textBoxMeasurementUnits_Leave(object sender, EventArgs e)
        {
            // The units text is stored without any check, so an empty string is accepted.
            labelMinUnits.Text = labelMaxUnits.Text = settings_sw_tmp.MeasurementUnitsText = textBoxMeasurementUnits.Text;
        }
        private void textBoxMeasurementUnits_KeyDown(object sender, KeyEventArgs e)
        {
            if (bDoNotRunHandler) return;
            // Enter parks focus on labelFocus and then calls the Leave handler directly, so the
            // value is applied on Enter.
            if (e.KeyCode.Equals(Keys.Return))
            {
                bDoNotRunHandler = true;
                RemoveFocus();
                bDoNotRunHandler = false;

                this.textBoxMeasurementUnits_Leave(this, new EventArgs());
            }
        }
        private void RemoveFocus()
        {
            // labelFocus is an empty label used only as a place to move focus to.
            labelFocus.Focus();
        }  
        private void textBoxMin_KeyDown(object sender, KeyEventArgs e)
        {
            if (bDoNotRunHandler) return;
            if (e.KeyCode.Equals(Keys.Return))
            {
                bDoNotRunHandler = true;
                RemoveFocus();
                bDoNotRunHandler = false;
                textBoxMin_Leave(this, new EventArgs());
            }
        }
        /// <summary>
        /// The minimum is accepted only if it parses and is strictly below the max box's value. For
        /// example, min 5 with max 5 is rejected and the box reverts to dBackup_MeasMin. If the max
        /// box is empty, nothing is stored and no message appears.
        /// </summary>
        private void textBoxMin_Leave(object sender, EventArgs e)
        {
            double f;
            if (double.TryParse(textBoxMin.Text, out f))
            {
                if (textBoxMax.Text.Length > 0)
                {
                    if (f < double.Parse(textBoxMax.Text))
                    {
                        settings_sw_tmp.MinPower = f;
                        this.dBackup_MeasMin = f;
                    }
                    else
                    {
                        MessageBox.Show("Minimal measurement value must be lower then maximal measurement value", "Error");
                        textBoxMin.Text = formParent.printDouble(dBackup_MeasMin);
                    }
                }
            }
            else
            {
                MessageBox.Show("Enter numeric minimal measurement value", "Input format is wrong..");
                textBoxMin.Text = formParent.printDouble(dBackup_MeasMin);
            }
        }
        private void textBoxMax_KeyDown(object sender, KeyEventArgs e)
        {
            if (bDoNotRunHandler) return;
            if ((e.KeyCode.Equals(Keys.Return)))
            {
                bDoNotRunHandler = true;
                RemoveFocus();
                bDoNotRunHandler = false;
                textBoxMax_Leave(this, new EventArgs());
            }
        }
        /// <summary>
        /// This mirrors textBoxMin_Leave: the max must be strictly greater than the parsed min
        /// text, or the box reverts to dBackup_MeasMax.
        /// </summary>
        private void textBoxMax_Leave(object sender, EventArgs e)
        {
            double f;
            if (double.TryParse(textBoxMax.Text, out f))
            {
                if (textBoxMin.Text.Length > 0)
                {
                    if (f > double.Parse(textBoxMin.Text))
                    {
                        settings_sw_tmp.MaxPower = f;
                        this.dBackup_MeasMax = f;
                    }
                    else
                    {
                        MessageBox.Show("Maximal measurement value must be higher then minimal measurement value", "Error");
                        textBoxMax.Text = formParent.printDouble(dBackup_MeasMax);
                    }
                }
            }
            else
            {
                MessageBox.Show("Enter numeric maximal measurement value", "Input format is wrong..");
                textBoxMax.Text = formParent.printDouble(dBackup_MeasMax);
            }
        }

        /// <summary>
        /// Closing without setting DialogResult.OK makes a modal caller see Cancel, but values
        /// already written to settings_sw_tmp by the change handlers remain there.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
          
            this.Close();
        }

        private void checkBox_UseAbsoluteMeasUnitsForPreset_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler) return;
            settings_sw_tmp.UseAbsoluteMeasUnitsForPresets = checkBox_UseAbsoluteMeasUnitsForPreset.Checked;
        }

        private void checkBoxAutoMove_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler) return;
            // This one assignment both stores the flag and enables or disables the trackbar
            // option, leaving that option's checked state unchanged.
            settings_sw_tmp.AutoMoveOnEnter = checkBox_AutoMoveOnTrackbar.Enabled = checkBox_AutoMoveOnEnter.Checked;
        }

        private void checkBox_AutoMoveOnTrackbar_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler) return;
            settings_sw_tmp.AutoMoveOnTrackBarChange = checkBox_AutoMoveOnTrackbar.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// checkBoxRecalculatePreset is created hidden. The units controls sit in panel1 so that
        /// EnableControls can switch them together.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSettingsMisc));
            this.labelText_HomePosition = new Label();
            this.combo_HOME_POSITION = new ComboBox();
            this.checkBox_ContinousMotion = new CheckBox();
            this.checkBox_AutoMoveOnEnter = new CheckBox();
            this.toolTip1 = new ToolTip(this.components);
            this.checkBoxRecalculatePreset = new CheckBox();
            this.checkBoxUseAbsoluteMeasUnits = new CheckBox();
            this.textBoxMin = new TextBox();
            this.textBoxMax = new TextBox();
            this.checkBox_AutoMoveOnTrackbar = new CheckBox();
            this.checkBox_UseAbsoluteMeasUnitsForPreset = new CheckBox();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.labelTxtMeasUnits1 = new Label();
            this.textBoxMeasurementUnits = new TextBox();
            this.labelMaxUnits = new Label();
            this.labelMinUnits = new Label();
            this.LabelTxtEnMin = new Label();
            this.LabelTxtEnMax = new Label();
            this.panel1 = new Panel();
            this.labelFocus = new Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelText_HomePosition
            // 
            this.labelText_HomePosition.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelText_HomePosition.AutoSize = true;
            this.labelText_HomePosition.Location = new Point(4, 29);
            this.labelText_HomePosition.Name = "labelText_HomePosition";
            this.labelText_HomePosition.Size = new Size(87, 13);
            this.labelText_HomePosition.TabIndex = 94;
            this.labelText_HomePosition.Text = "\"Home\" position:";
            // 
            // combo_HOME_POSITION
            // 
            this.combo_HOME_POSITION.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.combo_HOME_POSITION.DropDownStyle = ComboBoxStyle.DropDownList;
            this.combo_HOME_POSITION.FormattingEnabled = true;
            this.combo_HOME_POSITION.Items.AddRange(new object[] {
            "Min power (Max attenuation)",
            "Max power (Min attenuation)"});
            this.combo_HOME_POSITION.Location = new Point(91, 26);
            this.combo_HOME_POSITION.Name = "combo_HOME_POSITION";
            this.combo_HOME_POSITION.Size = new Size(161, 21);
            this.combo_HOME_POSITION.TabIndex = 93;
            this.toolTip1.SetToolTip(this.combo_HOME_POSITION, "Choose there should the attenuator go after \"Home\" button click in main window.");
            // 
            // checkBox_ContinousMotion
            // 
            this.checkBox_ContinousMotion.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.checkBox_ContinousMotion.AutoSize = true;
            this.checkBox_ContinousMotion.Location = new Point(7, 4);
            this.checkBox_ContinousMotion.Name = "checkBox_ContinousMotion";
            this.checkBox_ContinousMotion.Size = new Size(113, 17);
            this.checkBox_ContinousMotion.TabIndex = 95;
            this.checkBox_ContinousMotion.Text = "Rotate continuous";
            this.toolTip1.SetToolTip(this.checkBox_ContinousMotion, "If this is set, \"<<\" and \">>\" buttons will rotate waveplate continuously.\r\nOtherwise waveplate can be rotated in 0..45 degrees region only.");
            this.checkBox_ContinousMotion.UseVisualStyleBackColor = true;
            // 
            // checkBox_AutoMoveOnEnter
            // 
            this.checkBox_AutoMoveOnEnter.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.checkBox_AutoMoveOnEnter.AutoSize = true;
            this.checkBox_AutoMoveOnEnter.Location = new Point(7, 53);
            this.checkBox_AutoMoveOnEnter.Name = "checkBox_AutoMoveOnEnter";
            this.checkBox_AutoMoveOnEnter.Size = new Size(294, 17);
            this.checkBox_AutoMoveOnEnter.TabIndex = 96;
            this.checkBox_AutoMoveOnEnter.Text = "Automatically execute \"GO\" after required power change";
            this.toolTip1.SetToolTip(this.checkBox_AutoMoveOnEnter, "This allows waveplate to rotate automatically if required power was changed by editing values in numeric fields.");
            this.checkBox_AutoMoveOnEnter.UseVisualStyleBackColor = true;
            this.checkBox_AutoMoveOnEnter.CheckedChanged += new EventHandler(this.checkBoxAutoMove_CheckedChanged);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 30000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // checkBoxRecalculatePreset
            // 
            this.checkBoxRecalculatePreset.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.checkBoxRecalculatePreset.AutoSize = true;
            this.checkBoxRecalculatePreset.Location = new Point(144, 82);
            this.checkBoxRecalculatePreset.Name = "checkBoxRecalculatePreset";
            this.checkBoxRecalculatePreset.Size = new Size(237, 30);
            this.checkBoxRecalculatePreset.TabIndex = 102;
            this.checkBoxRecalculatePreset.Text = "Recalculate values for \"Preset\" buttons after\r\npower range change";
            this.toolTip1.SetToolTip(this.checkBoxRecalculatePreset, "When checked, values of preset buttons are recalculated to fit power range in 25% steps.");
            this.checkBoxRecalculatePreset.UseVisualStyleBackColor = true;
            this.checkBoxRecalculatePreset.Visible = false;
            // 
            // checkBoxUseAbsoluteMeasUnits
            // 
            this.checkBoxUseAbsoluteMeasUnits.AutoSize = true;
            this.checkBoxUseAbsoluteMeasUnits.Location = new Point(0, 8);
            this.checkBoxUseAbsoluteMeasUnits.Name = "checkBoxUseAbsoluteMeasUnits";
            this.checkBoxUseAbsoluteMeasUnits.Size = new Size(211, 17);
            this.checkBoxUseAbsoluteMeasUnits.TabIndex = 81;
            this.checkBoxUseAbsoluteMeasUnits.Text = "Use absolute power measurement units\r\n";
            this.toolTip1.SetToolTip(this.checkBoxUseAbsoluteMeasUnits, resources.GetString("checkBoxUseAbsoluteMeasUnits.ToolTip"));
            this.checkBoxUseAbsoluteMeasUnits.UseVisualStyleBackColor = true;
            this.checkBoxUseAbsoluteMeasUnits.CheckedChanged += new EventHandler(this.checkBoxUseAbsoluteMeasUnits_CheckedChanged);
            // 
            // textBoxMin
            // 
            this.textBoxMin.Location = new Point(136, 46);
            this.textBoxMin.Name = "textBoxMin";
            this.textBoxMin.Size = new Size(75, 20);
            this.textBoxMin.TabIndex = 7;
            this.textBoxMin.TextAlign = HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.textBoxMin, "Enter minimal power meter reading.");
            this.textBoxMin.KeyDown += new KeyEventHandler(this.textBoxMin_KeyDown);
            this.textBoxMin.Leave += new EventHandler(this.textBoxMin_Leave);
            // 
            // textBoxMax
            // 
            this.textBoxMax.Location = new Point(136, 68);
            this.textBoxMax.Name = "textBoxMax";
            this.textBoxMax.Size = new Size(75, 20);
            this.textBoxMax.TabIndex = 8;
            this.textBoxMax.TextAlign = HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.textBoxMax, "Enter maximal power meter reading.");
            this.textBoxMax.KeyDown += new KeyEventHandler(this.textBoxMax_KeyDown);
            this.textBoxMax.Leave += new EventHandler(this.textBoxMax_Leave);
            // 
            // checkBox_AutoMoveOnTrackbar
            // 
            this.checkBox_AutoMoveOnTrackbar.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.checkBox_AutoMoveOnTrackbar.AutoSize = true;
            this.checkBox_AutoMoveOnTrackbar.Location = new Point(7, 72);
            this.checkBox_AutoMoveOnTrackbar.Name = "checkBox_AutoMoveOnTrackbar";
            this.checkBox_AutoMoveOnTrackbar.Size = new Size(248, 17);
            this.checkBox_AutoMoveOnTrackbar.TabIndex = 104;
            this.checkBox_AutoMoveOnTrackbar.Text = "Automatically execute \"GO\" after slider change";
            this.toolTip1.SetToolTip(this.checkBox_AutoMoveOnTrackbar, "This allows waveplate to rotate automatically if required power was changed by moving the slider.");
            this.checkBox_AutoMoveOnTrackbar.UseVisualStyleBackColor = true;
            this.checkBox_AutoMoveOnTrackbar.CheckedChanged += new EventHandler(this.checkBox_AutoMoveOnTrackbar_CheckedChanged);
            // 
            // checkBox_UseAbsoluteMeasUnitsForPreset
            // 
            this.checkBox_UseAbsoluteMeasUnitsForPreset.AutoSize = true;
            this.checkBox_UseAbsoluteMeasUnitsForPreset.Location = new Point(0, 90);
            this.checkBox_UseAbsoluteMeasUnitsForPreset.Name = "checkBox_UseAbsoluteMeasUnitsForPreset";
            this.checkBox_UseAbsoluteMeasUnitsForPreset.Size = new Size(264, 17);
            this.checkBox_UseAbsoluteMeasUnitsForPreset.TabIndex = 84;
            this.checkBox_UseAbsoluteMeasUnitsForPreset.Text = "Use absolute measurement units for preset buttons";
            this.toolTip1.SetToolTip(this.checkBox_UseAbsoluteMeasUnitsForPreset, resources.GetString("checkBox_UseAbsoluteMeasUnitsForPreset.ToolTip"));
            this.checkBox_UseAbsoluteMeasUnitsForPreset.UseVisualStyleBackColor = true;
            this.checkBox_UseAbsoluteMeasUnitsForPreset.CheckedChanged += new EventHandler(this.checkBox_UseAbsoluteMeasUnitsForPreset_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnCancel.Location = new Point(134, 209);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 100;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnOk.Location = new Point(222, 209);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 101;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // labelTxtMeasUnits1
            // 
            this.labelTxtMeasUnits1.AutoSize = true;
            this.labelTxtMeasUnits1.Location = new Point(4, 29);
            this.labelTxtMeasUnits1.Name = "labelTxtMeasUnits1";
            this.labelTxtMeasUnits1.Size = new Size(131, 13);
            this.labelTxtMeasUnits1.TabIndex = 83;
            this.labelTxtMeasUnits1.Text = "Measurement units to use:";
            // 
            // textBoxMeasurementUnits
            // 
            this.textBoxMeasurementUnits.Location = new Point(136, 25);
            this.textBoxMeasurementUnits.Name = "textBoxMeasurementUnits";
            this.textBoxMeasurementUnits.Size = new Size(75, 20);
            this.textBoxMeasurementUnits.TabIndex = 82;
            this.textBoxMeasurementUnits.TextAlign = HorizontalAlignment.Right;
            this.textBoxMeasurementUnits.KeyDown += new KeyEventHandler(this.textBoxMeasurementUnits_KeyDown);
            this.textBoxMeasurementUnits.Leave += new EventHandler(this.textBoxMeasurementUnits_Leave);
            // 
            // labelMaxUnits
            // 
            this.labelMaxUnits.AutoSize = true;
            this.labelMaxUnits.Location = new Point(212, 73);
            this.labelMaxUnits.Name = "labelMaxUnits";
            this.labelMaxUnits.Size = new Size(10, 13);
            this.labelMaxUnits.TabIndex = 45;
            this.labelMaxUnits.Text = ".";
            // 
            // labelMinUnits
            // 
            this.labelMinUnits.AutoSize = true;
            this.labelMinUnits.Location = new Point(212, 51);
            this.labelMinUnits.Name = "labelMinUnits";
            this.labelMinUnits.Size = new Size(10, 13);
            this.labelMinUnits.TabIndex = 44;
            this.labelMinUnits.Text = ".";
            // 
            // LabelTxtEnMin
            // 
            this.LabelTxtEnMin.AutoSize = true;
            this.LabelTxtEnMin.Location = new Point(3, 51);
            this.LabelTxtEnMin.Name = "LabelTxtEnMin";
            this.LabelTxtEnMin.Size = new Size(129, 13);
            this.LabelTxtEnMin.TabIndex = 9;
            this.LabelTxtEnMin.Text = "Minimum measured value:";
            // 
            // LabelTxtEnMax
            // 
            this.LabelTxtEnMax.AutoSize = true;
            this.LabelTxtEnMax.Location = new Point(2, 73);
            this.LabelTxtEnMax.Name = "LabelTxtEnMax";
            this.LabelTxtEnMax.Size = new Size(132, 13);
            this.LabelTxtEnMax.TabIndex = 10;
            this.LabelTxtEnMax.Text = "Maximum measured value:";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.panel1.Controls.Add(this.checkBox_UseAbsoluteMeasUnitsForPreset);
            this.panel1.Controls.Add(this.checkBoxUseAbsoluteMeasUnits);
            this.panel1.Controls.Add(this.labelTxtMeasUnits1);
            this.panel1.Controls.Add(this.labelMaxUnits);
            this.panel1.Controls.Add(this.textBoxMeasurementUnits);
            this.panel1.Controls.Add(this.textBoxMin);
            this.panel1.Controls.Add(this.LabelTxtEnMax);
            this.panel1.Controls.Add(this.textBoxMax);
            this.panel1.Controls.Add(this.labelMinUnits);
            this.panel1.Controls.Add(this.LabelTxtEnMin);
            this.panel1.Location = new Point(7, 91);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(295, 114);
            this.panel1.TabIndex = 103;
            // 
            // labelFocus
            // 
            this.labelFocus.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelFocus.AutoSize = true;
            this.labelFocus.Location = new Point(205, 8);
            this.labelFocus.Name = "labelFocus";
            this.labelFocus.Size = new Size(0, 13);
            this.labelFocus.TabIndex = 84;
            // 
            // FormSettingsMisc
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(303, 235);
            this.Controls.Add(this.checkBox_AutoMoveOnTrackbar);
            this.Controls.Add(this.labelFocus);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.checkBoxRecalculatePreset);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.checkBox_AutoMoveOnEnter);
            this.Controls.Add(this.labelText_HomePosition);
            this.Controls.Add(this.combo_HOME_POSITION);
            this.Controls.Add(this.checkBox_ContinousMotion);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormSettingsMisc";
            this.Text = "FormSettingsMisc";
            this.toolTip1.SetToolTip(this, "Change advanced settings only if instructed by seller.");
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
