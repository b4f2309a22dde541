/*
 * Carries the filter choices (entity type, optional item type, sync direction and date range) that
 * the detailed orders panel reads as its initial data.
 */
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.Dashboard.Quickbooks.Models;

public class QuickbooksOrdersDetailedPanelModel
{
    public BusinessObjectType EntityType { get; set; }
    public ItemType? ItemType { get; set; }
    public SyncDirection? SyncDirection { get; set; }
    public DateRange? DateRange { get; set; }
}
