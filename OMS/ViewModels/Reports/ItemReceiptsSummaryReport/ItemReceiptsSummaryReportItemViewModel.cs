/*
 * Wraps one item-receipt summary DTO as a report row carrying a vendor name and its receipt,
 * credit and total amounts. It keeps a selection flag and a weak link to the summary report view
 * model, which passes this row's Id on as a vendor id.
 */
using OMS.Models.Shared.Reports.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Locators;


namespace OMS.ViewModels.Reports.ItemReceiptsSummaryReport
{
	public class ItemReceiptsSummaryReportItemViewModel : NotificationObject<ItemReceiptSummaryListItemDto>, IBaseListItemModel
	{
		private WeakReferenceEx<ItemReceiptsSummaryReportViewModel> _parentViewModel;

		private bool _selected;

		#region properties

		public ItemReceiptsSummaryReportViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			// Holds the parent only through WeakReferenceEx; the getter returns null until this
			// setter has run.
			set => _parentViewModel = new WeakReferenceEx<ItemReceiptsSummaryReportViewModel>(value);
		}

		/// <summary>
		/// OpenDetailReport sends this Id as the detail filter's VendorId and uses it to fetch the
		/// vendor.
		/// </summary>
		public long? Id
		{
			get => Model.Id;
			set
			{
				SetProperty(() => Id, () => Model.Id, Model, value);
			}
		}

		public string VendorName => Model.VendorName;
		public decimal? TotalReceipts => Model.TotalReceipts;
		public decimal? TotalCredits => Model.TotalCredits;
		/// <summary>
		/// TotalAmount reads the DTO's Total field.
		/// </summary>
		public decimal? TotalAmount => Model.Total;

		public bool Selected => _selected;

		#endregion properties

		/// <summary>
		/// Does not tell the parent; the parent's SelectAll changes only when its SelectionChanged
		/// is called.
		/// </summary>
		public void SetSelection(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}
	}
}
