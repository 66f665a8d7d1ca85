/*
 * Draws a circular dial with a radial tick at a stored angle, plus a text label in the middle
 * whose text and colour callers set. setDegree stores the angle and repaints, and the panel's
 * Paint handler reads that stored angle on every redraw.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace MainFormSource
{
    public class D_Circle : UserControl
    {
        private double degreeGlobal;
        private IContainer components;
        private Panel panelCircle;
        private Label labelAngle;

        public void setDegree(double degree)
        {
            // The angle is kept in degrees and converted to radians only while painting.
            degreeGlobal = degree;
            panelCircle.Refresh();
        }
        public void circleRefresh()
        {
            panelCircle.Refresh();
        }
        public void setTextRed()
        {
            labelAngle.ForeColor = Color.Red;
        }
        public void setTextBlack()
        {
            labelAngle.ForeColor = Color.Black;
        }
        public void setText(string text)
        {
            labelAngle.Text = text;
        }
        private void panelCircle_Paint(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;
            // This is integer division, so a width of 100 gives a radius of (100-1)/2 = 49, which
            // fits inside the 99-pixel box drawn next.
            var radius = (panelCircle.Width - 1)/2;
            g.DrawEllipse(Pens.Black, new Rectangle(0, 0, panelCircle.Width - 1,panelCircle.Height-1)); //Рисуем сам круг
            // The tick covers the outer half of a radius, from radius/2 out to radius. With width
            // 100 and degree 0 it runs from (49.5+24.5, 49.5), truncated to (74,49), to (98,49).
            // Screen y grows downward, so a positive angle turns the tick clockwise.
            g.DrawLine(Pens.Black, 
            new Point( //Первая точка - начало линии
            (int)((panelCircle.Width - 1) / 2.0 + radius / 2.0 * Math.Cos(Math.PI * degreeGlobal / 180)),
            (int)((panelCircle.Height-1)/2.0 + radius / 2.0 * Math.Sin(Math.PI * degreeGlobal / 180))),
             new Point(
            (int)((panelCircle.Width - 1)/2.0 + radius* Math.Cos(Math.PI * degreeGlobal/ 180)),
            (int)((panelCircle.Height-1)/2.0 + radius * Math.Sin(Math.PI * degreeGlobal /180)))

            );
        }
        public D_Circle()
        {
            InitializeComponent();
        }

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
            this.panelCircle = new Panel();
            this.labelAngle = new Label();
            this.panelCircle.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCircle
            // 
            this.panelCircle.Controls.Add(this.labelAngle);
            this.panelCircle.Location = new Point(3, 3);
            this.panelCircle.Name = "panelCircle";
            this.panelCircle.Size = new Size(100, 100);
            this.panelCircle.TabIndex = 18;
            this.panelCircle.Paint += new PaintEventHandler(this.panelCircle_Paint);
            // 
            // labelAngle
            // 
            this.labelAngle.AutoSize = true;
            this.labelAngle.Location = new Point(31, 41);
            this.labelAngle.Name = "labelAngle";
            this.labelAngle.Size = new Size(34, 13);
            this.labelAngle.TabIndex = 23;
            this.labelAngle.Text = "0.000";
            // 
            // D_Circle
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelCircle);
            this.Name = "Circle";
            this.Size = new Size(107, 106);
            this.panelCircle.ResumeLayout(false);
            this.panelCircle.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
