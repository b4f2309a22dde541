namespace OMS.Shared.Common.Enums
{
    // Read by the code, not declared in the first commit.
    /// <summary>
    /// Whether one or several options can be chosen.
    /// </summary>
    public enum SingleMultipleItems
    {
        Single = 0,
        Multiple = 1
    }
}
