/*
 * Wraps one department row of a sales summary report for display and exposes the row's figures as
 * read-only properties, several of them under names that differ from the model fields. Selection
 * is held locally and changes only through SetSelection. The commission command builds filter
 * parameters from the row's sale-order and credit item ids and passes them to the parent report's
 * commission-detailed view model, so ParentViewModel must be set before the command runs.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;

namespace OMS.ViewModels.Reports.SalesByDepartmentSummaryReport;

public class SalesByDepartmentSummaryReportItemViewModel : NotificationObject<SalesByItemDictionariesSummaryListItemDto>, IBaseListItemModel
{
    #region Fields

    private WeakReferenceEx<SalesByDepartmentSummaryReportViewModel> _parentViewModel;
    private bool _selected;

    #endregion

    #region Properties

    public SalesByDepartmentSummaryReportViewModel ParentViewModel
    {
        // Returns null when no parent has been assigned.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SalesByDepartmentSummaryReportViewModel>(value);
    }

    #endregion

    #region Commands

    public DelegateCommand OpenCommissionDetailedInfoCommand =>
        GetCommand(() => OpenCommissionDetailedInfoCommand, OpenCommissionDetailedInfo);

    #endregion

    #region Model's properties

    public long? Id
    {
        get => Model.Id;
        // Id is the only property that writes back to the model.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string Name => Model.Name;

    public decimal? TotalSales => Model.TotalSales;

    /// <summary>
    /// TotalCredits reads the model's TotalReturns, so keep this mapping if either name changes.
    /// </summary>
    public decimal? TotalCredits => Model.TotalReturns;

    public decimal? DiscountTotal => Model.DiscountAmount;

    public decimal? TotalAmount => Model.TotalAmount;

    public decimal? TotalPercent => Model.TotalPercent;

    public decimal? ShippingCharge => Model.ChannelShippingCharge;

    public decimal? COGS => Model.COGS;

    public decimal? TotalCost => Model.TotalCost;

    public decimal? LandedCost => Model.LandedCost;

    public decimal? Commission => Model.ChannelCommission;

    public decimal? ChannelShippingCost => Model.ChannelShippingCost;

    public decimal FreightCharge => Model.FreightCharge;

    public decimal? OtherCost => Model.ChannelOtherCost;

    public decimal? GrossMargin => Model.GrossMargin;

    public decimal? GrossMarginPercent => Model.GrossMarginPercent;

    public decimal? QtySold => Model.QtySold;

    public decimal? QtyReturned => Model.QtyReturned;

    /// <summary>
    /// Has no setter, so changes go through SetSelection, which raises the change notification.
    /// </summary>
    public bool Selected => _selected;

    #endregion

    #region Public Methods

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    #endregion

    #region Private Methods

    private void OpenCommissionDetailedInfo()
    {
        var commissionDetailedFilterParams = new CommissionDetailedFilterParams()
        {
            CustomerCreditItemIds = Model.CustomerCreditItemIds,
            SaleOrderItemIds = Model.SaleOrderItemIds
        };

        // Needs ParentViewModel to be set; with no parent this dereferences null.
        ParentViewModel.CommissionDetailedViewModel.Show(commissionDetailedFilterParams);
    }

    #endregion
}
