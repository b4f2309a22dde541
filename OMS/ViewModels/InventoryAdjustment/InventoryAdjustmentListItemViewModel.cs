/*
 * Presents one row of an inventory adjustment list by exposing the wrapped DTO's fields, read from
 * Model on each access. It also holds a link to the owning list view model and a selection flag,
 * which SelectInternal, SetSelection and the interface setter each change the same way, raising a
 * Selected change.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System.Collections.Generic;

namespace OMS.ViewModels.InventoryAdjustment
{
	public class InventoryAdjustmentListItemViewModel : MireDex.Client.ViewModels.NotificationObject<Models.Shared.InventoryAdjustment.InventoryAdjustmentItemListDto>, IBaseListItemModel, IIdModel, ISelectableChildViewModel<InventoryAdjustmentListViewModel>, ISelectableItemViewModel
	{
		WeakReferenceEx<InventoryAdjustmentListViewModel> _parentViewModel;

		public InventoryAdjustmentListViewModel ParentViewModel
		{
			// Returns null until a parent has been assigned, since the wrapper field starts empty.
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<InventoryAdjustmentListViewModel>(value);
		}

		bool _selected;
		public void SelectInternal(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}

		public long? Id
		{
			get => Model.Id;
			// Stores the value into Model.Id instead of a local field, so the DTO remains the only
			// place holding the identifier.
			set => SetProperty(() => Id, () => Model.Id, Model, value);
		}

		public IList<long> Ids => Model.Ids;

		public string Number => Model.Number;

		public System.DateTime? Date => Model.Date;

		public string ItemName => Model.ItemName;

		public string ItemDescription => Model.ItemDescription;

		public decimal QtyOnHand => Model.QtyOnHand;

		public decimal? NewQty => Model.NewQty;

		public decimal? DifferenceQty => Model.DifferenceQty;

		public decimal? Cogs => Model.Cogs;

		public decimal? Total => Model.Total;

		public string UnitOfMeasureAbbreviation => Model.UnitOfMeasureAbbreviation;

		public string InventoryLocationName => Model.InventoryLocationName;

		public string WarehouseName => Model.WarehouseName;

		public string TypeName => Model.TypeName;

		public NameDto Source => Model.Source;


		public string CreatorName => Model.CreatorName;


		/// <summary>
		/// Read-only here; selection changes go through the methods that raise the change
		/// notification.
		/// </summary>
		public bool Selected => _selected;

		public void SetSelection(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}

		/// <summary>
		/// Lets callers holding only the interface set selection, routed through SetSelection.
		/// </summary>
		bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
	}
}
