/*
 * A help window showing one picture from the shared resources. The picture fills the form and is
 * zoomed, and the client area is sized to the picture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WattPilotController
{
    /// <summary>
    /// Shows where the Firmware Upgrade button is on the controller. Callers create a new one for
    /// each Show, so closing disposes it.
    /// </summary>
    public class FormHelp : Form
    {
        private PictureBox pictureBoxFwu;

        public FormHelp()
        {
            InitializeComponent();
            this.Icon = global::ResourcesGlobal.ResourcesGlobal.IcoMain;
            pictureBoxFwu.Image = global::ResourcesGlobal.ResourcesGlobal.FWU;
            // This has to come after the Image is assigned. The window opens at the picture's own
            // pixel size, and Zoom keeps its proportions when the window is resized.
            this.ClientSize = pictureBoxFwu.Image.Size;
        }

        private void InitializeComponent()
        {
            this.pictureBoxFwu = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFwu)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxFwu
            // 
            this.pictureBoxFwu.Dock = DockStyle.Fill;
            this.pictureBoxFwu.Name = "pictureBoxFwu";
            this.pictureBoxFwu.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBoxFwu.TabStop = false;
            // 
            // FormHelp
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxFwu);
            this.Name = "FormHelp";
            this.Text = "Where is Firmware Upgrade button on my controller?";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFwu)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
