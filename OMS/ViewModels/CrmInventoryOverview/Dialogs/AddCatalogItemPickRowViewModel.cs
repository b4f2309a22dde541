using MireDex.Client.ViewModels;
using OMS.Models.Shared.Crm.Inventory;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

// One row in the multi-select item list for adding items to the catalog.
public class AddCatalogItemPickRowViewModel : NotificationObject
{
    private bool _selected;

    public bool Selected
    {
        get => _selected;
        set => SetProperty(() => Selected, ref _selected, value);
    }

    public CRMInventoryItemDto Item { get; set; }

    /// <summary>
    /// Item must be set before binding, since these pass-throughs read it without a null check.
    /// </summary>
    public string Name => this.Item.Name;

    public string Description => this.Item.Description;

    public decimal? Cost => this.Item.Cost;

    public decimal? MSRP => this.Item.MSRP;
}
