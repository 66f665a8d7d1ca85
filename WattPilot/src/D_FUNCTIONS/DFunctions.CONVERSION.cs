using System;

namespace D_FUNCTIONS
{
    class D_Conversion
    {
        // The controller sends and takes flags as the characters '1' and '0'.
        public static bool CharToBool(string s)
        {
            if (s.Trim() == "1") return true;
            if (s.Trim() == "0") return false;
            throw new FormatException("Not a flag: " + s);
        }

        public static char BoolToChar(bool b)
        {
            return b ? '1' : '0';
        }
    }
}
