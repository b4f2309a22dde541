/*
 * Wraps one store valuation row for list display. The name, quantity and value figures are read
 * straight from the model. It keeps a weak link back to the summary report view model and holds a
 * selection flag that raises a change notification each time it is set.
 */
using OMS.Models.Shared.Reports.Inventory;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.StoreValuationSummaryReport
{
	public class StoreValuationSummaryReportItemViewModel : MireDex.Client.ViewModels.NotificationObject<StoreValuationReportDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
	{
		private WeakReferenceEx<StoreValuationSummaryReportViewModel> _parentViewModel;
		private bool _selected;

		public StoreValuationSummaryReportViewModel ParentViewModel
		{
			// Returns null when no parent has been assigned.
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<StoreValuationSummaryReportViewModel>(value);
		}

		public long? Id
		{
			get => Model.Id;
			set => SetProperty(() => Id, () => Model.Id, Model, value);
		}

		public string Name => Model.Name;

		public decimal InStockQty => Model.InStockQty;

		public decimal AssetValue => Model.AssetValue;

		public decimal LandedValue => Model.LandedValue;
		public decimal TotalValue => Model.TotalValue;

		public bool Selected => _selected;

		public void SetSelection(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}

		/// <summary>
		/// Setting selection through the interface goes via SetSelection, so the Selected
		/// notification is raised there too.
		/// </summary>
		bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
	}
}
