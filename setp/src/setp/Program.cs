/*
 * A console tool that drives a motor controller over a serial port to a position matching a
 * requested power percentage, then exits with a numeric return code. Main collects the port, the
 * offset and the percentage, either from the command line or from setp.ini beside the executable,
 * and applies option flags through parseArgs. It then connects, stops any running motion,
 * optionally homes, and moves to an absolute step position. The step position comes from a cos²
 * ratio-to-angle conversion. The conversion helpers read the shared static settings_Sw and
 * controller, so Main must assign both before calling them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace setp
{
    class Program
    {
        #region global variables
        static bool bNoWaitForEnter = false;
        static bool bHideWindow = false;
        static bool bHome = false;
        static bool bLookFile = false;
        static bool bNoStop = false;
        static bool bNoWait = false;
        static bool bShowHelp = false;
        /// <summary>
        /// CodeBase is a URI, so it is converted through Uri.LocalPath to a file path before taking
        /// the directory and appending setp.ini.
        /// </summary>
        static string iniPath = Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath) + "\\setp.ini";
        /// <summary>
        /// Holds the three raw strings before parsing, so that both input sources fill the same
        /// slots.
        /// </summary>
        private struct EssentialArgStrings {public string sPort;public string sOffset;public string sPercentage;}
        /// <summary>
        /// Shared by the step conversion methods; it must be assigned in Main before any conversion
        /// runs.
        /// </summary>
        static Settings_Sw settings_Sw;
        /// <summary>
        /// Also read by the conversions for the resolution factor, so it must exist before
        /// GetStepPositionFromRatio is called.
        /// </summary>
        static UscController controller;
        #endregion

        static int Main(string[] args)
        {
            //common data variables
            string sPort;
            double offset;
            double ratio;
            string[] sInput = new string[] { };
            if (args == null) { showHelp(); return (int)RET_CODES.NotEnoughArgs; }
            // Two arguments is the minimum even in file mode, where the percentage and -f are both
            // still needed on the command line.
            if (args.Count() < 2) { showHelp(); return (int)RET_CODES.NotEnoughArgs; }
            
            // Sets flags from the command line first, so that -f and the help switches are known
            // before deciding where the values come from.
            parseArgs(args); //initial arg pasing
            if (bShowHelp) { showHelp(); return 2; }
            EssentialArgStrings eas; //all essential arguments are collected here
            if (bLookFile) //reading parameters from file
            {
                // Any read failure, such as a missing file or a denied read, is reported as
                // FileFault.
                try{sInput = File.ReadAllLines(iniPath);}catch{ write("Error: " + RET_CODES.FileFault.ToString()); waitForEnter(); return (int)RET_CODES.FileFault;}
                if (sInput.Count() < 2) { write("Error: "+RET_CODES.FileContentsFault.ToString()); waitForEnter(); return (int)RET_CODES.FileContentsFault; }
                // File lines are also scanned for flags. parseArgs only ever sets flags to true,
                // so the file can add options but cannot clear ones given on the command line.
                parseArgs(sInput);
                eas.sPort = sInput[0];
                eas.sOffset = sInput[1];
                // In file mode the percentage is the first command-line argument, e.g. "setp 65.3
                // -f".
                eas.sPercentage = args[0];
            }
            else //reading params from cmd arguments
            {
                // Without -f, the first three arguments are positional: port, offset and
                // percentage.
                if(args.Count() < 3) { Console.WriteLine("Error: "+ RET_CODES.NotEnoughArgs.ToString()); return (int)RET_CODES.NotEnoughArgs;}
                eas.sPort = args[0];
                eas.sOffset = args[1];
                eas.sPercentage = args[2];
            }
            //params arrived

            write("");
            sPort = eas.sPort;
            write("port:\t" + sPort );

            try
            {
                // Invariant culture makes "-24.2115385" parse with a dot decimal separator,
                // whatever the system locale.
                offset = Double.Parse(eas.sOffset, System.Globalization.CultureInfo.InvariantCulture);
                write("offset:\t" + offset.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            catch { write("Error: " + RET_CODES.InvalidOffset.ToString()); waitForEnter(); return (int)RET_CODES.InvalidOffset; }

            try
            {
                ratio = Double.Parse(eas.sPercentage, System.Globalization.CultureInfo.InvariantCulture);
                write("ratio:\t" + Math.Round(ratio,1).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            catch { write("Error: " + RET_CODES.InvalidPercent.ToString()); waitForEnter(); return (int)RET_CODES.InvalidPercent; }
            // 0 and 100 are accepted. The value is then scaled to a fraction, e.g. 65.3 becomes
            // 0.653.
            if (ratio < 0 || ratio>100) { write("Error: " + RET_CODES.InvalidPercent.ToString()); waitForEnter(); return (int)RET_CODES.InvalidPercent; }
            ratio /= 100;

            //collect default settings
            settings_Sw = defaultIniSettings();
            // Replaces the default offset of 0 so that both direction conversions shift by the
            // user's value.
            settings_Sw.OffsetHighestAttenuation = offset;

            //connect to controller.
            write("");
            controller = new UscController(sPort, "5ATTXXXD");
            // A false return and an exception are both reported as CannotConnect.
            try { if (!controller.Connect()) { write("Error: " + RET_CODES.CannotConnect.ToString()); waitForEnter(); return (int)RET_CODES.CannotConnect; } }
            catch { write("Error: " + RET_CODES.CannotConnect.ToString()); waitForEnter(); return (int)RET_CODES.CannotConnect; }

            //check if device is busy
            if (controller.settings_Hw.statusWp.runState != UscController.RUN_STATES.STOP)
            {
                // With -nostop a busy device ends the run instead of being stopped.
                if (bNoStop) { write("Error: " + RET_CODES.IsRunning.ToString()); waitForEnter(); return (int)RET_CODES.IsRunning; }
                write("currently running, stopping..");
                controller.Stop();
                // Polls every 30 ms. The loop ends only when runState reads STOP, and each pass
                // refreshes the status through Download_O_Status; a failed refresh aborts with
                // Unknown.
                while (controller.settings_Hw.statusWp.runState != UscController.RUN_STATES.STOP)
                {
                    Thread.Sleep(30);
                    if (!controller.Download_O_Status()) { write("Error: " + RET_CODES.Unknown.ToString()); waitForEnter(); return (int)RET_CODES.Unknown; }
                }
                write("stopped.");
            }

            //go home
            if (bHome)
            {
                write("homing..");
                // Homing is awaited with the same polling before the target move is issued.
                controller.GotoZeroPosition();
                while (controller.settings_Hw.statusWp.runState != UscController.RUN_STATES.STOP)
                {
                    Thread.Sleep(30);
                    if (!controller.Download_O_Status()) { write("Error: " + RET_CODES.Unknown.ToString()); waitForEnter(); return (int)RET_CODES.Unknown; }
                }
            }

            //setting the percentage
            int stepPos;
            try
            {
                // Example: ratio 0.5 gives 22.5 degrees. With offset -24.2115385 this becomes
                // 46.7115385 degrees, and with a resolution factor of 1 it is 46.7115385 × 43.333…
                // ≈ 2024.17, rounded to step 2024.
                stepPos = GetStepPositionFromRatio(ratio, true);
                controller.MoveXAbs(stepPos);
                write("setting percentage..");

                // -nowait reports Ok right after issuing the move, without polling for completion
                // or disconnecting.
                if (bNoWait) { write("Done: " + RET_CODES.Ok.ToString()); waitForEnter(); return (int)RET_CODES.Ok; }
                while (controller.settings_Hw.statusWp.runState != UscController.RUN_STATES.STOP)
                {
                    Thread.Sleep(30);
                    if (!controller.Download_O_Status()) { write("Error: " + RET_CODES.Unknown.ToString()); waitForEnter(); return (int)RET_CODES.Unknown; }
                }

                // Disconnect failures are ignored so that a finished move still reports success.
                try { controller.Disconnect(); }
                catch { }
                // Reports the ratio computed back from the final reported step position, so
                // rounding to whole steps shows up in the printed percentage.
                write("Done: "+ Math.Round(GetRatioFromStepPosition(controller.settings_Hw.statusWp.stepPosition, true)*100,1) + "%");
            }
            catch (Exception){write("Error: " + RET_CODES.Unknown.ToString()); waitForEnter(); return (int)RET_CODES.Unknown;}
            
            waitForEnter();return (int)RET_CODES.Ok;
        }

        #region console application functions
        /// <summary>
        /// Matching is exact and case-sensitive. Unrecognised strings, including positional values,
        /// are skipped.
        /// </summary>
        static void parseArgs(string[] sArr) //frequent cmd arg parsing
        {
            foreach(string s in sArr)
            {
                if (s == "-nowait") { bNoWait = true; }
                else if(s=="-e") { bNoWaitForEnter = true; }
                else if (s== "-hide") { bHideWindow = true; }
                else if (s == "-home") { bHome = true; }
                else if (s == "-nostop") { bNoStop = true; }
                else if (s == "-f") { bLookFile = true; }
                else if (s == "-h" || s == "-help" || s == "-?") { bShowHelp = true; }
            }
        }
        static void waitForEnter()
        {
            // Pauses for Enter unless -e was given, keeping the window open for reading.
            if (!bNoWaitForEnter) { Console.WriteLine("\r\npress \"enter\" to exit.."); Console.ReadLine(); }
        }
        static void write(string s) //writes text in command line.
        {
            // -hide alone suppresses output, but combined with -e output is printed again.
            if (bNoWaitForEnter || !bHideWindow) { Console.WriteLine(s); }
        }
        #endregion

        #region stepping conversions
        //getting position and ratio conversions.
        public static double GetRatioFromStepPosition(int StepPosition, bool includeOffset)
        {
            // Converts steps to degrees, with or without the offset, then degrees to a ratio.
            return GetRatioFromAngle(GetDegreesFromStepPosition(StepPosition, includeOffset));
        }
        public static double GetRatioFromAngle(double angle)
        {
            // The ratio is cos² of twice the angle. Example: 22.5 degrees gives cos(45°)² = 0.5,
            // and 0 degrees gives 1.
            double c = Math.Cos(angle * 2.0 * Math.PI / 180.0);
            return (c * c);
        }
        static int GetStepPositionFromRatio(double ratio, bool includeOffset)
        {
            return GetStepPositionFromDegrees(GetAngleFromRatio(ratio), includeOffset);
        }
        static int GetStepPositionFromDegrees(double degrees, bool includeOffset)
        {
            if (includeOffset) degrees -= settings_Sw.OffsetHighestAttenuation;
            // Subtracts the offset, then scales by steps per degree and by the controller
            // resolution cast to byte. The result is rounded to the nearest whole step.
            return (int)Math.Round(degrees * settings_Sw.StepsPerUnit * (byte)controller.settings_Hw.mainSett.resolution, 0);
        }
        static double GetDegreesFromStepPosition(int StepPosition, bool includeOffset)
        {
            // Inverse scaling of GetStepPositionFromDegrees, using UnitsPerStep and the same
            // resolution factor; the offset is added back only when requested.
            double returnDeg = StepPosition * settings_Sw.UnitsPerStep / (byte)controller.settings_Hw.mainSett.resolution;
            if (includeOffset) return returnDeg + settings_Sw.OffsetHighestAttenuation;
            else return returnDeg;
        }
        public static double GetAngleFromRatio(double ratio)
        {
            // Inverse of GetRatioFromAngle for ratios 0 to 1. Ratio 1 gives 0 degrees, 0.5 gives
            // 22.5 degrees, and 0 gives 45 degrees.
            return Math.Acos(Math.Sqrt(ratio)) * 180.0 / (2.0 * Math.PI);
        }
        #endregion

        #region default settings
        static void showHelp()
        {
            Console.WriteLine();
            Console.Write(@"
Watt Pilot command line utility ""setp""
<c> Sylanex Ltd, 2014.

Description:

        Connects to Watt Pilot controller via serial port and sets
        percentage  of power in the same way as Watt Pilot software
        would do.

Syntax:

    setp <serial port> <offset> <percentage> [ -e -home -nostop -f]

        Minimum 3 parameters <serial port> <offset> and <percentage> must
        be supplied, or -f must be used.

Main parameters:

        Value           Description

        <serial port>   Serial port string, shown in ""Watt Pilot Selector""
                        window, for example ""COM23"".

        <offset>        floating point offset (degrees). It must be copied
                        fom textbox, shown in Watt Pilot calibration window
                        (""Options""->""Calibration...""), under ""Step 7."".
                        For example ""-24.2115385"".

        <percentage>    Required power percentage value, as shown in Watt
                        Pilot software window. Correct range is from 0.0
                        to 100.0 (%). For example ""65.3"" means 65.3%.

Additional parameters:

        Value           Description

        -e              Exit application immediatelly after execution, do
                        not wait for user ""Enter"" key press.

        -home           Drive motor to home limit switch before setting
                        percentage. Percentage is set afterwards.

        -nostop         Do not stop motor if already moving. Percentage
                        is not set.

        -f              Load port number and offset from setp.ini file,
                        located in ""setp.exe""'s directory. Minimum
                        command line parameters with this command is two,
                        for example ""setp.exe <percentage> f"".

        -h/-help/-?     Shows this text.

        If using -f parameter, arguments can be loaded from file, located in:

" + iniPath
 + 
@".

        Minimum file contents must be two lines, describing serial port and
        offset, for example:

                                _____setp.ini contents_____
                    Line1:      COM23
                    Line2:      -24.2115385
                                ________end of file________

        
        First line always must be com port name, second line must be the
        offset. Additional command line parameters can be included in
        separate lines afterwards, for example:

                                _____setp.ini contents_____
                    Line1:      COM23
                    Line2:      -24.2115385
                    Line3:      -e
                    Line4:      -home
                                ________end of file________
");
            // Forces the Enter pause after help even when -e was parsed.
            bNoWaitForEnter = false;
            waitForEnter();
        }
        /// <summary>
        /// Builds a fresh settings object. Of its values, this class's conversions read
        /// OffsetHighestAttenuation, which Main overwrites, plus StepsPerUnit and UnitsPerStep.
        /// </summary>
        static Settings_Sw defaultIniSettings()
        {
            //set factory settings to something
            //collect settings
            Settings_Sw newSettings_Sw = new Settings_Sw();
            List<int> newButtonNames = new List<int> { -1000, -100, (-10), (-1), 1, 10, 100, 1000 };
            List<double> newButtonValues = new List<double> { 0d, 0.25d, 0.5d, 0.75d, 1d };
            newSettings_Sw.OffsetHighestAttenuation = 0.0d;
            newSettings_Sw.MaxPower = 100.0d;
            newSettings_Sw.MinPower = 0.0d;
            newSettings_Sw.StepsPerUnit = 43.333333333333336d;
            newSettings_Sw.MeasurementUnitsText = "mW";
            newSettings_Sw.TrackTickCount = 50;
            newSettings_Sw.AutoMoveOnTrackBarChange = true;
            newSettings_Sw.UseAbsoluteMeasUnitsForPresets = true;
            newSettings_Sw.ListCalibrationButtonNames = newButtonNames;
            newSettings_Sw.QuarterNum = 0;
            newSettings_Sw.RotateContinuousEnabled = false;
            newSettings_Sw.AppVersion = "2";
            newSettings_Sw.AutoMoveOnEnter = true;
            newSettings_Sw.ListPresetButtonValues = newButtonValues;
            newSettings_Sw.UseAbsoluteMeasUnits = false;
            newSettings_Sw.HomePosition = HOME_POSITION.MinPower;
            return newSettings_Sw;
        }
        #endregion
    }
}
