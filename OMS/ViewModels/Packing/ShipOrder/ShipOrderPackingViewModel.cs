/*
 * Edits the packing list of the ship order held in ParentViewModel, which must be set before
 * initialization. Items are loaded through the ship order service, wrapped as packing item DTOs
 * and edited by the base view model. PushItemsToParent then copies them back to the parent along
 * with a pallet count. Creating a task and resetting packing only record a request on the parent's
 * model.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ShipOrders.Edit;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Packing.ShipOrder
{
	public class ShipOrderPackingViewModel : PackingViewModel
	{
		private readonly ShipOrderService _shipOrderService;
		private readonly MessageDialog _msgDialog;
		/// <summary>
		/// Held weakly so this view model does not keep the parent order alive; once the parent is
		/// collected, ParentViewModel returns null.
		/// </summary>
		private WeakReferenceEx<ShipOrderViewModel> _parentViewModel;

		public ShipOrderPackingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, FreightPackingService freightPackingService, NavigationExplorer navigationExplorer, MessageDialog msgDialog, ShipOrderService shipOrderService) : base(validationManager, viewParams, navigationManager, messenger, freightPackingService, navigationExplorer)
		{
			_msgDialog = msgDialog;
			_shipOrderService = shipOrderService;
		}

		public MireDex.Client.Commands.DelegateCommand CreateTaskCommand => GetCommand(() => CreateTaskCommand, CreateTask);
		public MireDex.Client.Commands.DelegateCommand ResetPackingCommand => GetCommand(() => ResetPackingCommand, ResetPacking);
		public override bool CanCreateTask => true;
		public override bool CanReset => true;
		public override bool CanSplitItem => false;
		public override long? WarehouseId => ParentViewModel?.Warehouse?.Id;

		public ShipOrderViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<ShipOrderViewModel>(value);
		}

		protected override async Task InitData(object param)
		{
			// Reads ParentViewModel directly, so this throws if the parent was never set or has
			// been collected.
			var packingItems = await _shipOrderService.GetPackingItems(ParentViewModel.Id);
			Initialize(packingItems.Select(x => new ShipOrderPackingItemDto(x)));
			ViewMode = ViewMode.Edit;
		}

		protected override PackingItemBase CreateModel(FreightPackingDto freightPacking)
		{
			// New rows start with no quantity and a fresh Guid to tell them apart.
			return new ShipOrderPackingItemDto
			{
				FreightPacking = freightPacking,
				Qty = null,
				UniqueIdentifier = Guid.NewGuid()
			};
		}

		protected override void PushItemsToParent()
		{
			ParentViewModel.PackingItems = Items.Select(x => x.Model).Cast<ShipOrderPackingItemDto>().ToList();
			// Counts rows whose packing type is a pallet; three rows of which two are pallets give
			// 2.
			ParentViewModel.LtlNumOfPallets = Items.Count(item => item.FreightPacking.IsPallet);
		}

		protected override void SetOrderItemViewModel(PackingItemViewModel viewModel)
		{
			// First throws if no parent order item has that id.
			if (viewModel.Model.OrderItemId.HasValue)
				viewModel.OrderItem = ParentViewModel.ShipOrderItems.First(x => x.Id == viewModel.Model.OrderItemId);
		}

		protected override bool IsItemVisible(PackingItemViewModel vm)
		{
			if (!base.IsItemVisible(vm))
				return false;
			// Links the order item here when it has not been linked yet.
			if (vm.Model.OrderItemId.HasValue && vm.OrderItem == null)
				vm.OrderItem = ParentViewModel.ShipOrderItems.First(x => x.Id == vm.Model.OrderItemId);
			// Rows not tied to an order item stay visible once the base check passes.
			if (vm.OrderItem == null)
				return true;
			// Tied rows show only for Fulfilled or Verified items; an order item of another type
			// gives false and hides the row.
			return (vm.OrderItem as ShipOrderItemViewModel)?.Status == ShipOrderItemStatus.Fulfilled || (vm.OrderItem as ShipOrderItemViewModel)?.Status == ShipOrderItemStatus.Verified;
		}

		private void CreateTask()
		{
			var dialogResult = NavigationExplorer.ShowCreatePackingTaskDialog();
			// Cancelling the dialog leaves any earlier CreatePackingTask untouched.
			if (dialogResult.HasOutputResult<CreatePackingTaskDto>())
				ParentViewModel.Model.CreatePackingTask = dialogResult.GetOutputResult<CreatePackingTaskDto>();
		}

		private async void ResetPacking()
		{
			// Only a Yes answer sets the flag; No leaves it unchanged.
			if (await _msgDialog.ShowYesNoQuestion("Would you like to proceed with Packing Reset?", "Packing Reset"))
				ParentViewModel.Model.ResetPacking = true;
		}

	}
}
