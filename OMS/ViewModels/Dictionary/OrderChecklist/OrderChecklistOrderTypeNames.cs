namespace OMS.ViewModels.Dictionary.OrderChecklist;

/// <summary>
/// The names under which the checklist editor offers the order types a checklist applies to.
/// </summary>
public static class OrderChecklistOrderTypeNames
{
    public const string Repair = "Repair";

    public const string OpenBox = "Open Box";

    public const string UserBuyback = "User Buyback";
}
