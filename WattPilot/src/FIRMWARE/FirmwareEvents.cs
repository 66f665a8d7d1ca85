namespace FIRMWARE
{
    /// <summary>
    /// Callbacks raised by FirmwareUpgrader when a background operation ends.
    /// status is true on success.
    /// </summary>
    public delegate void FinishedConnectEvent(bool status);
    public delegate void FinishedWriteEvent(bool status);
    public delegate void FinishedWriteVerifyEvent(bool status);
    public delegate void FinishedVerifyEvent(bool status);
}
