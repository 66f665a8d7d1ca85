/*
 * Logger type whose Path property always reads an empty string and discards assignments, and whose
 * two log overloads do nothing.
 */
using System;
using System.IO;

namespace D_FUNCTIONS_Console
{
    class D_LOGGER
    {

        public String Path { get { return ""; } set { } }
        private String path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        public String filename = "log.log";

        public void log(String message, bool addDateTime)
        {
        }
        public void log(String caption, String message, bool addDateTime, bool withMessageBox)
        {
            
        }

    }
}
