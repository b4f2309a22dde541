/*
 * Wraps one row of the sales-by-category summary report around its DTO and exposes the row's
 * figures as read-only properties for binding. Id is the only value written back, through
 * SetProperty, into the model. Selection is tracked outside the model. A command hands the row's
 * sale order and customer credit item IDs to the parent report's commission detail view.
 */
namespace OMS.ViewModels.Reports.SalesByCategorySummaryReport;

using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Reports.SalesByReports;
using System.Linq.Expressions;

public class SalesByCategorySummaryReportItemViewModel: NotificationObject<SalesByItemDictionariesSummaryListItemDto>, IBaseListItemModel
{
    #region fields
    /// <summary>
    /// The parent is held weakly, so this row does not keep the report alive; the getter returns
    /// null once no target remains.
    /// </summary>
    private WeakReferenceEx<SalesByCategorySummaryReportViewModel>? _parentViewModel = null;

    private bool _selected;
    #endregion

    #region properties    
    public SalesByCategorySummaryReportViewModel? ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new(value!); }
    public DelegateCommand OpenCommissionDetailedInfoCommand => this.GetCommand(() => this.OpenCommissionDetailedInfoCommand, this.OpenCommissionDetailedInfo);

    public long? Id
    {
        get => this.Model.Id;
        // SetProperty stores the value in Model.Id and raises a change notification for Id.
        set => this.SetProperty(
            () => this.Id,
            () => this.Model.Id,
            this.Model,
            value);
    }
    public string? Name => this.Model.Name; 
    public decimal? TotalSales => this.Model.TotalSales;
    public decimal? TotalPercent => this.Model.TotalPercent;
    /// <summary>
    /// Some names differ from their model fields: TotalCredits reads TotalReturns, DiscountTotal
    /// reads DiscountAmount, and Commission and OtherCost read the Channel-prefixed fields.
    /// </summary>
    public decimal? TotalCredits => this.Model.TotalReturns;
    public decimal? DiscountTotal => this.Model.DiscountAmount;
    public decimal? TotalAmount => this.Model.TotalAmount;
    public decimal? ShippingCharge => this.Model.ChannelShippingCharge;
    public decimal? COGS => this.Model.COGS;
    public decimal? LandedCost => this.Model.LandedCost;
    public decimal? Commission => this.Model.ChannelCommission;
    public decimal? ChannelShippingCost => this.Model.ChannelShippingCost;
    public decimal FreightCharge => this.Model.FreightCharge;
    public decimal? OtherCost => this.Model.ChannelOtherCost;
    public decimal? GrossMargin => this.Model.GrossMargin;
    public decimal? GrossMarginPercent => this.Model.GrossMarginPercent;
    public decimal? QtySold => this.Model.QtySold;
    public decimal? QtyReturned => this.Model.QtyReturned;

    public bool Selected => this._selected;
    /// <summary>
    /// Selected has no setter, so selection changes only through this method, which notifies with
    /// silentMode set to true.
    /// </summary>
    public void SetSelection(
        bool value)
    {
        this._selected = value;
        this.RaisePropertyChanged(() => this.Selected, silentMode: true);
    }
    #endregion

    #region methods
    private void OpenCommissionDetailedInfo()
    {
        // The filter carries only this row's item ID lists, so the detail view is limited to this
        // row's items.
        var commissionDetailedFilterParams = new CommissionDetailedFilterParams()
        {
            CustomerCreditItemIds = this.Model.CustomerCreditItemIds,
            SaleOrderItemIds = this.Model.SaleOrderItemIds,
        };

        // ParentViewModel must be assigned, and its target still alive, when the command runs.
        this.ParentViewModel.CommissionDetailedViewModel.Show(commissionDetailedFilterParams);
    }
    #endregion
}
