/*
 * Settings passed to BillItemsListDetailedPanelViewModel.InitData; null or empty lists make it use
 * its default item types and bill statuses.
 */
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Item;
using System.Collections.Generic;

namespace OMS.ViewModels.Bill.List.DetailedPanels.Models;

public class BillItemsListDetailedPanelModel
{
    public IList<ItemType> ItemTypes { get; set; }
    public IList<BillType> BillStatuses { get; set; }
    public bool ExcludeNotLandedCostItems { get; set; }
}
