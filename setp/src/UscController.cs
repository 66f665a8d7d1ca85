/*
 * Drives a stepper motor controller over a serial port using line-based ASCII commands, and keeps
 * a cached copy of the device's settings and status in settings_Hw. The constructor picks the
 * command family (isMoTex) and hardwareVersion from the serial number prefix. Connect opens the
 * port at 38400 8N1, runs a handshake and then downloads the settings blocks. Every command goes
 * through ExecuteCmd, which catches port errors itself and returns an empty or error string, so
 * callers see trouble as empty or unparseable replies. Most setters send one command and then
 * re-read the matching settings block; absolute and relative moves can block and poll until the
 * motor stops while allowLockingMove is set. Written and read lines are appended to a log file
 * named after the serial number.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Threading;

public class UscController
{
	/// <summary>
	/// Maps the serial number prefix to the command family and hardware version. An unrecognised
	/// prefix leaves isMoTex false and the version Unknown_Or_RS232, so the device is driven with
	/// the non-isMoTex command set. SerialNumber must not be null, because StartsWith is called on
	/// it.
	/// </summary>
	public UscController(string PortName, string SerialNumber)
	{
		// Sets en-GB on the calling thread only, so decimals formatted for the sf command and
		// doubles parsed from the pf reply use a dot as decimal separator on that thread.
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-GB");
		sp = new SerialPort();
		portName = PortName;
		serialNumber = SerialNumber;
		if (serialNumber.StartsWith("1MOT") || serialNumber.StartsWith("24ST"))
		{
			hardwareVersion = HARDWARE_VERSIONS.v24;
			isMoTex = true;
		}
		else if (serialNumber.StartsWith("4ATT"))
		{
			hardwareVersion = HARDWARE_VERSIONS.v21;
		}
		else if (serialNumber.StartsWith("5ATT"))
		{
			hardwareVersion = HARDWARE_VERSIONS.v22;
		}
		else if (serialNumber.StartsWith("6ATT"))
		{
			hardwareVersion = HARDWARE_VERSIONS.v26;
		}
		else
		{
			hardwareVersion = HARDWARE_VERSIONS.Unknown_Or_RS232;
		}
		logger.Path = D_FUNCTIONS_Console.D_APPINFO.GetAllUsersAppDataPath + "\\Logs\\";
		// An empty serial number logs to UnknownSerial.log, so all such controllers share one
		// file.
		if (SerialNumber.Length > 0)
		{
			logger.filename = SerialNumber + "-d.log";
		}
		else
		{
			logger.filename = "UnknownSerial.log";
		}
		logger.log("\r\n---------------- USC Created. ----------------\r\n", true);
	}

	public string SerialNumber
	{
		get { return serialNumber; }
	}

	public string PortName
	{
		get { return portName; }
	}

	/// <summary>
	/// Sends the GetAdcValue request (FlbCmd value 57 is the character '9') and expects four
	/// semicolon-separated hex fields, each scaled by the same factor. For example, field 8000 is
	/// 32768 and gives about 2.5. The method returns true or throws: an empty reply, as when not
	/// connected, fails in the first int.Parse.
	/// </summary>
	public bool GetADC(ref double a1, ref double a2, ref double a3, ref double a4)
	{
		string response = ExecuteCmd("+FLB 9\r", CMD_TYPES.WaitForResponse);
		string[] values = response.Split(';');
		a1 = 7.629510948348211e-05 * int.Parse(values[0], NumberStyles.AllowHexSpecifier);
		a2 = 7.629510948348211e-05 * int.Parse(values[1], NumberStyles.AllowHexSpecifier);
		a3 = 7.629510948348211e-05 * int.Parse(values[2], NumberStyles.AllowHexSpecifier);
		a4 = 7.629510948348211e-05 * int.Parse(values[3], NumberStyles.AllowHexSpecifier);
		return true;
	}

	/// <summary>
	/// Logs each outgoing string with a *--&gt; marker before writing it; spReadline logs replies
	/// with *&lt;--, so the log shows each exchange in order.
	/// </summary>
	private void spWrite(string str)
	{
		logger.log("\r\n*-->" + str, false);
		sp.Write(str);
	}

	/// <summary>
	/// SerialPort.ReadLine blocks until the NewLine text ("\n" by default) arrives or ReadTimeout
	/// expires. A carriage return sent before it stays in the line, which is why ExecuteCmd trims
	/// or checks for '\r'.
	/// </summary>
	private string spReadline()
	{
		string line = sp.ReadLine();
		logger.log("\r\n*<--" + line, false);
		return line;
	}

	/// <summary>
	/// Opens the port with the same settings as Connect, sends p and treats a single 'S' byte as
	/// the bootloader answer. The port is closed again on every path, so Connect is still needed
	/// afterwards. A 70 ms timeout or any port error is logged and returns false.
	/// </summary>
	public bool checkBootloaderState()
	{
		Disconnect();
		try
		{
			sp.PortName = portName;
			sp.BaudRate = 38400;
			sp.Parity = Parity.None;
			sp.DataBits = 8;
			sp.StopBits = StopBits.One;
			sp.ReadTimeout = SpReadTimeout_fast;
			sp.WriteTimeout = SpWriteTimeout;
			sp.Open();
			spWrite("p\r");
			int answer = sp.ReadByte();
			if (answer == 'S')
			{
				Disconnect();
				return true;
			}
		}
		catch (Exception ex)
		{
			logger.log(string.Concat("\r\nCheck bootloader state #1 (", portName, "):\r\n", ex, "\r\n"), true);
		}
		Disconnect();
		return false;
	}

	public bool Connect()
	{
		Disconnect();
		try
		{
			sp.PortName = portName;
			sp.BaudRate = 38400;
			sp.Parity = Parity.None;
			sp.DataBits = 8;
			sp.StopBits = StopBits.One;
			sp.ReadTimeout = SpReadTimeout_fast;
			sp.WriteTimeout = SpWriteTimeout;
			sp.Open();
		}
		catch (Exception ex)
		{
			logger.log(string.Concat("\r\nConnect error #1 (", portName, "):\r\n", ex, "\r\n"), true);
			Disconnect();
			return false;
		}
		try
		{
			// Clears stale input around two empty writes with short pauses, then sends p. Connect
			// accepts only the echo 'p' followed by 'U'; any other byte is a refusal, and a
			// timeout is logged as error #3.
			sp.DiscardInBuffer();
			spWrite("");
			Thread.Sleep(5);
			spWrite("");
			Thread.Sleep(5);
			sp.DiscardInBuffer();
			Thread.Sleep(5);
			spWrite("p\r");
		}
		catch (Exception ex)
		{
			logger.log(string.Concat("\r\nConnect error #2 (", portName, "):\r\n", ex, "\r\n"), true);
			Disconnect();
			return false;
		}
		try
		{
			int first = sp.ReadByte();
			if (first == 'p')
			{
				int second = sp.ReadByte();
				if (second == 'U')
				{
					sp.DiscardInBuffer();
					// IsConnected must be set before DownloadSettings_ALL, because while it is
					// false ExecuteCmd returns an empty reply without touching the port.
					IsConnected = true;
					// The download results are ignored, so Connect returns true even if some
					// settings could not be read.
					DownloadSettings_ALL();
					return true;
				}
				logger.log("\r\nConnect error #4 (" + portName + "):\r\nController did not respond. Try reconnecting controller power supply or reflash firmwareusing firmware tool.\r\n", true);
				Disconnect();
				return false;
			}
			logger.log("\r\nConnect error #5 (" + portName + "):\r\nController did not respond. Try reconnecting controller power supply or reflash firmware using firmware tool.\r\n", true);
			Disconnect();
			return false;
		}
		catch (Exception ex)
		{
			logger.log(string.Concat("\r\nConnect error #3 (", portName, "):\r\n", ex, "\r\n"), true);
			Disconnect();
			return false;
		}
	}

	/// <summary>
	/// Status is read before the firmware version. On the first connect parse_status therefore
	/// still sees FirmwareVersion 0 and reads only the first nine status fields; later refreshes on
	/// firmware above 10 read all thirteen. Failed downloads keep the earlier cached values.
	/// </summary>
	public void DownloadSettings_ALL()
	{
		Download_O_Status();
		DownloadSettings_pc_UscParameters_Main();
		DownloadSettings_pf_CalibrationConstants();
		DownloadSettings_ph_HomingSettings();
		DownloadSettings_pl_LimitSwitchSettings();
		Download_FirmwareVersion();
		Download_n_Name();
		Download_pw_SerialNumber();
	}

	/// <summary>
	/// Clears IsConnected first so any later ExecuteCmd returns at once, then disposes the port.
	/// Errors are logged, not thrown, which lets every open path call this first.
	/// </summary>
	public void Disconnect()
	{
		IsConnected = false;
		try
		{
			sp.Dispose();
		}
		catch (Exception ex)
		{
			logger.log("\r\nDisconnect error:\r\n" + ex.Message + "\r\n", true);
		}
	}

	/// <summary>
	/// Sends one command and returns its reply with the echoed command and any prompt removed.
	/// Non-isMoTex devices follow cmdType: ReadBuffer only reads a line with the 1000 ms timeout,
	/// WaitForResponse writes and reads with up to retryCountOnError attempts, and
	/// DoNotWaitResponse only writes. isMoTex devices ignore cmdType and always wait for a reply
	/// ending in the " &gt;\r" prompt.
	/// </summary>
	private string ExecuteCmd(string cmd, CMD_TYPES cmdType)
	{
		if (!isMoTex)
		{
			string response = "";
			int retries = 0;
			if (!IsConnected)
			{
				// While disconnected, the command is only recorded for later Err2 messages and
				// nothing is written.
				debugStruct.previousCmd = cmd;
				debugStruct.previousCmdType = cmdType;
				return "";
			}
			if (cmdType == CMD_TYPES.ReadBuffer)
			{
				try
				{
					sp.ReadTimeout = SpReadTimeout_long;
					response = spReadline();
					response = response.TrimStart("\r".ToCharArray());
					response = response.TrimEnd("\r".ToCharArray());
				}
				catch (Exception ex)
				{
					Console.WriteLine(string.Concat("Err1 (", cmd, ", ", cmdType.ToString(), ": ", ex.Message));
					response = "Error #2 in ExecuteCmd (cannot read)";
				}
			}
			else if (cmdType == CMD_TYPES.WaitForResponse)
			{
				while (retries < retryCountOnError)
				{
					try
					{
						// Discarding input first drops leftovers from earlier commands that were
						// sent without waiting, which would otherwise be read as this reply.
						sp.DiscardInBuffer();
						sp.ReadTimeout = SpReadTimeout_fast;
						spWrite(cmd);
						response = spReadline();
						// Strips the device's echo. For example, cmd "pc\r" and line "pc 1;2" give
						// "1;2"; a line without the echo is returned unchanged.
						if (response.StartsWith(cmd.TrimEnd("\r".ToCharArray())) || response.StartsWith(cmd))
						{
							response = response.Substring(cmd.TrimEnd("\r".ToCharArray()).Length).TrimStart(" \r".ToCharArray());
						}
						// Leaves after the first read that does not throw, even if the reply is
						// empty or lacks the echo. Only exceptions such as read timeouts cause
						// another attempt.
						break;
					}
					catch (Exception ex)
					{
						Console.WriteLine(string.Concat(new string[]
						{
							"Err2 (", cmd, ", ", cmdType.ToString(),
							"\r\nPrevious: ", debugStruct.previousCmd, debugStruct.previousCmdType.ToString(),
							";\r\n", ex.Message
						}));
						// After retryCountOnError failed attempts, 60 ms apart, the loop ends with
						// response still empty.
						retries++;
						Thread.Sleep(60);
					}
				}
			}
			else
			{
				try
				{
					spWrite(cmd);
				}
				catch (Exception ex)
				{
					Console.WriteLine(string.Concat("Err3 (", cmd, ", ", cmdType.ToString(), ": ", ex.Message));
					response = "Error #4 in ExecuteCmd (cannot write";
				}
			}
			logger.log(response, false);
			debugStruct.previousCmd = cmd;
			debugStruct.previousCmdType = cmdType;
			return response;
		}

		string result = "";
		int errorCount = 0;
		string line = "";
		// isMoTex path: each attempt discards input, writes and reads one line. It returns as soon
		// as a line carries the prompt; otherwise it counts a failure.
		while (errorCount < retryCountOnError)
		{
			if (!IsConnected)
			{
				// A disconnect between attempts returns the current result, which is still empty
				// here.
				return result;
			}
			try
			{
				sp.DiscardInBuffer();
				spWrite(cmd);
				line = spReadline();
				int length = line.Length;
				if (length > 3)
				{
					// Accepts the line only if it ends with a space, '>' and '\r'. For example,
					// for "v\r" the line "v 12 >\r" becomes "12". Other lines longer than three
					// characters count as failed attempts without a log entry.
					if (line[length - 3] == ' ' && line[length - 1] == '\r' && line[length - 2] == '>')
					{
						result = line.StartsWith(cmd.TrimEnd("\r".ToCharArray())) ? line.Substring(cmd.TrimEnd("\r".ToCharArray()).Length).TrimStart(" \r".ToCharArray()) : line;
						result = result.TrimEnd(" >\r".ToCharArray());
						return result;
					}
				}
				else
				{
					logger.log("\r\nError:\r\nExecCmd: Response bad. Response was:" + line, true);
				}
				errorCount++;
			}
			catch (Exception)
			{
				errorCount++;
			}
		}
		// Every attempt failed, so the caller gets an empty string.
		return result;
	}

	public bool Download_FirmwareVersion()
	{
		try
		{
			// Convert.ToByte throws on an empty or non-numeric reply, which gives false and keeps
			// the old FirmwareVersion.
			string response = ExecuteCmd("v\r", CMD_TYPES.WaitForResponse);
			byte version = Convert.ToByte(response);
			settings_Hw.FirmwareVersion = version;
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Reads the semicolon-separated pc reply by fixed position. Fields 2–7 hold accel, decel,
	/// speed and the three PWM values, 8 the resolution code, 9–14 the U flags and 15–23 the T
	/// flags; fields 0 and 1 are not read. A reply with fewer than 24 fields throws
	/// IndexOutOfRangeException.
	/// </summary>
	public UscParameters_Main ParseParameters(string response)
	{
		UscParameters_Main parameters = default(UscParameters_Main);
		string[] values = response.Split(';');
		parameters.accel = Convert.ToByte(values[2]);
		parameters.countStepsT = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[15]);
		parameters.decel = Convert.ToByte(values[3]);
		parameters.dirT = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[16]);
		parameters.enableT = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[17]);
		parameters.pwm_motion = Convert.ToByte(values[5]);
		parameters.pwm_standby = Convert.ToByte(values[6]);
		parameters.pwm_ttl = Convert.ToByte(values[7]);
		parameters.sleepT = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[18]);
		parameters.softwareDirT = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[19]);
		parameters.softwareEnableT = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[20]);
		parameters.speed = Convert.ToUInt16(values[4]);
		parameters.zpReportCoordinateT = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[21]);
		parameters.zpResetStepsT = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[22]);
		parameters.zpStopT = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[23]);
		parameters.countStepsU = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[13]);
		parameters.enableMotor = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[9]);
		parameters.sleepU = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[10]);
		parameters.zpReportCoordinateU = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[12]);
		parameters.zpResetStepsU = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[11]);
		parameters.zpStopU = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[14]);
		// Convert.ToChar needs a string of exactly one character. Each code is the divisor's digit
		// except sixteen, which is '6', matching what SetSettings_r_Resolution sends. Any other
		// code throws.
		switch (Convert.ToChar(values[8]))
		{
			case '1':
				parameters.resolution = RESOLUTIONS.FULL;
				break;
			case '2':
				parameters.resolution = RESOLUTIONS.HALF;
				break;
			case '4':
				parameters.resolution = RESOLUTIONS.QUARTER;
				break;
			case '8':
				parameters.resolution = RESOLUTIONS.EIGHT;
				break;
			case '6':
				parameters.resolution = RESOLUTIONS.SIXTEEN;
				break;
			default:
				throw new Exception("Parameter not correct!");
		}
		return parameters;
	}

	/// <summary>
	/// Which command is sent depends on family and FirmwareVersion. Non-isMoTex firmware below 12
	/// does nothing at all. isMoTex firmware 11 and any firmware 12 send the direction value 0 or
	/// 1. Firmware 13 and later send a far target position. isMoTex firmware below 11 sends nothing
	/// but still refreshes the status.
	/// </summary>
	public void MoveInJoggingMode(DIRECTIONS dir)
	{
		if (!isMoTex)
		{
			if (settings_Hw.FirmwareVersion < 12)
			{
				return;
			}
		}
		else if (settings_Hw.FirmwareVersion == 11)
		{
			ExecuteCmd(string.Format("y " + (byte)dir + "\r"), CMD_TYPES.DoNotWaitResponse);
		}
		if (settings_Hw.FirmwareVersion == 12)
		{
			ExecuteCmd(string.Format("y " + (byte)dir + "\r"), CMD_TYPES.DoNotWaitResponse);
			if (!isMoTex)
			{
				Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
			}
		}
		else if (settings_Hw.FirmwareVersion >= 13)
		{
			int target;
			if (dir == DIRECTIONS.CW)
			{
				// Jogs by targeting a distant position: 2^30−1 steps clockwise or −2^30 otherwise.
				target = 1073741823;
			}
			else
			{
				target = -1073741824;
			}
			ExecuteCmd(string.Format("y " + target + "\r"), CMD_TYPES.DoNotWaitResponse);
			if (!isMoTex)
			{
				Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
			}
		}
		Download_O_Status();
	}

	/// <summary>
	/// Firmware below 13 returns without sending anything or refreshing the status.
	/// </summary>
	public void MoveInJoggingModeTo(int absoluteSteps)
	{
		if (settings_Hw.FirmwareVersion < 13)
		{
			return;
		}
		ExecuteCmd(string.Format("y " + absoluteSteps + "\r"), CMD_TYPES.DoNotWaitResponse);
		if (!isMoTex)
		{
			Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
		}
		Download_O_Status();
	}

	public void MoveXAbs(int pos)
	{
		if (pos > int.MaxValue)
		{
			throw new Exception(string.Concat("Position ", pos, " is too high! Valid range: ", int.MinValue.ToString(), "..", int.MaxValue.ToString(), " steps."));
		}
		if (pos < int.MinValue)
		{
			throw new Exception(string.Concat("Position ", pos, " is too low! Valid range: ", int.MinValue.ToString(), "..", int.MaxValue.ToString(), " steps."));
		}
		// The isMoTex path of ExecuteCmd keeps whatever timeout is set, so the replies to g and
		// the first o may take up to 1000 ms. The non-isMoTex WaitForResponse path resets the
		// timeout to 70 ms itself.
		sp.ReadTimeout = SpReadTimeout_long;
		ExecuteCmd(string.Format("g {0}\r", pos), CMD_TYPES.DoNotWaitResponse);
		if (isMoTex)
		{
			Thread.Sleep(10);
		}
		else
		{
			Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
		}
		Download_O_Status();
		if (allowLockingMove)
		{
			sp.ReadTimeout = SpReadTimeout_long;
			AttDeviceStatus status = ParseCoordinatesAndRunningStatus(ExecuteCmd("o\r", CMD_TYPES.WaitForResponse));
			// An o reply without ';', such as the empty string after failed attempts, parses as
			// not running and ends the wait. Only a malformed numeric field throws.
			while (status.isRunning && allowLockingMove)
			{
				Thread.Sleep(401);
				sp.ReadTimeout = SpReadTimeout_fast;
				try
				{
					status = ParseCoordinatesAndRunningStatus(ExecuteCmd("o\r", CMD_TYPES.WaitForResponse));
				}
				catch
				{
					throw new Exception("No response while moving Absolute");
				}
			}
		}
	}

	public void MoveXRel(int pos)
	{
		Download_O_Status();
		int currentPosition = settings_Hw.statusBe.stepPosition;
		// The sum is computed in long so it cannot wrap. At position 2147483000, a move of 1000
		// gives 2147484000, which is above int.MaxValue, so the method throws before anything is
		// sent. The position comes from statusBe, which only isMoTex status reads fill; for other
		// devices it stays at its last value, 0 by default.
		if ((long)currentPosition + pos > int.MaxValue)
		{
			throw new Exception(string.Concat("Relative move ", pos, " is too high! Valid range: ", int.MinValue.ToString(), "..", int.MaxValue.ToString(), " steps."));
		}
		if ((long)currentPosition + pos < int.MinValue)
		{
			throw new Exception(string.Concat("Relative move ", pos, " is too low! Valid range: ", int.MinValue.ToString(), "..", int.MaxValue.ToString(), " steps."));
		}
		ExecuteCmd(string.Format("m {0}\r", pos), CMD_TYPES.DoNotWaitResponse);
		if (isMoTex)
		{
			Thread.Sleep(10);
		}
		else
		{
			Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
		}
		Download_O_Status();
		if (allowLockingMove)
		{
			// Starts as running so the polling loop runs at least once.
			AttDeviceStatus status = default(AttDeviceStatus);
			status.isRunning = true;
			status.StepPosition = 0;
			int errorCount = 0;
			bool keepPolling = true;
			while (status.isRunning && keepPolling && allowLockingMove)
			{
				sp.ReadTimeout = SpReadTimeout_fast;
				// errorCount is not reset between polls. Each poll makes up to 10 tries, and once
				// more than two failures have accumulated in total, polling stops.
				while (errorCount < 10)
				{
					try
					{
						string response = ExecuteCmd("o\r", CMD_TYPES.WaitForResponse);
						status = ParseCoordinatesAndRunningStatus(response);
						break;
					}
					catch (Exception)
					{
						errorCount++;
					}
				}
				if (errorCount > 2)
				{
					keepPolling = false;
				}
			}
		}
	}

	public bool DownloadSettings_pc_UscParameters_Main()
	{
		try
		{
			// An empty or short reply throws inside ParseParameters; the error is logged and false
			// is returned, keeping the previous mainSett. ResetDevice uses this result as its
			// readiness test.
			UscParameters_Main parameters = ParseParameters(ExecuteCmd("pc\r", CMD_TYPES.WaitForResponse));
			settings_Hw.mainSett = parameters;
			return true;
		}
		catch (Exception ex)
		{
			logger.log("\r\nError DownloadSettings_pc_UscParameters_Main, catch: " + ex.Message + "\r\n", true);
			return false;
		}
	}

	/// <summary>
	/// Frequency = clock ÷ (65535 − speed), with 18432000 on v24 hardware and 8000000 otherwise.
	/// Speed 65035 gives 8000000 ÷ 500 = 16000, or 36864 on v24. Speed 65535 divides by zero and
	/// yields positive infinity.
	/// </summary>
	public double GetFrequencyFromSpeed(ushort speed)
	{
		if (hardwareVersion != HARDWARE_VERSIONS.v24)
		{
			return 1d / ((65535 - speed) / 8000000d);
		}
		return 1d / ((65535 - speed) / 18432000d);
	}

	/// <summary>
	/// Inverts GetFrequencyFromSpeed: 16000 gives 65535 − 500 = 65035. The fraction is truncated.
	/// Results below 0, such as frequencies under about 122 with the 8000000 constant or f = 0,
	/// return 1.
	/// </summary>
	public ushort GetSpeedFromFrequency(double f)
	{
		double speed;
		if (hardwareVersion != HARDWARE_VERSIONS.v24)
		{
			speed = 65535d - 8000000d / f;
		}
		else
		{
			speed = 65535d - 18432000d / f;
		}
		if (speed < 0d)
		{
			return 1;
		}
		return (ushort)speed;
	}

	public void SetHome()
	{
		ExecuteCmd("h\r", CMD_TYPES.DoNotWaitResponse);
		if (!isMoTex)
		{
			Thread.Sleep(2);
		}
		Download_O_Status();
	}

	/// <summary>
	/// Like the other single-value setters, it sends without waiting and then re-reads the pc block
	/// so settings_Hw.mainSett shows what the device now holds. The pc query discards any unread
	/// reply to the set command first.
	/// </summary>
	public void SetSpeed(ushort param)
	{
		ExecuteCmd(string.Format("s {0}\r", param), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetAcceleration(byte param)
	{
		ExecuteCmd(string.Format("a {0}\r", param), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetDeceleration(byte param)
	{
		ExecuteCmd(string.Format("d {0}\r", param), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetStandbyPower(byte param)
	{
		ExecuteCmd(string.Format("ws {0}\r", param), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetMotionPower(byte param)
	{
		ExecuteCmd(string.Format("wm {0}\r", param), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetTtlPower(byte param)
	{
		ExecuteCmd(string.Format("wt {0}\r", param), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	/// <summary>
	/// Sends the command without refreshing the cached status.
	/// </summary>
	public void Stop()
	{
		ExecuteCmd("stop\r", CMD_TYPES.DoNotWaitResponse);
	}

	/// <summary>
	/// Polls o every 204 ms while allowLockingMove stays set, and returns at once if it is false.
	/// Unlike MoveXAbs, a reply without ';' throws, so a device that stops answering surfaces here
	/// as an exception rather than ending the wait.
	/// </summary>
	public void WaitTillStops()
	{
		AttDeviceStatus status = default(AttDeviceStatus);
		if (allowLockingMove)
		{
			status.isRunning = true;
			while (status.isRunning && allowLockingMove)
			{
				Thread.Sleep(204);
				sp.ReadTimeout = SpReadTimeout_fast;
				string response;
				try
				{
					response = ExecuteCmd("o\r", CMD_TYPES.WaitForResponse);
				}
				catch
				{
					throw new Exception("Error: No response while waiting stop");
				}
				if (response.Contains(";"))
				{
					status = ParseCoordinatesAndRunningStatus(response);
				}
				else
				{
					throw new Exception("Error: No response while waiting stop");
				}
			}
		}
	}

	/// <summary>
	/// Overwrites the device's step counter with the given value, then refreshes the cached status.
	/// </summary>
	public void SetStepPosition(int stepPosition)
	{
		ExecuteCmd("i " + stepPosition + "\r", CMD_TYPES.DoNotWaitResponse);
		Download_O_Status();
	}

	public void Break()
	{
		ExecuteCmd("b\r", CMD_TYPES.DoNotWaitResponse);
	}

	/// <summary>
	/// Re-reads the pl block so limitSwSett reflects the new value; on non-isMoTex devices that
	/// re-read does nothing.
	/// </summary>
	public void SetSettings_Lp_LimitSoftwarePositiveValue(int positiveValue)
	{
		ExecuteCmd("Lp " + positiveValue.ToString() + "\r", CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pl_LimitSwitchSettings();
	}

	public void SetSettings_Ln_LimitSoftwareNegativeValue(int negativeValue)
	{
		ExecuteCmd("Ln " + negativeValue.ToString() + "\r", CMD_TYPES.WaitForResponse);
		DownloadSettings_pl_LimitSwitchSettings();
	}

	/// <summary>
	/// Writes only after a successful y status read. value.ToString follows the current culture,
	/// which the constructor set to en-GB only on its own thread.
	/// </summary>
	public bool SetSettings_sf_CalibrationValues(byte constantNum, decimal value)
	{
		if (Download_y_Status())
		{
			ExecuteCmd("sf " + constantNum.ToString() + " " + value.ToString() + "\r", CMD_TYPES.DoNotWaitResponse);
			return true;
		}
		return false;
	}

	public void SetSettings_H1_HomingDirAndOffset(UscParameters_Homing parameters)
	{
		// The direction goes as its byte value, 0 or 1, followed by ';' and the offset, for
		// example "H1 1;500".
		ExecuteCmd("H1 " + ((byte)parameters.bHoming_HomingDirection).ToString() + ";" + parameters.lHoming_OffsetValue.ToString() + "\r", CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_ph_HomingSettings();
	}

	public void SetSettings_H2_HomeToValue(int steps)
	{
		ExecuteCmd("H2 " + steps.ToString() + "\r", CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_ph_HomingSettings();
	}

	/// <summary>
	/// With waitForRespond on firmware 11 or later, repeats the pc download until it parses, up to
	/// 1000 times. Each attempt already retries inside ExecuteCmd, so a silent device keeps this
	/// loop running for all 1000 downloads. Older firmware simply waits 3 s. Without waiting the
	/// result is always true.
	/// </summary>
	public bool ResetDevice(bool waitForRespond)
	{
		int attemptsLeft = 1000;
		ExecuteCmd("j\r", CMD_TYPES.DoNotWaitResponse);
		if (waitForRespond)
		{
			if (settings_Hw.FirmwareVersion >= 11)
			{
				while (!DownloadSettings_pc_UscParameters_Main())
				{
					attemptsLeft--;
					if (attemptsLeft == 0)
					{
						return false;
					}
				}
			}
			else
			{
				Thread.Sleep(3000);
			}
		}
		return true;
	}

	public void GotoZeroPosition()
	{
		// isMoTex devices wait for the reply to zp; other devices rely on a fixed 20 ms pause
		// before the status refresh.
		if (isMoTex)
		{
			ExecuteCmd("zp\r", CMD_TYPES.WaitForResponse);
		}
		else
		{
			ExecuteCmd("zp\r", CMD_TYPES.DoNotWaitResponse);
			Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
		}
		Download_O_Status();
	}

	public void SetDirT(string param)
	{
		ExecuteCmd(string.Format("dir " + param + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetEnT(string param)
	{
		ExecuteCmd(string.Format("ent " + param + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetEnU(bool isMotorEnabled)
	{
		ExecuteCmd(string.Format("en " + D_FUNCTIONS_Console.D_Conversion.BoolToChar(isMotorEnabled) + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void ClearError()
	{
		ExecuteCmd("u\r", CMD_TYPES.DoNotWaitResponse);
		Download_O_Status();
	}

	/// <summary>
	/// Appends '\r' only. On isMoTex devices the command still waits for a prompted reply, which is
	/// discarded.
	/// </summary>
	public void SendString(string str)
	{
		ExecuteCmd(str + "\r", CMD_TYPES.DoNotWaitResponse);
	}

	public bool DownloadSettings_ph_HomingSettings()
	{
		// Only isMoTex devices are queried. Others return true with homingSett untouched. The
		// reply fields are the direction byte, the offset and the homing value.
		if (!isMoTex)
		{
			return true;
		}
		UscParameters_Homing parameters = default(UscParameters_Homing);
		string response = "";
		try
		{
			response = ExecuteCmd("ph\r", CMD_TYPES.WaitForResponse);
			if (response.Contains(";"))
			{
				string[] values = response.Split(';');
				parameters.bHoming_HomingDirection = (DIRECTIONS)Convert.ToByte(values[0]);
				parameters.lHoming_OffsetValue = Convert.ToInt32(values[1]);
				parameters.lHoming_Value = Convert.ToInt32(values[2]);
				settings_Hw.homingSett = parameters;
				return true;
			}
			logger.log("\r\nError! DownloadSettings_ph_HomingSettings - no Catch:\r\nReceived string was:\r\n" + response + "\r\n", true);
			return false;
		}
		catch (Exception ex)
		{
			logger.log("\r\nError! DownloadSettings_ph_HomingSettings:\r\n" + ex.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
			return false;
		}
	}

	/// <summary>
	/// Only isMoTex devices are queried. Fields 0–7 are flag characters in the same order
	/// SetSettings_k1 writes them, and 8 and 9 are the negative and positive software limits. A
	/// reply without ';' returns false without a log entry.
	/// </summary>
	public bool DownloadSettings_pl_LimitSwitchSettings()
	{
		if (!isMoTex)
		{
			return true;
		}
		UscParameters_LimitSwitches parameters = default(UscParameters_LimitSwitches);
		string response = "";
		try
		{
			response = ExecuteCmd("pl\r", CMD_TYPES.WaitForResponse);
			if (response.Contains(";"))
			{
				string[] values = response.Split(';');
				parameters.bLimit_AbortOnPositiveEnable = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[0]);
				parameters.bLimit_AbortOnNegativeEnable = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[1]);
				parameters.bLimit_AllowMotionAboveHardwareLimitNeg = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[2]);
				parameters.bLimit_AllowMotionAboveHardwareLimitPos = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[3]);
				parameters.bLimit_AllowMotionAboveSoftwareLimitLimitNeg = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[4]);
				parameters.bLimit_AllowMotionAboveSoftwareLimitLimitPos = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[5]);
				parameters.bLimit_NegativeSwActiveLevel = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[6]);
				parameters.bLimit_PositiveSwActiveLevel = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[7]);
				parameters.lLimit_SoftwareLimitNegValue = Convert.ToInt32(values[8]);
				parameters.lLimit_SoftwareLimitPosValue = Convert.ToInt32(values[9]);
				settings_Hw.limitSwSett = parameters;
				return true;
			}
		}
		catch (Exception ex)
		{
			logger.log("\r\nError! GetLimitSwitchSettings:\r\n" + ex.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
		}
		return false;
	}

	/// <summary>
	/// Builds 16 characters, with the eight flags at even indexes and ';' at every odd index, so
	/// the string ends with ';'. The flag order matches the pl reply. Software limit values are set
	/// separately through Lp and Ln, and nothing is re-read afterwards.
	/// </summary>
	public void SetSettings_k1_LimitSwitchSettings(UscParameters_LimitSwitches parameters)
	{
		char[] settings = new char[16];
		for (int i = 1; i < 17; i += 2)
		{
			settings[i] = ';';
		}
		settings[0] = D_FUNCTIONS_Console.D_Conversion.BoolToChar(parameters.bLimit_AbortOnPositiveEnable);
		settings[2] = D_FUNCTIONS_Console.D_Conversion.BoolToChar(parameters.bLimit_AbortOnNegativeEnable);
		settings[4] = D_FUNCTIONS_Console.D_Conversion.BoolToChar(parameters.bLimit_AllowMotionAboveHardwareLimitNeg);
		settings[6] = D_FUNCTIONS_Console.D_Conversion.BoolToChar(parameters.bLimit_AllowMotionAboveHardwareLimitPos);
		settings[8] = D_FUNCTIONS_Console.D_Conversion.BoolToChar(parameters.bLimit_AllowMotionAboveSoftwareLimitLimitNeg);
		settings[10] = D_FUNCTIONS_Console.D_Conversion.BoolToChar(parameters.bLimit_AllowMotionAboveSoftwareLimitLimitPos);
		settings[12] = D_FUNCTIONS_Console.D_Conversion.BoolToChar(parameters.bLimit_NegativeSwActiveLevel);
		settings[14] = D_FUNCTIONS_Console.D_Conversion.BoolToChar(parameters.bLimit_PositiveSwActiveLevel);
		ExecuteCmd("k1 " + new string(settings) + "\r", CMD_TYPES.DoNotWaitResponse);
	}

	public void SetSettings_r_Resolution(RESOLUTIONS r)
	{
		// 2 is kept for any value not listed; SIXTEEN is sent as 6, the code ParseParameters reads
		// back.
		byte resolution = 2;
		switch (r)
		{
			case RESOLUTIONS.FULL:
				resolution = 1;
				break;
			case RESOLUTIONS.HALF:
				resolution = 2;
				break;
			case RESOLUTIONS.QUARTER:
				resolution = 4;
				break;
			case RESOLUTIONS.EIGHT:
				resolution = 8;
				break;
			case RESOLUTIONS.SIXTEEN:
				resolution = 6;
				break;
		}
		ExecuteCmd(string.Format("r " + resolution + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetCountStepsT(string param)
	{
		ExecuteCmd(string.Format("cst " + param + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetZpReportU(bool param)
	{
		ExecuteCmd(string.Format("zr " + D_FUNCTIONS_Console.D_Conversion.BoolToChar(param) + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetZpReportT(bool param)
	{
		ExecuteCmd(string.Format("zrt " + D_FUNCTIONS_Console.D_Conversion.BoolToChar(param) + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetZpResetT(string param)
	{
		ExecuteCmd(string.Format("zst " + param + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetZpResetU(bool param)
	{
		ExecuteCmd(string.Format("zs " + D_FUNCTIONS_Console.D_Conversion.BoolToChar(param) + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetZpBreakU(bool param)
	{
		ExecuteCmd(string.Format("zb " + D_FUNCTIONS_Console.D_Conversion.BoolToChar(param) + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetZpBreakT(bool param)
	{
		ExecuteCmd(string.Format("zbt " + D_FUNCTIONS_Console.D_Conversion.BoolToChar(param) + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SetSleep(bool param)
	{
		ExecuteCmd(string.Format("sl " + D_FUNCTIONS_Console.D_Conversion.BoolToChar(param) + "\r"), CMD_TYPES.DoNotWaitResponse);
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SaveSettings()
	{
		// Sends ss; non-isMoTex devices then get a 20 ms pause before the pc block is re-read.
		ExecuteCmd("ss\r", CMD_TYPES.DoNotWaitResponse);
		if (!isMoTex)
		{
			Thread.Sleep(CONST_SLEEP_AFTER_MOVE_WP);
		}
		DownloadSettings_pc_UscParameters_Main();
	}

	public void SavePosition()
	{
		ExecuteCmd("so\r", CMD_TYPES.DoNotWaitResponse);
		if (!isMoTex)
		{
			Thread.Sleep(5);
		}
		Download_O_Status();
	}

	public void FwUpgrade()
	{
		ExecuteCmd("fw u\r", CMD_TYPES.DoNotWaitResponse);
	}

	/// <summary>
	/// Keeps at most 20 characters and drops trailing spaces, which SetName pads with. The loop
	/// stops at the first NUL and keeps only printable ASCII 32–126, so "Stage A\r" becomes "Stage
	/// A". An empty result returns false and leaves ControllerName unchanged.
	/// </summary>
	public bool Download_n_Name()
	{
		string response = ExecuteCmd("n\r", CMD_TYPES.WaitForResponse);
		if (response.Length > 20)
		{
			response = response.Remove(20);
		}
		response = response.TrimEnd(' ');
		string name = "";
		for (int i = 0; i < response.Length; i++)
		{
			// The byte cast keeps only the low 8 bits of each character before the range test.
			byte code = (byte)response[i];
			if (code == 0)
			{
				break;
			}
			if (code > 31 && code < 127)
			{
				name = name + response[i];
			}
		}
		if (name.Length > 0)
		{
			settings_Hw.ControllerName = name;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Truncates to 16 characters and writes only after a successful y status read; nothing is
	/// re-read afterwards.
	/// </summary>
	public bool SetSettings_sw_HardwareSerialNumber(string name_16_chars)
	{
		if (name_16_chars.Length > 16)
		{
			name_16_chars = name_16_chars.Remove(16);
		}
		if (Download_y_Status())
		{
			ExecuteCmd(string.Format("sw " + name_16_chars + "\r"), CMD_TYPES.DoNotWaitResponse);
			return true;
		}
		return false;
	}

	public bool Download_pw_SerialNumber()
	{
		// Only isMoTex or v26 hardware is asked; others return false without sending anything. The
		// reply is cut to 16 characters and trailing spaces are removed.
		if (!isMoTex && hardwareVersion != HARDWARE_VERSIONS.v26)
		{
			return false;
		}
		string response = ExecuteCmd("pw\r", CMD_TYPES.WaitForResponse);
		if (response.Length > 16)
		{
			response = response.Remove(16);
		}
		response = response.TrimEnd(' ');
		if (response.Length > 0)
		{
			settings_Hw.SerialNumber_Sw = response;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sends exactly 20 characters: "Stage" goes out followed by 15 spaces, and longer names are
	/// cut. The name is then re-read.
	/// </summary>
	public void SetName(string name_20_chars)
	{
		if (name_20_chars.Length > 20)
		{
			name_20_chars = name_20_chars.Remove(20);
		}
		else if (name_20_chars.Length < 20)
		{
			name_20_chars = name_20_chars.PadRight(20, ' ');
		}
		ExecuteCmd(string.Format("sn " + name_20_chars + "\r"), CMD_TYPES.DoNotWaitResponse);
		Download_n_Name();
	}

	/// <summary>
	/// Scales the input linearly, rounds it and clamps it to 0–255. For example, 1.0 with fitRange
	/// gives 255 × 8 × 0.05 ÷ 0.85 = 120 on v24 or v26 hardware, and 255 × 8 × 0.22 ÷ 3.75 ≈ 119.7,
	/// rounded to 120, on other hardware.
	/// </summary>
	public int GetPwmFromCurrent(double Current_0mA_2000mA, bool fitRange)
	{
		double pwm;
		if (hardwareVersion == HARDWARE_VERSIONS.v24 || hardwareVersion == HARDWARE_VERSIONS.v26)
		{
			if (fitRange)
			{
				pwm = 255d * Current_0mA_2000mA * 8d * 0.05 / 0.85;
			}
			else
			{
				pwm = 255d * Current_0mA_2000mA * 8d * 0.05 / 0.93;
			}
		}
		else if (fitRange)
		{
			pwm = 255d * Current_0mA_2000mA * 8d * 0.22 / 3.75;
		}
		else
		{
			pwm = 255d * Current_0mA_2000mA * 8d * 0.25 / 3.75;
		}
		int result = (int)Math.Round(pwm, 0);
		if (result > 255)
		{
			result = 255;
		}
		else if (result < 0)
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Roughly inverts GetPwmFromCurrent with the same hardware and fitRange split. For example,
	/// 120 on v24 with fitRange gives 0.0033333 × 120 ÷ 0.4 = 1.0. No clamping is applied to the
	/// input.
	/// </summary>
	public double GetCurrentFromPwm(int Pwm_0_255, bool fitRange)
	{
		if (hardwareVersion == HARDWARE_VERSIONS.v24 || hardwareVersion == HARDWARE_VERSIONS.v26)
		{
			if (fitRange)
			{
				return 0.003333333333333333 * Pwm_0_255 / 0.4;
			}
			return 0.003647058823529412 * Pwm_0_255 / 0.4;
		}
		if (fitRange)
		{
			return 0.014705882352941176 * Pwm_0_255 / 1.76;
		}
		return 0.014705882352941176 * Pwm_0_255 / 2d;
	}

	public bool DownloadSettings_pf_CalibrationConstants()
	{
		// Only isMoTex devices are queried. The six values k0–k5 are parsed as doubles with the
		// current culture, which the constructor set to en-GB on its own thread.
		if (!isMoTex)
		{
			return true;
		}
		UscParameters_CalibrationValues constants = default(UscParameters_CalibrationValues);
		string response = "";
		try
		{
			response = ExecuteCmd("pf\r", CMD_TYPES.WaitForResponse);
			if (response.Contains(";"))
			{
				string[] values = response.Split(';');
				constants.Calibration_Value_k0 = Convert.ToDouble(values[0]);
				constants.Calibration_Value_k1 = Convert.ToDouble(values[1]);
				constants.Calibration_Value_k2 = Convert.ToDouble(values[2]);
				constants.Calibration_Value_k3 = Convert.ToDouble(values[3]);
				constants.Calibration_Value_k4 = Convert.ToDouble(values[4]);
				constants.Calibration_Value_k5 = Convert.ToDouble(values[5]);
				settings_Hw.calibrationConstants = constants;
				return true;
			}
			logger.log("\r\nError! GetSettings_pf_CalibrationConstants - no Catch:\r\nReceived string was:\r\n" + response + "\r\n", true);
			return false;
		}
		catch (Exception ex)
		{
			logger.log("\r\nError! GetSettings_pf_CalibrationConstants:\r\n" + ex.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
			return false;
		}
	}

	public bool Download_O_Status()
	{
		DeviceStatus_Be statusBe;
		DeviceStatus_Wp statusWp;
		string response = "";
		try
		{
			// isMoTex devices use uppercase O and fill the full DeviceStatus_Be; others use
			// lowercase o and store only run state and position in statusWp. A failed parse keeps
			// the previous cached status.
			if (isMoTex)
			{
				response = ExecuteCmd("O\r", CMD_TYPES.WaitForResponse);
				if (parse_status(response, out statusBe))
				{
					settings_Hw.statusBe = statusBe;
					return true;
				}
				return false;
			}
			response = ExecuteCmd("o\r", CMD_TYPES.WaitForResponse);
			if (parse_status_wp(response, out statusWp))
			{
				settings_Hw.statusWp = statusWp;
				return true;
			}
			return false;
		}
		catch (Exception ex)
		{
			logger.log("\r\nError! Download_o_Status:\r\n" + ex.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
			return false;
		}
	}

	private bool parse_status(string response, out DeviceStatus_Be status)
	{
		// This check sits outside the try, so a call for the wrong family throws to the caller;
		// Download_O_Status and Download_y_Status catch and log it.
		if (!isMoTex)
		{
			throw new Exception("Cannot parse status with \"parse_status\". Device is not MoTex");
		}
		try
		{
			if (response.Contains(";"))
			{
				string[] values = response.Split(';');
				status.runState = (RUN_STATES)Convert.ToByte(values[0]);
				status.stepPosition = Convert.ToInt32(values[1]);
				status.isActiveLimitHwNeg = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[2]);
				status.isActiveLimitHwPos = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[3]);
				status.isActiveLimitSwNeg = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[4]);
				status.isActiveLimitSwPos = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[5]);
				status.homingState = (HOMING_STATES_v24)Convert.ToByte(values[6]);
				status.error = (ERROR_STATES)Convert.ToByte(values[7]);
				status.isActiveJogging = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[8]);
				// Fields 9–12 are read only when the cached FirmwareVersion is above 10. With
				// older or not yet downloaded versions, calibrationState is OK and the dummy flags
				// are false.
				if (settings_Hw.FirmwareVersion > 10)
				{
					status.calibrationState = (CALIBRATION_STATES)Convert.ToByte(values[9]);
					status.dummy1 = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[10]);
					status.dummy2 = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[11]);
					status.dummy3 = D_FUNCTIONS_Console.D_Conversion.CharToBool(values[12]);
				}
				else
				{
					status.calibrationState = CALIBRATION_STATES.OK;
					status.dummy1 = status.dummy2 = status.dummy3 = false;
				}
				return true;
			}
			logger.log("\r\nError! parse_status - no Catch:\r\npassed string was:\r\n" + response + "\r\n", true);
			status = default(DeviceStatus_Be);
			return false;
		}
		catch (Exception ex)
		{
			logger.log("\r\nError! parse_status:\r\n" + ex.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
			status = default(DeviceStatus_Be);
			return false;
		}
	}

	/// <summary>
	/// Reads only the run state and step position, the first two fields; anything after them is
	/// ignored.
	/// </summary>
	private bool parse_status_wp(string response, out DeviceStatus_Wp status)
	{
		if (isMoTex)
		{
			throw new Exception("Cannot parse status with \"parse_status_wp\". Device is not Watt Pilot.");
		}
		try
		{
			if (response.Contains(";"))
			{
				string[] values = response.Split(';');
				status.runState = (RUN_STATES)Convert.ToByte(values[0]);
				status.stepPosition = Convert.ToInt32(values[1]);
				return true;
			}
			logger.log("\r\nError! parse_status - no Catch:\r\npassed string was:\r\n" + response + "\r\n", true);
			status = default(DeviceStatus_Wp);
			return false;
		}
		catch (Exception ex)
		{
			logger.log("\r\nError! parse_status:\r\n" + ex.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
			status = default(DeviceStatus_Wp);
			return false;
		}
	}

	/// <summary>
	/// isMoTex devices answer y with a full status line. Other devices get y without waiting, a 10
	/// ms pause and then an o query. SetSettings_sf and SetSettings_sw write only when this returns
	/// true.
	/// </summary>
	public bool Download_y_Status()
	{
		DeviceStatus_Be statusBe;
		DeviceStatus_Wp statusWp;
		string response = "";
		try
		{
			if (isMoTex)
			{
				response = ExecuteCmd("y\r", CMD_TYPES.WaitForResponse);
				if (parse_status(response, out statusBe))
				{
					settings_Hw.statusBe = statusBe;
					return true;
				}
				return false;
			}
			ExecuteCmd("y\r", CMD_TYPES.DoNotWaitResponse);
			Thread.Sleep(10);
			response = ExecuteCmd("o\r", CMD_TYPES.WaitForResponse);
			if (parse_status_wp(response, out statusWp))
			{
				settings_Hw.statusWp = statusWp;
				return true;
			}
			return false;
		}
		catch (Exception ex)
		{
			logger.log("\r\nError! Download_y_Status:\r\n" + ex.Message + "\r\nReceived string was:\r\n" + response + "\r\n", true);
			return false;
		}
	}

	/// <summary>
	/// Any nonzero run state (ACCEL, DECEL or RUN) counts as running. A reply without ';' gives not
	/// running at position 0, and non-numeric fields throw.
	/// </summary>
	public AttDeviceStatus ParseCoordinatesAndRunningStatus(string response)
	{
		AttDeviceStatus status = default(AttDeviceStatus);
		status.isRunning = false;
		if (response.Contains(";"))
		{
			string[] values = response.Split(';');
			int runState = Convert.ToInt16(values[0]);
			status.isRunning = runState != 0;
			status.StepPosition = Convert.ToInt32(values[1]);
		}
		return status;
	}

	/// <summary>
	/// Sends +FLB with the command's byte value written as one character; because FlbCmd starts at
	/// 49, SetAttNumber (53) goes out as '5' and Connect (60) as '&lt;'. Parameters use at least
	/// two uppercase hex digits, so 10 becomes 0A. Only SetAttNumber and an accepted Connect return
	/// 1. GetLedIntensity2 returns the last of six raw bytes read. Commands without a case send
	/// nothing and return 0.
	/// </summary>
	private int Flb(byte Cmd, int Parameter)
	{
		int result = 0;
		switch ((FlbCmd)Cmd)
		{
			case FlbCmd.SetAttNumber:
				ExecuteCmd(string.Format("+FLB {0} {1:X2}\r", (char)Cmd, Parameter), CMD_TYPES.DoNotWaitResponse);
				result = 1;
				break;
			case FlbCmd.SetLedIntensity2:
				ExecuteCmd(string.Format("+FLB {0} {1:X2}\r", (char)Cmd, Parameter), CMD_TYPES.DoNotWaitResponse);
				break;
			case FlbCmd.GetLedIntensity2:
				ExecuteCmd("+FLB " + (char)Cmd + "\r", CMD_TYPES.DoNotWaitResponse);
				for (int i = 0; i < 6; i++)
				{
					result = Convert.ToInt16(sp.ReadByte());
				}
				break;
			case FlbCmd.SetSwitchState:
				ExecuteCmd(string.Format("+FLB {0} {1:X2}\r", (char)Cmd, Parameter), CMD_TYPES.DoNotWaitResponse);
				break;
			case FlbCmd.Connect:
				Disconnect();
				// Opens COM plus the given number with the long timeout. IsConnected is set only
				// when the reply line matches exactly, and any write or read failure is rethrown
				// as a generic exception.
				sp.PortName = "COM" + Parameter.ToString();
				sp.BaudRate = 38400;
				sp.Parity = Parity.None;
				sp.DataBits = 8;
				sp.StopBits = StopBits.One;
				sp.ReadTimeout = SpReadTimeout_long;
				sp.WriteTimeout = SpWriteTimeout;
				if (!sp.IsOpen)
				{
					sp.Open();
				}
				sp.DiscardInBuffer();
				Thread.Sleep(10);
				try
				{
					spWrite(string.Format("+FLB {0}\r", '<'));
					string response = spReadline();
					if (response == "-Femto")
					{
						IsConnected = true;
						result = 1;
					}
					else
					{
						result = 0;
					}
				}
				catch
				{
					throw new Exception("Error: FLB");
				}
				break;
		}
		return result;
	}

	// Fields
	private const int SpReadTimeout_fast = 70;

	/// <summary>
	/// Used for ReadBuffer reads, the Flb connect reply and the start of absolute moves; the fast
	/// timeout of 70 ms applies to ordinary command replies.
	/// </summary>
	private const int SpReadTimeout_long = 1000;

	private const int SpWriteTimeout = 500;

	/// <summary>
	/// Pause in milliseconds after commands that non-isMoTex devices receive without any reply
	/// being read.
	/// </summary>
	private const int CONST_SLEEP_AFTER_MOVE_WP = 20;

	/// <summary>
	/// Attempts per command in ExecuteCmd. A value of 0 or less means the WaitForResponse and
	/// isMoTex paths send nothing and return an empty string.
	/// </summary>
	public int retryCountOnError = 3;

	public DeviceLostEventHandler OnDeviceLost;

	private const int WM_DEVICECHANGE = 537;

	/// <summary>
	/// Public struct field. Nested members can be changed through it directly, but a copy taken by
	/// a caller does not follow later downloads.
	/// </summary>
	public Settings_Hw settings_Hw = default(Settings_Hw);

	private D_FUNCTIONS_Console.D_LOGGER logger = new D_FUNCTIONS_Console.D_LOGGER();

	public Properties properties = default(Properties);

	private string serialNumber;

	private string portName;

	private bool isMoTex;

	private HARDWARE_VERSIONS hardwareVersion;

	/// <summary>
	/// False by default, so moves return right after the status refresh. Clearing it while a
	/// polling loop runs ends that loop at its next check.
	/// </summary>
	public bool allowLockingMove;

	/// <summary>
	/// Gate checked by ExecuteCmd. It is set by Connect or an accepted Flb connect and cleared by
	/// Disconnect.
	/// </summary>
	public bool IsConnected;

	private SerialPort sp = new SerialPort();

	/// <summary>
	/// Holds the last command and its type so the Err2 console message can show what preceded a
	/// failure.
	/// </summary>
	private DEBUG_STRUCT debugStruct = default(DEBUG_STRUCT);

	// Nested Types
	public enum CALIBRATION_CONSTANTS : byte
	{
		k0,
		k1,
		k2,
		k3,
		k4,
		k5
	}

	public enum CALIBRATION_STATES : byte
	{
		OK = 0,
		NEG = 1,
		POS = 2,
		/// <summary>
		/// BOTH has the value of NEG and POS combined (1 | 2 = 3).
		/// </summary>
		BOTH = 3
	}

	/// <summary>
	/// Selects the non-isMoTex behaviour of ExecuteCmd; the isMoTex path ignores it.
	/// </summary>
	private enum CMD_TYPES : byte
	{
		WaitForResponse,
		DoNotWaitResponse,
		ReadBuffer
	}

	private struct DEBUG_STRUCT
	{
		public string previousCmd;

		public CMD_TYPES previousCmdType;
	}

	/// <summary>
	/// The aliases share two values: CCW, NEGATIVE and NEG are 0, and CW, POSITIVE and POS are 1.
	/// MoveInJoggingMode and SetSettings_H1 send these numbers directly.
	/// </summary>
	public enum DIRECTIONS : byte
	{
		CCW,
		CW,
		NEGATIVE = 0,
		POSITIVE = 1,
		NEG = 0,
		POS = 1
	}

	public delegate void DeviceLostEventHandler(string serialPort, string serialNumber);

	/// <summary>
	/// Filled by parse_status in reply order: run state, position, then hardware negative, hardware
	/// positive, software negative and software positive limits. This is not the declaration order.
	/// </summary>
	public struct DeviceStatus_Be
	{
		public RUN_STATES runState;

		public int stepPosition;

		public bool isActiveLimitHwPos;

		public bool isActiveLimitHwNeg;

		public bool isActiveLimitSwPos;

		public bool isActiveLimitSwNeg;

		public HOMING_STATES_v24 homingState;

		public ERROR_STATES error;

		public bool isActiveJogging;

		public CALIBRATION_STATES calibrationState;

		public bool dummy1;

		public bool dummy2;

		public bool dummy3;
	}

	public struct DeviceStatus_Wp
	{
		public RUN_STATES runState;

		public int stepPosition;
	}

	public enum ERROR_STATES : byte
	{
		ERR_NONE,
		ERR_BTN,
		ERR_CCW_MOTION_BLOCKED_BY_SOFTWARE_LIMIT,
		ERR_CW_MOTION_BLOCKED_BY_SOFTWARE_LIMIT,
		ERR_CCW_MOTION_BLOCKED_BY_HARDWARE_LIMIT,
		ERR_CW_MOTION_BLOCKED_BY_HARDWARE_LIMIT,
		ERR_HOMING_ERROR
	}

	/// <summary>
	/// Values run from 49 to 60 so that Flb can send each one as a single ASCII character, '1'
	/// through '&lt;'.
	/// </summary>
	private enum FlbCmd : byte
	{
		GetLedIntensity1 = 49,
		SetLedIntensity1,
		GetLedIntensity2,
		SetLedIntensity2,
		SetAttNumber,
		GetAttNumber,
		GetSwitchState,
		SetSwitchState,
		GetAdcValue,
		SetAdcStart,
		SetAdcStop,
		Connect
	}

	/// <summary>
	/// The constructor assigns only Unknown_Or_RS232, v21, v22, v24 and v26. v24 selects the
	/// 18432000 constant in the speed conversions, and v24 or v26 select the other PWM scaling.
	/// </summary>
	public enum HARDWARE_VERSIONS : byte
	{
		Unknown_Or_RS232 = 0,
		Hub = 1,
		v20 = 20,
		v21 = 21,
		v22 = 22,
		v23 = 23,
		v24 = 24,
		v26 = 26
	}

	public enum HOMING_STATES_v24 : byte
	{
		HOMING_0_NOT_HOMING,
		HOMING_1_START_CHECK_ACTIVE_LIMIT_AND_GO_TO_LIMIT,
		HOMING_2_WAIT_FOR_ACTIVE_LIMIT_TO_OCCUR_MOVING,
		HOMING_3_STEP_OFF_FROM_ACTIVE_LIMIT,
		HOMING_4_FINISH_MOVE_TO_OFFSET,
		HOMING_5_FINISHED_HOMING
	}

	public struct Properties
	{
		public string PortName;

		public string SerialNumber;
	}

	/// <summary>
	/// SIXTEEN holds 16 here, but on the wire it is the code '6'.
	/// </summary>
	public enum RESOLUTIONS : byte
	{
		FULL = 1,
		HALF = 2,
		QUARTER = 4,
		EIGHT = 8,
		SIXTEEN = 16
	}

	/// <summary>
	/// Only STOP (0) counts as stopped in ParseCoordinatesAndRunningStatus.
	/// </summary>
	public enum RUN_STATES : byte
	{
		STOP,
		ACCEL,
		DECEL,
		RUN
	}

	/// <summary>
	/// statusBe is filled only for isMoTex devices and statusWp only for the others; homing, limit
	/// and calibration blocks stay at their defaults on non-isMoTex devices.
	/// </summary>
	public struct Settings_Hw
	{
		public string ControllerName;

		public string SerialNumber_Sw;

		public byte FirmwareVersion;

		public UscParameters_CalibrationValues calibrationConstants;

		public UscParameters_LimitSwitches limitSwSett;

		public UscParameters_Homing homingSett;

		public UscParameters_Main mainSett;

		public DeviceStatus_Be statusBe;

		public DeviceStatus_Wp statusWp;
	}

	public struct UscParameters_CalibrationValues
	{
		public double Calibration_Value_k0;

		public double Calibration_Value_k1;

		public double Calibration_Value_k2;

		public double Calibration_Value_k3;

		public double Calibration_Value_k4;

		public double Calibration_Value_k5;
	}

	public struct UscParameters_Homing
	{
		public DIRECTIONS bHoming_HomingDirection;

		public int lHoming_OffsetValue;

		public int lHoming_Value;
	}

	public struct UscParameters_LimitSwitches
	{
		public bool bLimit_AbortOnPositiveEnable;

		public bool bLimit_AbortOnNegativeEnable;

		public bool bLimit_NegativeSwActiveLevel;

		public bool bLimit_PositiveSwActiveLevel;

		public bool bLimit_AllowMotionAboveHardwareLimitPos;

		public bool bLimit_AllowMotionAboveHardwareLimitNeg;

		public bool bLimit_AllowMotionAboveSoftwareLimitLimitPos;

		public bool bLimit_AllowMotionAboveSoftwareLimitLimitNeg;

		public int lLimit_SoftwareLimitPosValue;

		public int lLimit_SoftwareLimitNegValue;
	}

	public struct UscParameters_Main
	{
		public ushort speed;

		public byte accel;

		public byte decel;

		public byte pwm_standby;

		public byte pwm_motion;

		public byte pwm_ttl;

		public RESOLUTIONS resolution;

		public bool softwareDirT;

		public bool softwareEnableT;

		public bool softwaresleepT;

		public bool dirT;

		public bool enableT;

		public bool sleepT;

		public bool countStepsT;

		public bool zpResetStepsT;

		public bool zpReportCoordinateT;

		public bool zpStopT;

		public bool enableMotor;

		public bool zpResetStepsU;

		public bool zpReportCoordinateU;

		public bool sleepU;

		public bool zpStopU;

		public bool countStepsU;
	}

	/// <summary>
	/// Returned by ParseCoordinatesAndRunningStatus, which sets only isRunning and StepPosition.
	/// </summary>
	public struct AttDeviceStatus
	{
		public bool isRunning;

		public bool isUsbMode;

		public int StepPosition;
	}
}
