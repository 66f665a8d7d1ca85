using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using D_FUNCTIONS;

namespace WattPilot
{
    /// <summary>
    /// Edits the five preset values. They are shown in % or, when absolute units are used for
    /// presets, in power units. On OK the caller reads listPresetsUpdated (ratios 0..1) and
    /// settingsSwTmp.UseAbsoluteMeasUnitsForPresets.
    /// </summary>
    public class FormEditPreset : Form
    {
        private const int PRESET_COUNT = 5;

        public List<double> listPresetsUpdated;
        public FormWp.Settings_Sw settingsSwTmp;
        private FormWp formParent;
        // The ratio each box stands for and the text it was filled with. A box whose text is
        // unchanged keeps its ratio exactly, without the rounding of the printed text.
        private double[] ratios = new double[PRESET_COUNT];
        private string[] shownTexts = new string[PRESET_COUNT];
        private bool bShownAbsolute;
        private bool bDoNotRunHandler = true;

        private TextBox[] textBoxes;
        private Label[] labelUnits;
        private CheckBox checkBox_UseAbsoluteMeasUnitsForPreset;
        private Button btnOk;
        private Button btnCancel;

        public FormEditPreset(FormWp f)
        {
            InitializeComponent();
            D_APPINFO.setCultureInfoForThread();
            this.Icon = global::ResourcesGlobal.ResourcesGlobal.IcoMain;
            formParent = f;
            settingsSwTmp = f.settings_Sw;

            List<double> values = settingsSwTmp.ListPresetButtonValues;
            for (int i = 0; i < PRESET_COUNT; i++)
                ratios[i] = (values != null && i < values.Count) ? values[i] : 0;

            // FormWp shows presets in power units only when absolute units are on as well, so the
            // choice is offered only then. The stored choice is kept either way.
            checkBox_UseAbsoluteMeasUnitsForPreset.Checked = settingsSwTmp.UseAbsoluteMeasUnitsForPresets;
            checkBox_UseAbsoluteMeasUnitsForPreset.Enabled = settingsSwTmp.UseAbsoluteMeasUnits;
            checkBox_UseAbsoluteMeasUnitsForPreset.Text = "Show presets in " + settingsSwTmp.MeasurementUnitsText;
            showValues(isAbsolute());
            bDoNotRunHandler = false;
        }

        private bool isAbsolute()
        {
            return settingsSwTmp.UseAbsoluteMeasUnits && checkBox_UseAbsoluteMeasUnitsForPreset.Checked;
        }

        private void showValues(bool absolute)
        {
            bShownAbsolute = absolute;
            for (int i = 0; i < PRESET_COUNT; i++)
            {
                if (absolute)
                    textBoxes[i].Text = formParent.printDouble(formParent.getPowerFromRatio(ratios[i]));
                else
                    textBoxes[i].Text = formParent.printDouble(ratios[i] * 100, 2);
                shownTexts[i] = textBoxes[i].Text;
                labelUnits[i].Text = absolute ? settingsSwTmp.MeasurementUnitsText : "%";
            }
        }

        /// <summary>
        /// Reads box i in the units it is shown in. False if the text is not a number.
        /// </summary>
        private bool tryReadRatio(int i, out double ratio)
        {
            ratio = ratios[i];
            if (textBoxes[i].Text == shownTexts[i])
                return true;
            double value;
            if (!double.TryParse(textBoxes[i].Text, out value))
                return false;
            ratio = bShownAbsolute ? formParent.getRatioFromPower(value) : value / 100;
            return true;
        }

        private void checkBox_UseAbsoluteMeasUnitsForPreset_CheckedChanged(object sender, EventArgs e)
        {
            if (bDoNotRunHandler) return;
            // Numbers typed so far are carried over into the other units; other text stays as
            // typed and is refused on OK.
            bool absolute = isAbsolute();
            string[] typed = new string[PRESET_COUNT];
            for (int i = 0; i < PRESET_COUNT; i++)
            {
                double r;
                if (tryReadRatio(i, out r))
                    ratios[i] = r;
                else
                    typed[i] = textBoxes[i].Text;
            }
            showValues(absolute);
            for (int i = 0; i < PRESET_COUNT; i++)
                if (typed[i] != null)
                    textBoxes[i].Text = typed[i];
        }

        /// <summary>
        /// An entry that is not a number or lies outside 0..100 % (MinPower..MaxPower) is refused:
        /// a message, the box gets its last accepted value back and the dialog stays open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            double[] newRatios = new double[PRESET_COUNT];
            for (int i = 0; i < PRESET_COUNT; i++)
            {
                if (!tryReadRatio(i, out newRatios[i]))
                {
                    MessageBox.Show("Enter numeric preset value", "Input format is wrong..");
                    refuse(i);
                    return;
                }
                // Written this way so NaN (MinPower equal to MaxPower) is refused too.
                if (!(newRatios[i] >= 0 && newRatios[i] <= 1))
                {
                    if (bShownAbsolute)
                        MessageBox.Show("Value should be in range " + formParent.printDouble(formParent.getPowerFromRatio(0)) + " .. " + formParent.printDouble(formParent.getPowerFromRatio(1)) + " (" + settingsSwTmp.MeasurementUnitsText + ")!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        MessageBox.Show("Value should be in range 0 .. 100 (%)!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    refuse(i);
                    return;
                }
            }
            listPresetsUpdated = new List<double>(newRatios);
            settingsSwTmp.UseAbsoluteMeasUnitsForPresets = checkBox_UseAbsoluteMeasUnitsForPreset.Checked;
            DialogResult = DialogResult.OK;
        }

        private void refuse(int i)
        {
            textBoxes[i].Text = bShownAbsolute ? formParent.printDouble(formParent.getPowerFromRatio(ratios[i])) : formParent.printDouble(ratios[i] * 100, 2);
            shownTexts[i] = textBoxes[i].Text;
            textBoxes[i].Focus();
            textBoxes[i].SelectAll();
        }

        private void InitializeComponent()
        {
            this.textBoxes = new TextBox[PRESET_COUNT];
            this.labelUnits = new Label[PRESET_COUNT];
            this.checkBox_UseAbsoluteMeasUnitsForPreset = new CheckBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // Preset rows: caption, value, units
            // 
            for (int i = 0; i < PRESET_COUNT; i++)
            {
                Label labelName = new Label();
                labelName.AutoSize = true;
                labelName.Location = new Point(12, 15 + i * 26);
                labelName.Name = "labelPreset" + i;
                labelName.Text = "Preset " + (i + 1) + ":";
                this.Controls.Add(labelName);

                this.textBoxes[i] = new TextBox();
                this.textBoxes[i].Location = new Point(70, 12 + i * 26);
                this.textBoxes[i].Name = "textBoxPreset" + i;
                this.textBoxes[i].Size = new Size(75, 20);
                this.textBoxes[i].TabIndex = i;
                this.textBoxes[i].TextAlign = HorizontalAlignment.Right;
                this.Controls.Add(this.textBoxes[i]);

                this.labelUnits[i] = new Label();
                this.labelUnits[i].AutoSize = true;
                this.labelUnits[i].Location = new Point(148, 15 + i * 26);
                this.labelUnits[i].Name = "labelUnits" + i;
                this.Controls.Add(this.labelUnits[i]);
            }
            // 
            // checkBox_UseAbsoluteMeasUnitsForPreset
            // 
            this.checkBox_UseAbsoluteMeasUnitsForPreset.AutoSize = true;
            this.checkBox_UseAbsoluteMeasUnitsForPreset.Location = new Point(12, 144);
            this.checkBox_UseAbsoluteMeasUnitsForPreset.Name = "checkBox_UseAbsoluteMeasUnitsForPreset";
            this.checkBox_UseAbsoluteMeasUnitsForPreset.TabIndex = 5;
            this.checkBox_UseAbsoluteMeasUnitsForPreset.UseVisualStyleBackColor = true;
            this.checkBox_UseAbsoluteMeasUnitsForPreset.CheckedChanged += new EventHandler(this.checkBox_UseAbsoluteMeasUnitsForPreset_CheckedChanged);
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(12, 172);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(97, 172);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormEditPreset
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(200, 205);
            this.Controls.Add(this.checkBox_UseAbsoluteMeasUnitsForPreset);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditPreset";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit preset values";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
