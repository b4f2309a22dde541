/*
 * Row view model for one carton item in the print preview. It adds the model's ship order choices
 * and the chosen ship order to the shared print preview item behavior of its base class.
 */
using System.Collections.Generic;
using OMS.Domain.Models.ItemReceipt.PrintPreview;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Navigation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.ItemReceipt.Edit.PrintPreview
{
	public class ItemReceiptPrintPreviewCartonItemViewModel : ItemReceiptPrintPreviewItemViewModel<ItemReceiptPrintPreviewCartonItemModel>
	{
		public ItemReceiptPrintPreviewCartonItemViewModel(
			IValidationManager validationManager, 
			ViewParams viewParams, 
			NavigationManager navigationManager,
			Messenger messenger,
			NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger, navigationExplorer)
		{
		}

		public IList<NameDto> ShipOrders => Model.ShipOrders;
		
		/// <summary>
		/// Validation requires a ship order on every carton row.
		/// </summary>
		[RequiredRule]
		public NameDto ShipOrder => Model.ShipOrder;
	}
}
