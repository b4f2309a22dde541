/*
 * Wraps a TaxReportListItemDto as a row of the tax report list. Every amount property reads
 * straight from Model, so the row always shows the DTO currently assigned. Only Id writes back,
 * through SetProperty. Selection lives in _selected and changes only through SetSelection, so
 * every change raises a notification for Selected.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Tax;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Reports.TaxReport;

public class TaxReportItemViewModel : NotificationObject<TaxReportListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    /// <summary>
    /// Parent holder, replaced on each set; the getter returns null while nothing has been
    /// assigned.
    /// </summary>
    private WeakReferenceEx<TaxReportViewModel> _parentViewModel;
    private bool _selected;

    public TaxReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<TaxReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public bool Selected => _selected;

    public string WarehouseName => Model.Name;

    public decimal ItemSales => Model.ItemSalesAmount;

    public decimal Returns => Model.ReturnsAmount;

    public decimal DiscountAmount => Model.DiscountAmount;

    public decimal NetSales => Model.NetSalesAmount;

    public decimal TaxableSales => Model.TaxableAmount;
    
    public decimal NonTaxableSales => Model.NonTaxableAmount;
    
    public decimal TaxExemptSales => Model.TaxExemptSales;

    public decimal GiftCardsAfterDiscount => Model.GiftCardsAfterDiscount;
    
    public decimal VoucherSalesAfterDiscount => Model.VoucherSalesAfterDiscount;

    public decimal Tax => Model.TaxAmount;


    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// The interface setter routes through SetSelection, while the public Selected stays read-only.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}
