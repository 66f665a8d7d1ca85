using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using D_FUNCTIONS;

namespace D_TRACKBARS
{
    partial class D_ExtendedTrackbars
    {
        #region Component Designer generated code
        private IContainer components;
        private Label label_RightVal;
        private Label label_LeftVal;
        private Label label_Status;
        public TrackBar trackBar_Lower;
        public TrackBar trackBar_Upper;
        #endregion Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_RightVal = new System.Windows.Forms.Label();
            this.label_LeftVal = new System.Windows.Forms.Label();
            this.label_Status = new System.Windows.Forms.Label();
            this.trackBar_Lower = new D_FUNCTIONS.NoFocusTrackBar();
            this.trackBar_Upper = new D_FUNCTIONS.NoFocusTrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Lower)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Upper)).BeginInit();
            this.SuspendLayout();
            // 
            // label_RightVal
            // 
            this.label_RightVal.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.label_RightVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(186)));
            this.label_RightVal.Location = new System.Drawing.Point(73, 55);
            this.label_RightVal.Name = "label_RightVal";
            this.label_RightVal.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label_RightVal.Size = new System.Drawing.Size(88, 13);
            this.label_RightVal.TabIndex = 74;
            this.label_RightVal.Text = "RightVal";
            this.label_RightVal.TextAlign = ((ContentAlignment)((ContentAlignment.TopRight)));
            // 
            // label_LeftVal
            // 
            this.label_LeftVal.AutoSize = true;
            this.label_LeftVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(186)));
            this.label_LeftVal.Location = new System.Drawing.Point(3, 55);
            this.label_LeftVal.Name = "label_LeftVal";
            this.label_LeftVal.Size = new System.Drawing.Size(47, 13);
            this.label_LeftVal.TabIndex = 73;
            this.label_LeftVal.Text = "LeftVal";
            // 
            // label_Status
            // 
            this.label_Status.Location = new System.Drawing.Point(3, 0);
            this.label_Status.Name = "label_Status";
            this.label_Status.Size = new System.Drawing.Size(132, 14);
            this.label_Status.TabIndex = 69;
            this.label_Status.Text = "Set status:";
            // 
            // trackBar_Lower
            // 
            this.trackBar_Lower.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar_Lower.Location = new System.Drawing.Point(0, 24);
            this.trackBar_Lower.Maximum = 800;
            this.trackBar_Lower.Minimum = 250;
            this.trackBar_Lower.Name = "trackBar_Lower";
            this.trackBar_Lower.Size = new System.Drawing.Size(154, 45);
            this.trackBar_Lower.TabIndex = 46;
            this.trackBar_Lower.TickFrequency = 10;
            this.trackBar_Lower.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.trackBar_Lower.Value = 250;
            this.trackBar_Lower.Scroll += new System.EventHandler(this.trackBar_Lower_Scroll);
            this.trackBar_Lower.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trackBar_Lower_KeyUp);
            this.trackBar_Lower.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar_Lower_MouseUp);
            // 
            // trackBar_Upper
            // 
            this.trackBar_Upper.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar_Upper.Dock = System.Windows.Forms.DockStyle.Top;
            this.trackBar_Upper.Enabled = false;
            this.trackBar_Upper.Location = new System.Drawing.Point(0, 0);
            this.trackBar_Upper.Maximum = 800;
            this.trackBar_Upper.Minimum = 100;
            this.trackBar_Upper.Name = "trackBar_Upper";
            this.trackBar_Upper.Size = new System.Drawing.Size(164, 45);
            this.trackBar_Upper.TabIndex = 68;
            this.trackBar_Upper.Value = 100;
            this.trackBar_Upper.SizeChanged += new System.EventHandler(this.trackBar_Live_SizeChanged);
            // 
            // D_ExtendedTrackbars
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_RightVal);
            this.Controls.Add(this.label_LeftVal);
            this.Controls.Add(this.trackBar_Lower);
            this.Controls.Add(this.label_Status);
            this.Controls.Add(this.trackBar_Upper);
            this.Name = "D_ExtendedTrackbars";
            this.Size = new System.Drawing.Size(164, 74);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Lower)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar_Upper)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
