/*
 * Two ways to reach a terminal, IP or COM, valued 0 and 1.
 */
namespace OMS.Utils.Settings.Terminal;

public enum TerminalConnectionType
{
    IP,
    COM,
}
