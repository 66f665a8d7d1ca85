using System;
using System.IO;
using System.Windows.Forms;

namespace D_FUNCTIONS
{
    class D_LOGGER_fake
    {
        public string Path = "";
        public string filename = "";

        public void log(string l)
        {
 
        }

        public void log(string message, bool addDateTime)
        {            
            
        }
    }

    class D_LOGGER
    {
        public string Path
        {
            set
            {
                
            }

            get
            {
                return "";
            }
        }

        private string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        public string filename = "log.log";

        public void log(string message, bool addDateTime)
        {
           
        }

        /// <summary>
        /// Only withMessageBox has an effect here. addDateTime is ignored, and false makes the call
        /// do nothing.
        /// </summary>
        public void log(string caption, string message, bool addDateTime, bool withMessageBox)
        {
            if(withMessageBox)
            {
                // This is modal: the calling thread waits until the user closes the box.
                MessageBox.Show(message, caption);
            }
        }
    }
}
