/*
 * Presents one transaction line from the customer/sales-rep item detail DTO as a bindable row of
 * the item detail P&L report. Columns read straight through to Model and rename some fields, for
 * example OrderType from TransactionType and ItemPrice from ItemRate; only the selection flag is
 * held locally.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common;

namespace OMS.ViewModels.Reports.ItemDetailPAndLReport;

public class ItemDetailPAndLReportItemViewModel : NotificationObject<CustomerSalesRepItemDetailListItemDto>, IBaseListItemModel, ISelectableItemViewModel
{
    private WeakReferenceEx<ItemDetailPAndLReportViewModel> _parentViewModel;
    private bool _selected;

    public ItemDetailPAndLReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ItemDetailPAndLReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        // Writes go to Model.Id through SetProperty rather than to a backing field, so the getter
        // and setter share the DTO's value.
        set => SetProperty(() => Id, () => Model.Id, Model, value, false, false);
    }

    /// <summary>
    /// OrderType and Id together identify the transaction that the parent list opens or previews.
    /// </summary>
    public BusinessObjectType OrderType => Model.TransactionType;

    public DateTime? OrderDate => Model.Date;
    public string OrderNumber => Model.Number;
    public string ItemName => Model.ItemName;
    public string ItemDescription => Model.ItemDescription;

    public decimal? ItemQty => Model.Qty;

    public decimal? ReturnQty => Model.ReturnQty;

    public decimal? ItemPrice => Model.ItemRate;

    public decimal? TotalSales => Model.TotalSales;

    public decimal? DiscountAmount => Model.DiscountAmount;

    public decimal? ItemTotalSoldAmount => Model.ItemAmount;

    public string CustomerName => Model.CustomerName;

    public string WarehouseName => Model.WarehouseName;

    public decimal COGS => Model.COGS;

    public decimal? GrossMargin => Model.GrossMargin;

    public decimal? GrossMarginPercent => Model.GrossMarginPercent;
    public bool Selected => _selected;

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// The interface setter delegates to SetSelection, so selection changes made from outside still
    /// raise the Selected notification.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}
