/*
 * Backs a panel for one shipping allocation whose model arrives in ViewParams under
 * "InputParameter". On load it fetches the objects connected to that allocation, and from that
 * list a purchase order or sale order can be opened in its dialog. Saving places the chosen
 * CloseDropshipType under "OutputParameter" for the caller before the base save runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.ItemShippingOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.ItemShippingOrder.Edit
{
	public class ShippingAllocationPanelViewModel : DetailedPanelViewModel<ShippingAlocationModel>
	{
		private readonly NavigationExplorer _navigationExplorer;
		private readonly ItemShippingOrderService _itemShippingOrderService;
		private IList<ConnectedObjectDto> _connectedObjects;
		
		public ShippingAllocationPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationExplorer navigationExplorer, 
			Messenger messenger, ItemShippingOrderService itemShippingOrderService, NavigationManager navigationManager)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_itemShippingOrderService = itemShippingOrderService;
			_navigationExplorer = navigationExplorer;
		}

		#region Commands

		public DelegateCommand OpenConnectedObjectCommand => GetCommand<DelegateCommand, ConnectedObjectDto>
				(() => OpenConnectedObjectCommand, OpenConnectedObject);

		#endregion

		#region DelegateCommand metods
		private void OpenConnectedObject(ConnectedObjectDto model)
		{
			// Types other than purchase and sale orders are ignored.
			if (model == null)
				return;
			if (model.Type == BusinessObjectType.PurchaseOrder)
			{
				// The purchase order dialog reads its id from "InputParameter", the same slot
				// InitData read this panel's model from, while the sale order dialog reads "Id".
				ViewParams["InputParameter"] = model.Id;
				_navigationExplorer.ShowPurchaseOrderDialog();
			}
			else if (model.Type == BusinessObjectType.SaleOrder)
			{
				ViewParams["Id"] = model.Id;
				_navigationExplorer.ShowSaleOrderDialog();
			}
		}

		#endregion

		#region Properties

		public IList<ConnectedObjectDto> ConnectedObjects
		{
			get => _connectedObjects;
			private set => SetProperty(ref _connectedObjects, value);
		}

		public CloseDropshipType CloseDropshipType  => Model.CloseDropshipType;

		#endregion

		#region Overrides

		protected override void ClearDataInternal()
		{
			// Clearing drops the loaded connections so they are not shown against the next model.
			ConnectedObjects = null;
		}

		protected override async Task InitData(object param)
		{
			Model = ViewParams.Get<ShippingAlocationModel>("InputParameter");
			// Requires the input model to carry an Id; the result is copied into a list before it
			// is assigned.
			var connectedObjects = await _itemShippingOrderService.LoadConnectedObjects(Model.Id.Value);
			ConnectedObjects = connectedObjects.ToList();
		}

		protected override Task Save()
		{
			// The output is written before base.Save so it is already in place when the save
			// proceeds.
			ViewParams["OutputParameter"] = CloseDropshipType;
			return base.Save();
		}

		#endregion
	}
}
