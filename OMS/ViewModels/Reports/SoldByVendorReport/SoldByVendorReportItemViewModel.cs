/*
 * Wraps one sold-by-vendor report row so the grid can bind to it. Its fields are exposed
 * read-only, and it adds a selection flag that the DTO does not hold. The parent report view model
 * is held only through a weak reference, so a row does not keep its report alive. Id is the only
 * value that writes back to the model.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
namespace OMS.ViewModels.Reports.SoldByVendorReport;

public class SoldByVendorReportItemViewModel : NotificationObject<SoldByVendorListItemDto>, IBaseListItemModel,
    ISelectableItemViewModel
{
    private WeakReferenceEx<SoldByVendorReportViewModel> _parentViewModel;
    private bool _selected;

    public SoldByVendorReportViewModel ParentViewModel
    {
        // Yields null if no parent was ever assigned or the parent has already been collected.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SoldByVendorReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public bool Selected => _selected;

    public string Name => Model.Name;

    public string Description => Model.Description;

    public decimal SoldQty => Model.Ordered;
    public decimal? ReturnQty => Model.ReturnQty;

    public decimal SellingPrice => Model.SellingPrice;

    public decimal Rate => Model.Rate;

    public string Vendor => Model.VendorName;

    public decimal NonTaxableSales => Model.NonTaxableAmount;

    public decimal Tax => Model.TaxableAmount;

    public decimal Amount => Model.Amount;

    public decimal Discount => Model.Discount;
    public decimal TotalSales => Model.TotalSales;
    public string ManufacturerPartNumber => Model.ManufacturerPartNumber;

    public void SetSelection(bool value)
    {
        _selected = value;

        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// The interface setter goes through SetSelection, so changing Selection through the interface
    /// still raises the change notification.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}
