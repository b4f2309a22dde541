/*
 * Wraps one sales-by-item-class summary DTO as a selectable list row, exposing its totals as
 * read-only properties, some under different names. It tracks its own selection state and offers a
 * command that passes the row's sale order and customer credit item ids to the parent report's
 * commission detail view, which it reaches through a weakly held parent reference.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;

namespace OMS.ViewModels.Reports.SalesByItemClassSummaryReport;

public class SalesByItemClassSummaryReportItemViewModel : NotificationObject<SalesByItemDictionariesSummaryListItemDto>,
    IBaseListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// The getter returns null until a parent has been assigned.
    /// </summary>
    private WeakReferenceEx<SalesByItemClassSummaryReportViewModel> _parentViewModel;
    private bool _selected;

    public SalesByItemClassSummaryReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new(value);
    }

    public DelegateCommand OpenCommissionDetailedInfoCommand =>
        GetCommand(() => OpenCommissionDetailedInfoCommand, OpenCommissionDetailedInfo);

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string Name => Model.Name;
    public decimal? TotalSales => Model.TotalSales;
    /// <summary>
    /// Credits read from the DTO's returns total, and the next line reads discount from
    /// DiscountAmount.
    /// </summary>
    public decimal? TotalCredits => Model.TotalReturns;
    public decimal? DiscountTotal => Model.DiscountAmount;
    public decimal? TotalAmount => Model.TotalAmount;
    public decimal? TotalPercent => Model.TotalPercent;
    public decimal? ShippingCharge => Model.ChannelShippingCharge;
    public decimal? COGS => Model.COGS;
    public decimal? QtySold => Model.QtySold;
    public decimal? QtyReturned => Model.QtyReturned;
    public decimal? TotalCost => Model.TotalCost;
    public decimal? LandedCost => Model.LandedCost;
    public decimal? Commission => Model.ChannelCommission;
    public decimal? ChannelShippingCost => Model.ChannelShippingCost;
    /// <summary>
    /// Unlike the other totals, freight is non-nullable.
    /// </summary>
    public decimal FreightCharge => Model.FreightCharge;
    public decimal? OtherCost => Model.ChannelOtherCost;
    public decimal? GrossMargin => Model.GrossMargin;
    public decimal? GrossMarginPercent => Model.GrossMarginPercent;
    public bool Selected => _selected;

    /// <summary>
    /// Raises the change notification on every call, even when the value is unchanged.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// The interface setter goes through SetSelection so bound views still get notified.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

    /// <summary>
    /// ParentViewModel must be set before this command runs, since it is dereferenced without a
    /// check.
    /// </summary>
    private void OpenCommissionDetailedInfo()
    {
        var par = new CommissionDetailedFilterParams();

        par.CustomerCreditItemIds = Model.CustomerCreditItemIds;
        par.SaleOrderItemIds = Model.SaleOrderItemIds;

        ParentViewModel.CommissionDetailedViewModel.Show(par);
    }
}
