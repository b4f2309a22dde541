namespace OMS.Remote.Enums
{
    /// <summary>
    /// The kind of machine a station connection is registered from.
    /// </summary>
    public enum TerminalType
    {
        Pc = 0,
    }
}
