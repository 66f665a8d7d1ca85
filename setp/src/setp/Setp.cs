/*
 * Declares two int enums: result codes with Ok as 0, and a home position choice.
 */
using System.Net.Sockets;

namespace setp
{
	enum RET_CODES : int
	{
		Ok,
		Unknown,
		NotEnoughArgs,
		InvalidOffset,
		InvalidPercent,
		CannotConnect,
		IsRunning,
		FileFault,
		FileContentsFault
	}

	public enum HOME_POSITION : int
	{
		MinPower,
		MaxPower
	}
}
