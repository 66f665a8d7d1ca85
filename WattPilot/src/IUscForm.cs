// A control window that the device selector keeps in its list of open windows.
public interface IUscForm
{
    WattPilot.WPController Controller { get; }
}
