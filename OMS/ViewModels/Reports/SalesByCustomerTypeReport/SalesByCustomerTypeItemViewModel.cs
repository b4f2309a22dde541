/*
 * Wraps one summary row of a sales-by-customer-type report for a list, passing its figures through
 * as read-only properties and tracking selection and the parent report view model.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.View.Core;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports.SalesByCustomerTypeReport;

public class SalesByCustomerTypeItemViewModel :
    NotificationObject<SalesByItemDictionariesSummaryListItemDto>, IBaseListItemModel
{
    private WeakReferenceEx<SalesByCustomerTypeSummaryReportViewModel> _parentViewModel;
    private bool _selected;

    public SalesByCustomerTypeSummaryReportViewModel ParentViewModel
    {
        // Returns null until a parent has been assigned.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SalesByCustomerTypeSummaryReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        // Writes the new id into the wrapped row itself, not into a local field.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string Name => Model.Name;

    public decimal? QtySold => Model.QtySold;

    public decimal? QtyReturned => Model.QtyReturned;

    public decimal? TotalSales => Model.TotalSales;

    /// <summary>
    /// Renames the row's TotalReturns; DiscountTotal below likewise renames DiscountAmount.
    /// </summary>
    public decimal? TotalCredits => Model.TotalReturns;

    public decimal? DiscountTotal => Model.DiscountAmount;

    public decimal? TotalAmount => Model.TotalAmount;

    public decimal? ExcludedItemSales => Model.ExcludedItemSales;

    public bool Selected => _selected;

    public void SetSelection(bool value)
    {
        _selected = value;
        // Raised on every call, even when the value is unchanged.
        RaisePropertyChanged(() => Selected);
    }
}
