namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Whether one or several options can be chosen.
    /// </summary>
    public enum SingleMultipleItems
    {
        Single = 0,
        Multiple = 1
    }
}
