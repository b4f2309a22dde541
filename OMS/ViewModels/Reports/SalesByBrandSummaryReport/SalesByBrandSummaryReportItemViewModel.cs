/*
 * Wraps one sales summary row for list binding: its figures are read straight from the model,
 * selection is tracked in the row, and a command opens the parent's commission detail filtered to
 * this row's sale order and credit item ids.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using OMS.ViewModels.Reports.SalesByItemSummaryReport;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports.SalesByBrandSummaryReport
{
	public class SalesByBrandSummaryReportItemViewModel : NotificationObject<SalesByItemDictionariesSummaryListItemDto>, IBaseListItemModel, ISelectableItemViewModel
	{
		/// <summary>
		/// Held weakly so a row does not keep its parent alive; ParentViewModel returns null if no
		/// parent was set or it has been collected.
		/// </summary>
		private WeakReferenceEx<SalesByBrandSummaryReportViewModel> _parentViewModel;
		public SalesByBrandSummaryReportViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<SalesByBrandSummaryReportViewModel>(value);
		}
		public DelegateCommand OpenCommissionDetailedInfoCommand => GetCommand(() => OpenCommissionDetailedInfoCommand, OpenCommissionDetailedInfo);
		public long? Id
		{
			get => Model.Id;
			// Id is the only settable property; the others just read Model.
			set => SetProperty(() => Id, () => Model.Id, Model, value);
		}
		public string Name => Model.Name;
		public decimal? TotalSales => Model.TotalSales;
		/// <summary>
		/// Exposed names differ from the model's, e.g. TotalCredits reads TotalReturns and
		/// ShippingCharge reads ChannelShippingCharge.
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
		/// <summary>
		/// Unlike its neighbours, this figure is not nullable.
		/// </summary>
		public decimal FreightCharge => Model.FreightCharge;
		public decimal? OtherCost => Model.ChannelOtherCost;
		public decimal? GrossMargin => Model.GrossMargin;
		public decimal? GrossMarginPercent => Model.GrossMarginPercent;
		public decimal? TotalPieces => Model.TotalPieces;
		public decimal? QtySold => Model.QtySold;
		public decimal? QtyReturned => Model.QtyReturned;
		private bool _selected;
		public bool Selected => _selected;
		/// <summary>
		/// Both setters, this one and the interface's, go through here, so Selected always raises
		/// its change notice.
		/// </summary>
		public void SetSelection(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}

		bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

		/// <summary>
		/// Passes this row's sale order and customer credit item ids to the parent's commission
		/// view.
		/// </summary>
		private void OpenCommissionDetailedInfo()
		{
			var commissionDetailedFilters = new CommissionDetailedFilterParams();
			commissionDetailedFilters.CustomerCreditItemIds = Model.CustomerCreditItemIds;
			commissionDetailedFilters.SaleOrderItemIds = Model.SaleOrderItemIds;
			ParentViewModel.CommissionDetailedViewModel.Show(commissionDetailedFilters);
		}
	}
}
