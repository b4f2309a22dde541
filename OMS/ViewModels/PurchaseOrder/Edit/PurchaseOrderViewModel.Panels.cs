using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Item;

namespace OMS.ViewModels.PurchaseOrder.Edit;

/// <summary>
/// The allocation and item-stock panels of the purchase order, for their commands
/// (ShowAllocationCommand, ViewItemStockCommand, ViewIncomingPoCommand), and the new-vendor form
/// (AddNewVendorCommand), and the order's PDF print flags set from the company settings.
/// </summary>
public partial class PurchaseOrderViewModel
{
    public bool ShowOrderTotalOnPurchaseOrderPdf
    {
        get => Model.ShowOrderTotalOnPurchaseOrderPdf;
        set => SetProperty(() => ShowOrderTotalOnPurchaseOrderPdf, () => Model.ShowOrderTotalOnPurchaseOrderPdf, Model, value);
    }

    public bool ShowItemAmountOnPurchaseOrderPdf
    {
        get => Model.ShowItemAmountOnPurchaseOrderPdf;
        set => SetProperty(() => ShowItemAmountOnPurchaseOrderPdf, () => Model.ShowItemAmountOnPurchaseOrderPdf, Model, value);
    }

    /// <summary>
    /// Opens the allocation panel for the saved lines of the order. Rows without an Id are left
    /// out of the allocation request.
    /// </summary>
    private void ShowAllocation()
    {
        if (Model?.Id is null)
        {
            return;
        }

        var itemList = OrderItems.Where(x => x.Model.Id != null).ToList();

        ViewParams["InputParameter"] = new LoadOrderAllocationInfoParam
        {
            Id = Model.Id!.Value,
            Merge = Model.IsNew,
            DescriptionItems = itemList.Select(x => new LoadOrderAllocationInfoParamItemModel
            {
                Id = x.Model.Id,
                Description = x.Model.Item?.Description
            }).ToList(),
            Ids = new IdsModel
            {
                Ids = itemList.Select(x => x.Model.Id!.Value).Distinct().ToList()
            }
        };

        OrderAllocationPanelViewModel.Show();
    }

    private void ViewItemStock(PurchaseOrderItemViewModel orderItem)
    {
        ShowItemStock(orderItem, ItemStockPanelTab.Overview);
    }

    private void ViewIncomingPo(PurchaseOrderItemViewModel orderItem)
    {
        ShowItemStock(orderItem, ItemStockPanelTab.IncomingPo);
    }

    /// <summary>
    /// Opens the item stock panel for the line on the given tab, for the order's warehouse; this
    /// order itself is left out of the incoming figures.
    /// </summary>
    private void ShowItemStock(PurchaseOrderItemViewModel orderItem, ItemStockPanelTab tab)
    {
        ItemStockDetailedViewModel.Show(new ItemStockPanelInputParams
        {
            ItemId = orderItem?.SelectedItem?.Id,
            ItemName = orderItem?.SelectedItem?.DisplayName,
            UnitOfMeasureId = orderItem?.SelectedUnitOfMeasure?.Id,
            SelectedTab = tab,
            WarehouserId = SelectedWarehouse?.Id,
            SkipPurchaseOrderId = Model.Id
        });
    }

    /// <summary>
    /// Opens the new-vendor form with the typed name. A saved vendor becomes the order's vendor; a
    /// cancelled form changes nothing.
    /// </summary>
    private async Task<bool> AddNewVendor(string vendorName)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = vendorName;

        if (_navigationExplorer.ShowVendorEditDialog().GetOutputResult<VendorModel>() is not { } vendor)
        {
            return false;
        }

        SelectedVendor = new VendorListDto
        {
            Id = vendor.Id,
            Name = vendor.DisplayName
        };

        return true;
    }
}
