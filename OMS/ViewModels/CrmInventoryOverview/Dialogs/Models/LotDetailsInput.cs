/*
 * Carries an item name and its lot lines; Lots starts null.
 */
using OMS.Models.Shared.Crm.Inventory;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class LotDetailsInput
{
    public string ItemName { get; set; }
    public IList<LotLineDto> Lots { get; set; }
}
