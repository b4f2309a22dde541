/*
 * Wraps one ScheduleShippingItemDto as a selectable row in a pick-items panel and exposes its
 * fields for binding. The row reads the model directly and does not copy values. Selection changes
 * flow upward: the row stores its flag, raises Selected and asks its parent panel to re-check its
 * commands. The parent is held through a weak wrapper, so the getter yields null if no parent was
 * set. A command opens the document linked to a name entry passed in from the view.
 */
using System.Linq;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.ShipOrders;
using MireDex.Client.Utils;
using MireDex.Client.Commands;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems
{
	public class ShipOrderScheduleViewItemsDetailedPanelItemViewModel : EditViewModel<ScheduleShippingItemDto>, ISelectableItemViewModel
	{
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;
		private bool _selected;
		/// <summary>
		/// Held weakly, so ParentViewModel returns null until a parent is assigned and every use is
		/// null-conditional.
		/// </summary>
		private WeakReferenceEx<ShipOrderScheduleViewItemsDetailedPanelViewModel> _parentViewModel;
		/// <summary>
		/// Cache for LocationName; nothing in this class clears it.
		/// </summary>
		private string _locationName;

		public ShipOrderScheduleViewItemsDetailedPanelItemViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger, NavigationManager navigationManager,
			ITransactionNavigationHelper transactionNavigationHelper)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_transactionNavigationHelper = transactionNavigationHelper;
		}

		#region Commands

		/// <summary>
		/// The command parameter arrives as an INameModel, typically a linked order or customer
		/// entry bound in the view.
		/// </summary>
		public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

		#endregion

		#region Public properties

		public ShipOrderScheduleViewItemsDetailedPanelViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<ShipOrderScheduleViewItemsDetailedPanelViewModel>(value);
		}

		public bool Selected => _selected;
		/// <summary>
		/// The public Selected is read-only, so selection set through the interface goes through
		/// SetSelection and the parent is notified.
		/// </summary>
		bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }
		public string ItemName => Model.Name;
		public string ManufacturerPartNumber => Model.ManufacturerPartNumber;
		public string Description => Model.Description;
		public decimal Qty => Model.Qty;
		public decimal AvailableQty => Model.AvailableQty;
		public string UnitOfMeasureName => Model.UnitOfMeasure?.Abbreviation;
		public ShipOrderItemStatus ShipOrderItemStatus => Model.ShipOrderItemStatus;
		public bool CanPick => Model.CanPick;
		public PickedStatus PickedStatus => Model.ShipOrderItemPickedStatus;
		public IList<ShortLocationDto> Locations => Model.Locations;

		public string LocationName
		{
			get
			{
				// The empty check comes before the cache, so a row with no locations always shows
				// an empty string.
				if (Locations == null || Locations.Count == 0)
				{
					return string.Empty;
				}
				if (!string.IsNullOrEmpty(_locationName))
				{
					return _locationName;
				}
				// One location shows its name, for example "Dock A"; three locations show "3
				// locations". If the single location has no name, nothing is cached and the value
				// is recomputed on the next read.
				_locationName = Locations.Count == 1 ? Locations.FirstOrDefault()?.Name : $"{Locations.Count} locations";
				return _locationName;
			}
		}

		public IList<NameDto> LinkedOrders => Model.LinkedOrders;
		public IList<NameDto> Customers => Model.Customers;
		public IList<NameDescriptionDto> Categories => Model.Categories;

		#endregion

		#region Methods

		public void SetSelection(bool value)
		{
			_selected = value;
			RaisePropertyChanged(nameof(Selected));
			// Lets the parent panel re-evaluate command availability that depends on which rows
			// are selected.
			ParentViewModel?.RaiseCanExecuteChanged();
		}

		#endregion

		#region Private methods

		private void OpenLinkedDocument(INameModel model)
		{
			// A null entry or an entry without an Id is ignored instead of navigating.
			if (model?.Id == null)
			{
				return;
			}

			_transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
		}

		#endregion
	}
}
