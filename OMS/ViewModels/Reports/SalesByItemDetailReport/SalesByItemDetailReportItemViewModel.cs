/*
 * Wraps one CustomerSalesRepItemDetailListItemDto as a row of the sales-by-item detail report and
 * passes most of its fields straight through for display. Commission, its percent, base and type,
 * and bill data are set on the row from outside and raise change notifications. When a commission
 * is present and the parent report's NeedCommissionInfo is false, the commission is added to
 * TotalCost and taken out of GrossMargin and GrossMarginPercent. The parent report is reached
 * through a weak reference, and OpenCommissionDetailedInfo uses it to open the commission
 * breakdown panel for this row's item ids.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CommissionRules;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.Invoice.Models;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports.SalesByItemDetailReport;

public class SalesByItemDetailReportItemViewModel : NotificationObject<CustomerSalesRepItemDetailListItemDto>, IBaseListItemModel
{
    /// <summary>
    /// Held through WeakReferenceEx rather than a direct reference, and the getter returns null
    /// when no parent has been assigned.
    /// </summary>
    private WeakReferenceEx<SalesByItemDetailReportViewModel> _parentViewModel;
    private InvoiceProfitAndLossSummary _profitAndLossSummary;
    private bool _selected;
    private decimal? _commission;
    private decimal? _commissionPercent;
    private CommissionBase? _commissionBase;
    private CommissionType? _commissionType;
    private string _billNumber;

    public SalesByItemDetailReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SalesByItemDetailReportViewModel>(value);
    }

    #region DelegateCommand
    public MireDex.Client.Commands.DelegateCommand OpenCommissionDetailedInfoCommand =>
        GetCommand(() => OpenCommissionDetailedInfoCommand, OpenCommissionDetailedInfo);

    #endregion

    #region Properties

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public SaleOrderShippingStatus SaleOrderShippingStatus => Model.SaleOrderShippingStatus;

    public BusinessObjectType? OrderType => Model.TransactionType;

    public bool IsInvoice => OrderType == BusinessObjectType.Invoice;

    public DateTime? OrderDate => Model.Date;

    public string OrderNumber => Model.Number;

    public string CustomerPO => Model.CustomerPO;

    public string GroupName => Model.GroupName;

    public string ItemName => Model.ItemName;

    public string ItemDescription => Model.ItemDescription;

    public string ColorNames => Model.ColorNames;

    public string SizeNames => Model.SizeNames;

    public string UnitOfMeasure => Model?.UnitOfMeasure?.Abbreviation;

    public decimal? ItemQty => Model.Qty;

    public decimal? ReturnQty => Model.ReturnQty;

    public decimal? AvailableStock => Model.AvailableStock;

    public decimal? ItemPrice => Model.ItemRate;

    public decimal? TotalSales => Model.TotalSales;

    public decimal? DiscountAmount => Model.DiscountAmount;

    public decimal? ItemTotalSoldAmount => Model.ItemAmount;

    public decimal? ShippingCharge => Model.ChannelShippingCharge;

    public decimal? GrandTotal => Model.GrandTotal;

    public decimal? TotalPieces => Model.TotalPieces;

    public string CustomerName => Model.CustomerName;

    public string WarehouseName => Model.WarehouseName;

    public List<NameDto> ItemClasses => Model.ItemClasses;

    public List<NameDto> Brands => Model.Brands;

    public List<NameDto> Categories => Model.Categories;

    public string DepartmentName => Model.DepartmentName;

    public decimal? OpenBalance => Model.OpenBalance;

    /// <summary>
    /// Rows from non-trackable inventory orders show cost only when their AvgCOGS is not zero,
    /// while trackable orders always show it.
    /// </summary>
    public bool CanViewCost => !Model.NotTrackableInventoryOrder || Model.AvgCOGS != 0;

    /// <summary>
    /// A null OpenBalance compares unequal to zero, so such a row counts as unpaid.
    /// </summary>
    public bool IsPaid => Model.OpenBalance == 0;

    public string CustomerType => Model.CustomerTypeName;

    public decimal? Commission { get => _commission; set => SetProperty(() => Commission, ref _commission, value); }

    public decimal? CommissionPercent { get => _commissionPercent; set => SetProperty(() => CommissionPercent, ref _commissionPercent, value); }

    public CommissionBase? CommissionBase { get => _commissionBase; set => SetProperty(() => CommissionBase, ref _commissionBase, value); }

    public CommissionType? CommissionType { get => _commissionType; set => SetProperty(() => CommissionType, ref _commissionType, value); }

    public long? BillId { get; set; }

    public string BillNumber { get => _billNumber; set => SetProperty(() => BillNumber, ref _billNumber, value); }

    /// <summary>
    /// A plain auto-property, so changing it raises no change notification.
    /// </summary>
    public bool CommissionInitialized { get; set; }

    #endregion

    #region Calculated

    /// <summary>
    /// The parent is only read when Commission is non-null, so rows with a commission need
    /// ParentViewModel set. For example, a model TotalCost of 80 with a Commission of 5 gives 85,
    /// unless NeedCommissionInfo is true, which gives 80.
    /// </summary>
    public decimal TotalCost => Model.TotalCost + (Commission != null && !ParentViewModel.NeedCommissionInfo ? Commission.Value : 0);

    public decimal Markup => Model.Markup;

    public decimal Cost => Model.Cost;

    public decimal? AvgCOGS => Model.AvgCOGS;

    public decimal? TotalCOGS => Model.COGS;

    /// <summary>
    /// This uses the same condition as TotalCost, but here the commission is subtracted, so 30
    /// minus 5 gives 25. A null model margin stays null.
    /// </summary>
    public decimal? GrossMargin => Model.GrossMargin - (Commission != null && !ParentViewModel.NeedCommissionInfo ? Commission.Value : 0);

    /// <summary>
    /// With a commission applied, the percent is recomputed from the adjusted GrossMargin. For
    /// example, a margin of 20 on a sold amount of 200 gives 10. A null or zero sold amount divides
    /// by 100 instead, so a margin of -5 gives -5.
    /// </summary>
    public decimal? GrossMarginPercent => Commission == null || ParentViewModel.NeedCommissionInfo ?
        Model.GrossMarginPercent :
        GrossMargin / (ItemTotalSoldAmount == null || ItemTotalSoldAmount == 0 ? 100 : ItemTotalSoldAmount) * 100;

    public decimal LandedCost => Model.LandedCost;

    public decimal? ChannelCommission => Model.ChannelCommission;

    public decimal? ChannelShippingCost => Model.ChannelShippingCost;

    public decimal FreightCharge => Model.FreightCharge;

    public decimal? OtherCost => Model.ChannelOtherCost;

    public decimal AvgLandedCost => Model.AvgLandedCost;

    #endregion

    public InvoiceProfitAndLossSummary ProfitAndLossSummary => _profitAndLossSummary;

    public bool Selected => _selected;

    /// <summary>
    /// The field is written directly, with no equality check, so every call raises the Selected
    /// notification.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected, false, true);
    }

    /// <summary>
    /// The parent's CommissionDetailedViewModel must be a DetailedPanelViewModel or the cast
    /// throws. Its Show receives the row's sale-order and customer-credit item ids.
    /// </summary>
    private void OpenCommissionDetailedInfo()
    {
        var filterParams = new CommissionDetailedFilterParams();

        filterParams.CustomerCreditItemIds = Model.CustomerCreditItemIds;
        filterParams.SaleOrderItemIds = Model.SaleOrderItemIds;

        ((DetailedPanelViewModel)ParentViewModel.CommissionDetailedViewModel).Show(filterParams);
    }
}
