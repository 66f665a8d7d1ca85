using System;
using System.Drawing;
using System.Windows.Forms;

namespace UscCommon
{
    /// <summary>
    /// Asks for a new text. The caller reads textBox_Name after DialogResult.OK.
    /// </summary>
    public class FormRename : Form
    {
        public TextBox textBox_Name;
        private Label labelPrompt;
        private Button btnOk;
        private Button btnCancel;

        public FormRename(string current, string prompt, string caption)
        {
            InitializeComponent();
            this.Icon = global::ResourcesGlobal.ResourcesGlobal.IcoMain;
            this.Text = caption;
            labelPrompt.Text = prompt;
            textBox_Name.Text = current;
        }

        private void InitializeComponent()
        {
            this.labelPrompt = new Label();
            this.textBox_Name = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // labelPrompt
            // 
            this.labelPrompt.Location = new Point(12, 9);
            this.labelPrompt.Name = "labelPrompt";
            this.labelPrompt.Size = new Size(260, 45);
            this.labelPrompt.TabIndex = 0;
            // 
            // textBox_Name
            // 
            this.textBox_Name.Location = new Point(12, 57);
            this.textBox_Name.Name = "textBox_Name";
            this.textBox_Name.Size = new Size(260, 20);
            this.textBox_Name.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(116, 87);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(197, 87);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormRename
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 120);
            this.Controls.Add(this.labelPrompt);
            this.Controls.Add(this.textBox_Name);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRename";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
