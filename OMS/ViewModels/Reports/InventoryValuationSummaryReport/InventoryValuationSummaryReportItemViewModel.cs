/*
 * Wraps one inventory valuation summary DTO as a bindable list row. Nearly every column is a
 * read-only pass-through to Model, while the two QB figures live on the view model itself and
 * notify when they are assigned. Selection is kept locally and exposed to the parent list through
 * ISelectableItemViewModel.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports;
using OMS.Shared.Common.Models;
using OMS.Shared.Common;

namespace OMS.ViewModels.Reports.InventoryValuationSummaryReport;

public class InventoryValuationSummaryReportItemViewModel : NotificationObject<InventoryValuationSummaryListItemDto>, IBaseListItemModel, ISelectableItemViewModel
{
    private WeakReferenceEx<InventoryValuationSummaryReportViewModel> _parentViewModel;
    private bool _selected;
    private decimal _qbAssetValue;
    private decimal _qbDifference;

    public InventoryValuationSummaryReportViewModel ParentViewModel
    {
        // Returns null when no parent was ever assigned, because the field is then still null.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<InventoryValuationSummaryReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value, false, false);
    }

    public string ItemName => Model.Name;
    public string ItemDescription => Model.Description;

    public decimal? InStock => Model.InStock;

    public string Uom => Model.Uom;

    public decimal? AvgCogs => Model.AvgCogs;

    public decimal? AvgUnitCost => Model.AvgUnitCost;

    public decimal? AssetValue => Model.AssetValue;

    public decimal? PercentOfTotalAsset => Model.PercentOfTotalAsset;

    public decimal? AvgSalesPrice => Model.AvgSalesPrice;

    public decimal? RetailValue => Model.RetailValue;

    public decimal? PercentOfTotalRetail => Model.PercentOfTotalRetail;

    public decimal GrossMargin => Model.GrossMargin;

    public decimal GrossMarginPercent => Model.GrossMarginPercent;

    public decimal? LandedCost => Model.LandedCost;

    /// <summary>
    /// These two values are not read from the DTO: assigning either one stores it here and raises a
    /// change notification so a bound cell refreshes.
    /// </summary>
    public decimal QbAssetValue { get => _qbAssetValue; set { _qbAssetValue = value; RaisePropertyChanged(() => QbAssetValue); } }
    public decimal QbDifference { get => _qbDifference; set { _qbDifference = value; RaisePropertyChanged(() => QbDifference); } }
    public bool Selected => _selected;

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// The explicit implementation routes interface writes through SetSelection, so the public
    /// Selected stays read-only but still raises its notification.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}
