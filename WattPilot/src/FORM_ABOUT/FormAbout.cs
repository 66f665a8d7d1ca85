using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace FORM_ABOUT
{
    /// <summary>
    /// Program name, version and change log.
    /// </summary>
    public class FormAbout : Form
    {
        private PictureBox pictureBoxAbout;
        private Label labelProduct;
        private TextBox textBoxChangeLog;
        private Button btnOk;

        public FormAbout()
        {
            InitializeComponent();
            // These are set after InitializeComponent, because the controls do not exist before
            // it.
            this.Icon = global::ResourcesGlobal.ResourcesGlobal.IcoMain;
            pictureBoxAbout.Image = global::ResourcesGlobal.ResourcesGlobal.About;
            // The version is the executing assembly's, in the four parts that Version.ToString
            // gives.
            labelProduct.Text = Application.ProductName + "\r\nVersion " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            textBoxChangeLog.Text = global::ResourcesGlobal.ResourcesGlobal.ChangeLogAbout;
            this.Text = "About " + Application.ProductName;
        }

        private void InitializeComponent()
        {
            this.pictureBoxAbout = new PictureBox();
            this.labelProduct = new Label();
            this.textBoxChangeLog = new TextBox();
            this.btnOk = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAbout)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxAbout
            // 
            this.pictureBoxAbout.Location = new Point(12, 12);
            this.pictureBoxAbout.Name = "pictureBoxAbout";
            this.pictureBoxAbout.Size = new Size(128, 128);
            this.pictureBoxAbout.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBoxAbout.TabStop = false;
            // 
            // labelProduct
            // 
            this.labelProduct.AutoSize = true;
            this.labelProduct.Location = new Point(152, 12);
            this.labelProduct.Name = "labelProduct";
            // 
            // textBoxChangeLog
            // 
            this.textBoxChangeLog.Location = new Point(152, 48);
            this.textBoxChangeLog.Multiline = true;
            this.textBoxChangeLog.Name = "textBoxChangeLog";
            this.textBoxChangeLog.ReadOnly = true;
            this.textBoxChangeLog.ScrollBars = ScrollBars.Vertical;
            this.textBoxChangeLog.Size = new Size(300, 150);
            this.textBoxChangeLog.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(377, 206);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // FormAbout
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(464, 241);
            this.Controls.Add(this.pictureBoxAbout);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.textBoxChangeLog);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAbout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
