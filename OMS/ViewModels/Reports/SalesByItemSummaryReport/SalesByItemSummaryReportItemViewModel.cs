/*
 * Wraps one row of the sales-by-item summary report for display, passing the row's fields through
 * read-only and adding a separately assigned commission that adjusts total cost, gross margin and
 * margin percent. Setting Commission raises change notifications for those derived values so bound
 * views refresh. The parent report view model is reached through a weak reference, and the detail
 * command uses it to open the commission breakdown filtered to this row's sale order and customer
 * credit item ids.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.Reports.SalesByItemSummaryReport
{
    public class SalesByItemSummaryReportItemViewModel : NotificationObject<SalesByItemSummaryListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<SalesByItemSummaryReportViewModel> _parentViewModel;
        private bool _selected;
        private decimal? _commission;

        public SalesByItemSummaryReportViewModel ParentViewModel
        {
            // Yields null until ParentViewModel has been assigned.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new(value);
        }

        public DelegateCommand OpenCommissionDetailedInfoCommand => GetCommand(() => OpenCommissionDetailedInfoCommand, OpenCommissionDetailedInfo);

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }
        public string GroupName => Model.GroupName;
        public string ItemName => Model.Name;
        public string ItemSku => Model.SKU;
        public string ItemDescription => Model.Description;
        public string ColorNames => Model.ColorNames;
        public string SizeNames => Model.SizeNames;
        public decimal? SoldQty => Model.SoldQty;
        public decimal? ReturnQty => Model.ReturnQty;
        public decimal? AvailableStock => Model.AvailableStock;
        public decimal? ItemTotalSales => Model.TotalSales;
        public decimal? DiscountAmount => Model.DiscountAmount;
        public decimal? TotalAmount => Model.TotalAmount;
        public decimal? ShippingCharge => Model.TotalChannelShippingCharge;
        public decimal? GrandTotal => Model.GrandTotal;
        public decimal? PercentOfSales => Model.PercentOfSales;
        public decimal? ItemAvgPrice => Model.AvgPrice;
        /// <summary>
        /// A missing commission counts as zero, so this equals the model's total cost until a
        /// commission arrives; a null model total stays null.
        /// </summary>
        public decimal? TotalCost => Model.TotalCost + (Commission ?? 0);
        public decimal? Markup => Model.Markup;
        public decimal? Cost => Model.Cost;
        public decimal? LandedCost => Model.LandedCost;
        public decimal? TotalChannelCommission => Model.TotalChannelCommission;
        public decimal? ChannelShippingCost => Model.TotalChannelShippingCost;
        public decimal FreightCharge => Model.FreightCharge;
        public decimal? OtherCost => Model.OtherCost;
        public decimal? AvgLandedCost => Model.AvgLandedCost;
        public decimal? AvgCogs => Model.AvgCOGS;
        public decimal? TotalCOGS => Model.TotalCOGS;
        public decimal? TotalPieces => Model.TotalPieces;
        /// <summary>
        /// Commission lowers the margin by the same amount it raises TotalCost.
        /// </summary>
        public decimal? GrossMargin => Model.GrossMargin - (Commission ?? 0);
        /// <summary>
        /// Once a commission is set, the percent is recomputed from the adjusted margin, e.g.
        /// margin 50 over TotalAmount 200 gives 25; a zero TotalAmount divides by 100 instead, so
        /// margin 40 gives 40. Without a commission the model's stored percent is used.
        /// </summary>
        public decimal? GrossMarginPercent => Commission.HasValue ? GrossMargin / (TotalAmount != 0 ? TotalAmount : 100) * 100 : Model.GrossMarginPercent;
        public List<NameDto> ItemClasses => Model.ItemClasses;
        public List<NameDto> Brands => Model.Brands;
        public List<NameDto> Categories => Model.Categories;
        public bool EcpReturn => Model.ReturnFromEcp;
        public string DepartmentName => Model.DepartmentName;
        public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;
        public decimal? Commission
        {
            get => _commission;
            set
            {
                // TotalCost, GrossMargin and GrossMarginPercent are computed from this field, so
                // each is re-announced for views bound to them.
                _commission = value;
                RaisePropertyChanged(() => Commission);
                RaisePropertyChanged(() => TotalCost);
                RaisePropertyChanged(() => GrossMargin);
                RaisePropertyChanged(() => GrossMarginPercent);
            }
        }
        public bool CommissionInitialized { get; set; }
        public bool Selected => _selected;

        /// <summary>
        /// Selected has no public setter; selection changes go through here so the change
        /// notification is always raised.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Routes interface writes through SetSelection.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

        private void OpenCommissionDetailedInfo()
        {
            var itemFilterParams = new CommissionDetailedFilterParams
            {
                CustomerCreditItemIds = Model.CustomerCreditItemIds,
                SaleOrderItemIds = Model.SaleOrderItemIds
            };
            // ParentViewModel must be assigned before this command runs.
            ParentViewModel.CommissionDetailedViewModel.Show(itemFilterParams);
        }
    }
}
