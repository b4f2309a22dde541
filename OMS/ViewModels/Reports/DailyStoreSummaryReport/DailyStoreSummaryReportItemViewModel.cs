/*
 * Presents one row of the daily store summary report: it wraps a daily transaction DTO and exposes
 * its date, warehouse and money fields read-only, plus header/footer flags and a selection flag.
 * The parent report is held weakly, and only a selection change made through the
 * ISelectableItemViewModel interface is reported back to it.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Warehouse;

namespace OMS.ViewModels.Reports.DailyStoreSummaryReport
{
	public class DailyStoreSummaryReportItemViewModel : NotificationObject<DailyTransactionListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
	{
		private bool _isHeader;
		private bool _isFooter;
		private bool _selected;
		
		/// <summary>
		/// Weak reference so the row does not keep the parent report alive; ParentViewModel returns
		/// null if the parent was never set or has been collected.
		/// </summary>
		private WeakReferenceEx<DailyStoreSummaryReportViewModel> _parentViewModel;

		public long? Id { get; set; }

		public DailyStoreSummaryReportViewModel ParentViewModel
		{
			get { return _parentViewModel?.Target; }
			set { _parentViewModel = new WeakReferenceEx<DailyStoreSummaryReportViewModel>(value); }
		}

		public bool IsHeader
		{
			get { return _isHeader; } set { SetProperty(() => IsHeader, ref _isHeader, value); }
		}

		public bool IsFooter
		{
			get { return _isFooter; } set { SetProperty(() => IsFooter, ref _isFooter, value); }
		}

		public DateTime? Date
		{
			get { return Model.OrderDate; }
		}

		public string WarehouseName
		{
			get { return Model.WarehouseName; }
		}

		public decimal? TotalSales
		{
			get { return Model.TotalSales; }
		}

		public decimal? TotalReturn
		{
			get { return Model.ReturnAmount; }
		}

		public decimal? TotalDiscount
		{
			get { return Model.DiscountAmount; }
		}

		public decimal? NetSales
		{
			get { return Model.DailyNetSales; }
		}

		public decimal? TotalGiftCards
		{
			get { return Model.TotalGiftCards; }
		}

		public decimal? TotalVoucherSales
		{
			get { return Model.TotalVoucherSales; }
		}

		public decimal? Total
		{
			get { return Model.Total; }
		}

		public bool Selected
		{
			// No public setter: selection changes go through SetSelection or the interface
			// property below.
			get { return _selected; }
		}

		public void SetSelection(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}

		/// <summary>
		/// Unlike a direct SetSelection call, this setter also calls the parent's SelectionChanged,
		/// skipped when the parent is gone.
		/// </summary>
		bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
	}
}
