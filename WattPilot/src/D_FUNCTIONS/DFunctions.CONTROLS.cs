using System.Windows.Forms;

namespace D_FUNCTIONS
{
    public class D_CONTROLS
    {
        /// <summary>
        /// Walks the whole control tree depth-first, so every nested descendant is set, not only
        /// the direct children.
        /// </summary>
        public static void EnableControls(bool Enabled, Control.ControlCollection Controls)
        {
            if (Enabled)
            {
                foreach (Control c in Controls)
                {
                    c.Enabled = true;

                    // Menu entries are ToolStripItems, not Controls, so the recursion never
                    // reaches them. Only the strip's top-level Items are set here.
                    if (c is MenuStrip)
                    {
                        foreach (ToolStripItem mi in ((MenuStrip)c).Items)
                        {
                            mi.Enabled = true;
                        }
                    }

                    if (c.Controls.Count > 0)
                    {
                        EnableControls(true, c.Controls);
                    }
                }
            }
            else
            {
                foreach (Control c in Controls)
                {
                    c.Enabled = false;

                    if (c.Controls.Count > 0)
                    {
                        EnableControls(false, c.Controls);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike EnableControls, this sets only the direct children. Nested controls keep their
        /// own Visible value.
        /// </summary>
        public static void VisibleControls(bool Visible, Control.ControlCollection Controls)
        {
            if (Visible)
            {
                foreach (Control c in Controls)
                {
                    c.Visible = true;
                }
            }
            else
            {
                foreach (Control c in Controls)
                {
                    c.Visible = false;
                }
            }
        }

    }
}
