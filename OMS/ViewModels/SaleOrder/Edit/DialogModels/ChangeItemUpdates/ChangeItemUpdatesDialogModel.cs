/*
 * Input holds the old and new item names; output returns one NeedChange flag.
 */
namespace OMS.ViewModels.SaleOrder.Edit.DialogModels.ChangeItemUpdates;

public class ChangeItemUpdatesInputParam
{
    public string OldItemName { get; set; }

    public string NewItemName { get; set; }
}

public class ChangeItemUpdatesOutputParam
{
    public bool NeedChange { get; set; }
}
