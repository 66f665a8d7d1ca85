/*
 * Two small Windows Forms helpers. NoFocusTrackBar is a TrackBar that sends WM_UPDATEUISTATE to
 * its own window each time it gains focus, so no focus rectangle is drawn. D_STRINGS provides two
 * static string helpers: one removes a leading substring, and one extracts the text between the
 * first '(' and the first ')'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace D_FUNCTIONS
{
    //pasalina ryski trackai
    //http://www.gamedev.net/topic/609956-disable-focus-on-trackbar/




    class NoFocusTrackBar : TrackBar
    {
        /// <summary>
        /// P/Invoke binding to the Win32 SendMessage; wParam and lParam are declared as 32-bit
        /// ints, which is wide enough for the value packed by MakeParam.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        protected override void OnGotFocus(EventArgs e)
        {
            // The base call runs first, so normal focus handling and the GotFocus event complete
            // before the focus cue is suppressed.
            base.OnGotFocus(e);

            // WM_UPDATEUISTATE: hide the focus rectangle
            SendMessage(this.Handle, 0x0128, MakeParam(1, 1), 0);
        }

        private static int MakeParam(int loWord, int hiWord)
        {
            // Low word 1 and high word 1 pack to 0x00010001. loWord is masked to 16 bits so that a
            // negative value cannot spill into the high word.
            return (hiWord << 16) | (loWord & 0xffff);
        }
    }


    public class D_STRINGS
    {

        public static string TrimStart(string sourceString, string stringToRemove)
        {

            // Removes an exact prefix once. TrimStart("COM3", "COM") gives "3", while
            // TrimStart("xCOM3", "COM") returns the input unchanged.
            int startIndex = sourceString.StartsWith(stringToRemove) ? 0 : -1;

            return (startIndex < 0)
            ? sourceString
            : sourceString.Remove(startIndex, stringToRemove.Length);
        }


        public static string ParseStringFromParentheses(string PortNumberWithParentheses)
        {
            string s = null;


            //substring tarp '(' ir ')'
            if (PortNumberWithParentheses.Contains('(') & PortNumberWithParentheses.Contains(')') && PortNumberWithParentheses.IndexOf('(') < PortNumberWithParentheses.IndexOf(')'))
            {
                s = PortNumberWithParentheses.Substring(PortNumberWithParentheses.IndexOf('(') + 1, PortNumberWithParentheses.IndexOf(')') - PortNumberWithParentheses.IndexOf('(') - 1);

            }

            return s;
        
        }
      
    }
}
