using OMS.Models.Shared.Crm.Inventory;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

/// <summary>
/// Mirrors LotDetailsInput intentionally — both dialogs are
/// bound to same LotLineDto row shape.
/// Separate types let each dialog evolve independently.
/// </summary>
public class EditLotsInput
{
    /// <summary>
    /// Mirrors LotDetailsInput field for field; Existing holds the lots already on the item and is
    /// not defaulted, so it stays null unless set.
    /// </summary>
    public string ItemName { get; set; }
    public IList<LotLineDto> Existing { get; set; }
}
