/*
 * Wraps two trackbars and three labels into one control that exposes range, value and label text
 * as properties and forwards the lower bar's user input as its own events. Only the lower bar is
 * meant to move: EnableControls and DisableControls switch the labels and lower bar together,
 * while the upper bar is kept disabled. Width follows the docked upper bar, whose size change is
 * copied to the lower bar and the status label. Callers should set minimum and maximum before
 * values, since value setters clamp to the current range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace D_TRACKBARS
{
    public partial class D_ExtendedTrackbars : UserControl
    {
        #region public event Scroll
        /// <summary>
        /// Raised on each scroll of the lower bar; the sender is a new object, not the trackbar, so
        /// handlers should read TrackbarLowerValue.
        /// </summary>
        public event EventHandler Scrolled;
        public event MouseEventHandler MouseUpLower;
        public event KeyEventHandler KeyUpLower;
        #endregion public event Scroll

        public D_ExtendedTrackbars()
        {
            this.InitializeComponent();
        }

        public int TrackbarUpperValue
        {
            get { return this.trackBar_Upper.Value; }
            // Clamps out-of-range input instead of throwing, e.g. 50 against a minimum of 100
            // stores 100.
            set
            {
                if (value < this.trackBar_Upper.Minimum)
                    this.trackBar_Upper.Value = this.trackBar_Upper.Minimum;
                else if (value > this.trackBar_Upper.Maximum)
                    this.trackBar_Upper.Value = this.trackBar_Upper.Maximum;
                else
                    this.trackBar_Upper.Value = value;
            }
        }
        public int TrackbarLowerValue
        {
            get { return this.trackBar_Lower.Value; }
            // Same clamping as the upper bar, e.g. 900 against a maximum of 800 stores 800.
            set 
            {
                if (value < this.trackBar_Lower.Minimum) this.trackBar_Lower.Value = this.trackBar_Lower.Minimum;
                else if (value > this.trackBar_Lower.Maximum) this.trackBar_Lower.Value = this.trackBar_Lower.Maximum;
                else this.trackBar_Lower.Value = value;
            }
        }

        public int TrackbarUpperMin
        {
            get { return this.trackBar_Upper.Minimum; }
            set { this.trackBar_Upper.Minimum = value; }
        }
        public int TrackbarLowerMin
        {
            get { return this.trackBar_Lower.Minimum; }
            set { this.trackBar_Lower.Minimum = value; }
        }
        public int TrackbarUpperMax
        {
            get { return this.trackBar_Upper.Maximum; }
            set { this.trackBar_Upper.Maximum = value; }
        }
        public int TrackbarLowerMax
        {
            get { return this.trackBar_Lower.Maximum; }
            set { this.trackBar_Lower.Maximum = value; }
        }

        public string TextStatus
        {
            get
            {
                return this.label_Status.Text;
            }
            set
            {
                this.label_Status.Text = value;
            }
        }

        public string TextLeftLimit
        {
            get
            {
                return this.label_LeftVal.Text;
            }
            set
            {
                this.label_LeftVal.Text = value;
            }
        }

        public string TextRightLimit
        {
            get
            {
                return this.label_RightVal.Text;
            }
            set
            {
                this.label_RightVal.Text = value;
            }
        }

        public void EnableControls()
        {
            this.label_RightVal.Enabled = true;
            this.label_LeftVal.Enabled = true;
            this.label_Status.Enabled = true;
            this.trackBar_Lower.Enabled = true;
            // The upper bar stays disabled even when everything else is enabled.
            this.trackBar_Upper.Enabled = false;
        }

        /// <summary>
        /// Integer division: a range of 250 to 800 with tickCount 5 gives (800 - 250) / 5 = 110. A
        /// tickCount of zero throws DivideByZeroException.
        /// </summary>
        public void SetTickCount(int tickCount)
        {
            this.trackBar_Lower.TickFrequency = (this.trackBar_Lower.Maximum - this.trackBar_Lower.Minimum) / tickCount;
            // A frequency equal to Maximum spaces the upper bar's ticks at least a full range
            // apart.
            this.trackBar_Upper.TickFrequency = this.trackBar_Upper.Maximum;
        }

        public void DisableControls()
        {
            this.label_RightVal.Enabled = false;
            this.label_LeftVal.Enabled = false;
            this.label_Status.Enabled = false;
            this.trackBar_Lower.Enabled = false;
        }

        /// <summary>
        /// The upper bar is docked to the top, so its width tracks the control; copying it keeps
        /// both bars and the status label the same width.
        /// </summary>
        private void trackBar_Live_SizeChanged(object sender, EventArgs e)
        {
            this.trackBar_Lower.Size = this.trackBar_Upper.Size;
            this.label_Status.Size = new Size(this.trackBar_Upper.Size.Width, 14);
        }

        private void trackBar_Lower_Scroll(object sender, EventArgs e)
        {
            if (Scrolled != null)
                Scrolled(new object(), new EventArgs());
        }

        /// <summary>
        /// Passes the lower trackbar as sender, unlike Scrolled.
        /// </summary>
        private void trackBar_Lower_KeyUp(object sender, KeyEventArgs e)
        {
            if (KeyUpLower != null)
                KeyUpLower(sender, e);
        }
        private void trackBar_Lower_MouseUp(object sender, MouseEventArgs e)
        {
            if (MouseUpLower != null)
                MouseUpLower(sender, e);
        }
    }
}
