namespace OMS.Shared.Common.Enums.Item
{
    /// <summary>
    /// Which kind of item an order's item search shows: a selling item, a bundle or an assembly.
    /// </summary>
    public enum ItemSearchType
    {
        Selling = 0,
        Bundle = 1,
        Assembly = 2,
    }
}
