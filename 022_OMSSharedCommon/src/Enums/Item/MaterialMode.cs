namespace OMS.Shared.Common.Enums.Item
{
    /// <summary>
    /// Values are persisted as integers, so new modes go at the end rather than renumbering
    /// existing ones.
    /// </summary>
    public enum MaterialMode
    {
        LineItemQtyMultiplication = 0,
        CreateSeparateTaskGroupsPerQty = 1,
        SeparateGroupsForEachLineItem = 2,
        SeparateGroupsForSameQty = 3,

        // Other names of the modes above (the code sets the Multiply, PerItem, CreateGroup
        // and Grouped flags in this order).
        Multiply = LineItemQtyMultiplication,
        PerItem = CreateSeparateTaskGroupsPerQty,
        CreateGroup = SeparateGroupsForEachLineItem,
        GroupedInTheSameGroup = SeparateGroupsForSameQty,
        Class = LineItemQtyMultiplication,
        Separate = CreateSeparateTaskGroupsPerQty,
        Multiple = SeparateGroupsForEachLineItem,
        GroupAsOne = SeparateGroupsForSameQty,
        Mixed = 4,
    }
}
