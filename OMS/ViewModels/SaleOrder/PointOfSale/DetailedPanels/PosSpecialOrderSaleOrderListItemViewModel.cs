/*
 * Wraps one sale order item row in a point-of-sale special order list. It exposes the item's DTO
 * fields as read-only properties and adds editable ship and allocate quantities with their own
 * validation. Selection changes are reported to a weakly held parent list view model. That parent
 * also supplies the negative-inventory setting, which widens when a row may ship more than is
 * available. ShipQty is checked by attribute rules: a required rule that SkipQtyValidation can
 * switch off, and an action rule that calls ValidateShipQty.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.SaleOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels
{
	public class PosSpecialOrderSaleOrderListItemViewModel : EditViewModel<SaleOrderItemListDto>, ISelectableItemViewModel
	{
		/// <summary>
		/// Held weakly, so ParentViewModel returns null if it was never set or its target has been
		/// collected.
		/// </summary>
		private WeakReferenceEx<PosSpecialOrderSaleOrderListViewModel> _parentViewModel;
		private bool _selected;
		private decimal? _shipQty;
		private decimal? _qtyToAllocate;
		private bool _skipQtyValidation;
		private ObservableRangeCollection<NameDto> _pallets;
		private string _shipQtyErrorMessage;
		private string _qtyToAllocateErrorMessage;

		public PosSpecialOrderSaleOrderListItemViewModel(IValidationManager validationManager,
			ViewParams viewParams,
			NavigationManager navigationManager,
			Messenger messenger)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
		}

		public PosSpecialOrderSaleOrderListViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<PosSpecialOrderSaleOrderListViewModel>(value);
		}

		public bool Selected
		{
			get => _selected;
			// Notifies and calls the parent on every set, even when the value is unchanged, so the
			// parent can recompute its own selection state.
			set { _selected = value; RaisePropertyChanged(nameof(Selected)); ParentViewModel?.SelectionChanged(); }
		}
		public string Name => Model.ItemName;
		public string SaleOrderNumber => Model.SaleOrderNumber;
		public SaleOrderStatus SaleOrderStatus => Model.SaleOrderStatus;
		public long? SaleOrderId => Model.SaleOrderId;
		public long CustomerId => Model.CustomerId;
		public string CustomerName => Model.CustomerName;
		public long? WarehouseId => Model.WarehouseId;
		public string WarehouseName => Model.WarehouseName;
		public DateTime SalesOrderDate => Model.SalesOrderDate;
		public string Description => Model.ItemDescription;
		public string ItemBarcode => Model.ItemBarcode;
		public ItemType ItemType => Model.ItemType;
		public decimal? InStock => Model.AvailableInStock;
		public SaleOrderItemStatus Status => Model.SaleOrderItemStatus;
		public decimal? Qty => Model.Qty;
		public bool IsDropShip => Model.IsDropShip;
		public bool IsProcessed => Model.IsProcessed;
		public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;
		public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;

		public decimal? UnitsPerCase => Model.QtyCasePack;
		public decimal? NumOfCases => Model.CasePack;

		public decimal ShippedQty => Model.ShippedQty;

		/// <summary>
		/// A null Qty counts as 0; for example, Qty 10 with ShippedQty 4 gives 6, and the result
		/// goes negative if more was shipped than ordered.
		/// </summary>
		public decimal? Remaining => Qty.GetValueOrDefault(0) - ShippedQty;

		public decimal? Rate => Model.ItemAmount;

		public bool CanVoid => Status != SaleOrderItemStatus.Void;

		public decimal? Amount => Model.ItemAmount;
		public PointOfSaleProcessingActionType ActionType => Model.PointOfSaleProcessingActionType;

		/// <summary>
		/// A row with positive available quantity can always ship; otherwise only a parent that
		/// supports negative inventory allows it, and only for the three listed statuses.
		/// </summary>
		public bool CanShip
		{
			get
			{
				if (ShipOrderItemAvailableQty > 0)
				{
					return true;
				}

				if (ParentViewModel == null || !ParentViewModel.IsSupportNegativeInventory)
				{
					return false;
				}

				return Status == SaleOrderItemStatus.PartialShipped
					|| Status == SaleOrderItemStatus.PartiallyShippedAndClosed
					|| Status == SaleOrderItemStatus.WaitingForAvailability;
			}
		}

		public bool IsInProcess
		{
			get
			{
				switch (Status)
				{
					case SaleOrderItemStatus.InProcess:
					case SaleOrderItemStatus.ProcessLater:

					case SaleOrderItemStatus.WaitingForQuoteToConfirm:
					case SaleOrderItemStatus.WaitingForPO:
						return true;
					default:
						return false;
				}
			}
		}

		public IList<OrderItemInventoryLocationDto> Locations => Model.InventoryLocations;

		public decimal ShipOrderItemAvailableQty => Model.ShippingAvailableQty;

		public bool SkipQtyValidation
		{
			get { return _skipQtyValidation; }
			set
			{
				// The stored flag is forced to true whenever the row cannot ship or is not
				// selected, so the passed value matters only for selected, shippable rows; for
				// example, setting false on an unselected row still stores true. Revalidating
				// ShipQty afterward lets the required rule react at once.
				_skipQtyValidation = !CanShip || !Selected || value;
				Validate(() => ShipQty);
			}
		}

		public string ShipQtyErrorMessage
		{
			get => _shipQtyErrorMessage;
			set => _shipQtyErrorMessage = value;
		}

		/// <summary>
		/// The required rule is disabled while SkipQtyValidation is true; the action rule writes
		/// its message into ShipQtyErrorMessage.
		/// </summary>
		[RequiredRule(IsDisableValidationProperty = nameof(SkipQtyValidation))]
		[ActionRule(Action = nameof(ValidateShipQty), ErrorMessageProperty = nameof(ShipQtyErrorMessage))]
		public decimal? ShipQty { get => _shipQty; set => SetProperty(() => ShipQty, ref _shipQty, value); }

		public bool CanReAllocate => NotAvailableToShipQty > 0
			&& Status != SaleOrderItemStatus.Void
			&& Status != SaleOrderItemStatus.Closed
			&& ItemType.IsInventoryOrAssembly();

		/// <summary>
		/// This is the quantity still owed beyond what can ship now; for example, Qty 10, shipped 2
		/// and 5 available gives 3. It can be zero or negative, which makes CanReAllocate false.
		/// </summary>
		public decimal NotAvailableToShipQty => Remaining.GetValueOrDefault(0) - ShipOrderItemAvailableQty;

		public string QtyToAllocateErrorMessage
		{
			get => _qtyToAllocateErrorMessage;
			set => _qtyToAllocateErrorMessage = value;
		}
		/// <summary>
		/// Reset and then set only by ValidateQtyToAllocate, so it reflects the most recent
		/// validation run.
		/// </summary>
		public bool IsNotValidQtyToAllocate { get; set; }

		[ActionRule(Action = nameof(ValidateQtyToAllocate), ErrorMessageProperty = nameof(QtyToAllocateErrorMessage))]
		public decimal? QtyToAllocate { get => _qtyToAllocate; set => SetProperty(() => QtyToAllocate, ref _qtyToAllocate, value); }

		public ObservableRangeCollection<NameDto> Pallets
		{
			get => _pallets;
			set => _pallets = value;
		}

		public AllocationType AllocationType => Model.AllocationType;

		/// <summary>
		/// Goes through the Selected setter, so the parent is notified just as on a user click.
		/// </summary>
		public void SelectInternal(bool value)
		{
			Selected = value;
		}

		protected override Task<bool> InitializeInternal()
		{
			var task = base.InitializeInternal();

			// Passing true always stores true, so new rows start with the ship quantity
			// requirement switched off.
			SkipQtyValidation = true;

			// Copies the model's pallets into a new observable collection owned by this row.
			Pallets = new ObservableRangeCollection<NameDto>(Model.Pallets);

			return task;
		}

		/// <summary>
		/// An empty or zero quantity is valid and clears the message. Otherwise the checks run in
		/// this order: the cap on the unshippable quantity, the cap on stock on hand (null counts
		/// as 0), and a ban on partial amounts for unprocessed items. Example: Qty 10, nothing
		/// shipped, 4 available and 8 in stock gives a cap of 6. Allocating 7 fails the first
		/// check; allocating 6 passes the first two checks but fails the third if the item is
		/// unprocessed.
		/// </summary>
		private bool ValidateQtyToAllocate()
		{
			IsNotValidQtyToAllocate = false;
			if (QtyToAllocate == null || QtyToAllocate == 0)
			{
				QtyToAllocateErrorMessage = null;
				return true;
			}

			if (QtyToAllocate > NotAvailableToShipQty)
			{
				QtyToAllocateErrorMessage = $"Qty can’t be more than {(string.Format(RoundConstants.QtyShortStringFormat, NotAvailableToShipQty))}";
				IsNotValidQtyToAllocate = true;
				return false;
			}
			if (QtyToAllocate > InStock.GetValueOrDefault())
			{
				QtyToAllocateErrorMessage = $"Only {string.Format(RoundConstants.QtyShortStringFormat, InStock.GetValueOrDefault())} available in stock.";
				IsNotValidQtyToAllocate = true;
				return false;
			}

			if (!IsProcessed && Qty.GetValueOrDefault() > QtyToAllocate)
			{
				QtyToAllocateErrorMessage = $"You cannot partially allocate not reserved items.";
				IsNotValidQtyToAllocate = true;
				return false;
			}

			return true;
		}

		private bool ValidateShipQty()
		{
			// An empty ship quantity passes here; the required rule handles the case where it is
			// mandatory.
			if (ShipQty == null)
			{
				ShipQtyErrorMessage = null;
				return true;
			}

			// With negative inventory, shipping more than is available is accepted up to the
			// ordered Qty for these three statuses. Example: 3 available, Qty 10 and
			// WaitingForAvailability: 8 passes here, while 11 falls through and fails below.
			if (ParentViewModel.IsSupportNegativeInventory && ShipQty.Value > ShipOrderItemAvailableQty 
				&& ShipQty.Value <= Qty.GetValueOrDefault()
				&& (Status == SaleOrderItemStatus.PartialShipped || Status == SaleOrderItemStatus.PartiallyShippedAndClosed || Status == SaleOrderItemStatus.WaitingForAvailability))
			{
				ShipQtyErrorMessage = null;
				return true;
			}

			// Any other amount above the available quantity fails, and the message shows the
			// available quantity.
			if(ShipQty.Value > ShipOrderItemAvailableQty)
			{
				ShipQtyErrorMessage = $"Qty can’t be more than {(string.Format(RoundConstants.QtyShortStringFormat, ShipOrderItemAvailableQty))}";
				return false;
			}

			if (!ParentViewModel.IsSupportNegativeInventory && ShipQty.Value > ShipOrderItemAvailableQty)
			{
				ShipQtyErrorMessage = $"Qty can’t be more than {(string.Format(RoundConstants.QtyShortStringFormat, ShipOrderItemAvailableQty))}";
				return false;
			}

			if (ParentViewModel.IsSupportNegativeInventory && ShipQty.Value > ShipOrderItemAvailableQty &&
				ShipQty.Value <= Qty.GetValueOrDefault() &&
				(Status == SaleOrderItemStatus.InProcess || Status == SaleOrderItemStatus.ProcessLater))
			{
				ShipQtyErrorMessage = $"Qty can’t be more than {(string.Format(RoundConstants.QtyShortStringFormat, ShipOrderItemAvailableQty))}";
				return false;
			}

			// Amounts at or below the available quantity pass.
			return true;
		}
	}
}
