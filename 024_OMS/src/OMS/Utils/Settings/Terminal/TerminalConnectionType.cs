namespace OMS.Utils.Settings.Terminal;

/// <summary>
/// With no explicit values, IP is 0 and is the default when nothing is set.
/// </summary>
public enum TerminalConnectionType
{
    IP,
    COM,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Com = COM,
    Ip = IP,
    ComDevice = 2
}
