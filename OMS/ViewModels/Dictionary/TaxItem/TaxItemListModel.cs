/*
 * Wraps a TaxItemDto as a selectable row of the tax item list, exposing its fields read-only
 * except Id and adding selection and sync status state. Changing Selected calls back into the
 * parent list view model so it can recompute its select-all state, while SetSelected changes the
 * flag without that callback.
 */
using MireDex.Client.ViewModels;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Dictionary.TaxItem
{
	public class TaxItemListModel : NotificationObject<TaxItemDto>, ISelectableListItem, IBaseListItemModel
	{
		/// <summary>
		/// Held weakly so a row does not keep the list view model alive; ParentViewModel returns
		/// null once the target is gone, hence the null-conditional call.
		/// </summary>
		private WeakReferenceEx<TaxItemListViewModel> _parentViewModel;
		private bool _selected;
		private EntitySyncStatus _syncStatus;
		private DateTime? _lastSyncDate;

		public TaxItemListModel(TaxItemDto model, TaxItemListViewModel parentViewModel)
		{
			Model = model;
			ParentViewModel = parentViewModel;
		}

		public bool Selected
		{
			get => _selected;
			set { SetProperty(ref _selected, value); ParentViewModel?.SelectionChanged(); }
		}

		public TaxItemListViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<TaxItemListViewModel>(value);
		}

		public long? Id
		{
			get => Model.Id;
			set => Model.Id = value;
		}
		public string Name => Model.Name;

		public decimal TaxRate => Model.TaxRate;

		public bool IsInactive => Model.IsInactive;

		public BusinessObjectType BusinessObjectType => BusinessObjectType.TaxItem;

		public EntitySyncStatus SyncStatus
		{
			get => _syncStatus;
			set => SetProperty(ref _syncStatus, value);
		}

		public DateTime? LastSyncDate
		{
			get => _lastSyncDate;
			set => SetProperty(ref _lastSyncDate, value);
		}

		public void SetSelected(bool value)
		{
			// Writes the field and raises the change itself, skipping the setter's call to the
			// parent's SelectionChanged.
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}
	}
}
