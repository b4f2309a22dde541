namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The least a user must be allowed to do with an item for it to be found.
    /// </summary>
    public enum ItemActionType
    {
        View = 0,
    }
}
