/*
 * Backs one row of the point-of-sale sold-quantity list, showing the row's item and keeping its
 * checked state in step with the parent list. Ticking or unticking a row adds it to or removes it
 * from the parent's SelectedItems, then asks the parent to recount and recheck. Rows are matched
 * by Model.Id, not by instance.
 */
namespace OMS.ViewModels.SaleOrder.PointOfSale
{
	using System.Linq;
	using MireDex.Client.Utils;
	using OMS.Models.Shared.Item.Item;
	using OMS.Shared.Common;
	using OMS.Shared.Common.Models;
	using OMS.Utils.Helpers.Messenger;
	using OMS.ViewModels.Core.Base;
	using OMS.ViewModels.Core.Navigation;
	using OMS.ViewModels.Core.Validation;

	public class ItemSoldQtyItemViewModel : EditViewModel<ItemSoldQtyDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
	{
		private decimal? _orderQty;
		private bool _selected;

		/// <summary>
		/// The parent is held through WeakReferenceEx and read back via Target, so ParentViewModel
		/// is null until it has been assigned.
		/// </summary>
		private WeakReferenceEx<ItemSoldQtyListViewModel> _parentViewModel;
		public ItemSoldQtyListViewModel ParentViewModel
		{
			get { return _parentViewModel?.Target; }
			set { _parentViewModel = new WeakReferenceEx<ItemSoldQtyListViewModel>(value); }
		}

		public ItemSoldQtyItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
		{

		}

		public bool Selected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				RaisePropertyChanged(() => Selected);
				// A ticked row joins the list's selected items, which its create commands read.
				var selectedItems = ParentViewModel?.SelectedItems;
				if (selectedItems == null) return;
				// The lookup is by Model.Id, so another row instance for the same item counts as
				// listed, and removing takes out that listed instance.
				var listed = selectedItems.FirstOrDefault(x => x.Model.Id == Model.Id);
				if (value && listed == null) selectedItems.Add(this);
				else if (!value && listed != null) selectedItems.Remove(listed);
				// Runs even when the list did not change, such as ticking an already listed row.
				ParentViewModel.RecalculateCheckItemsCount();
				ParentViewModel.CheckSelection();
			}
		}

		public string NotReservedMessage
		{
			get { return string.Format(RoundConstants.QtyShortStringFormat, Model.NotReservedQty) + " not reserved"; }
		}

		public decimal? OrderQty
		{
			get { return _orderQty; }
		}

		public string Name
		{
			get { return Model.ItemName; }
		}

		public string Description
		{
			get { return Model.Description; }
		}

		public void SetSelection(bool value)
		{
			Selected = value;
		}

		/// <summary>
		/// When the parent list is missing or empty the row keeps its current state. Otherwise the
		/// row is ticked only if some listed item has its Id. Setting Selected runs the setter
		/// above, which also recounts the parent.
		/// </summary>
		public void SetSelectionFromSelectedItems()
		{
			if (ParentViewModel?.SelectedItems == null || ParentViewModel?.SelectedItems.Count == 0)
			{
				return;
			}

			Selected = ParentViewModel?.SelectedItems?.Any(x => x.Model.Id == Model.Id) == true;
		}

		/// <summary>
		/// Exposes the base Id explicitly for IIdModel.
		/// </summary>
		long? IIdModel.Id
		{
			get { return base.Id; }
			set { base.Id = value; }
		}
	}
}
