/*
 * Row view model for an order related to the item receipt. It shows the purchase order, sale
 * order, received quantity and note, and holds a receipt count to print. Its command opens the
 * clicked order in the matching dialog. The parent preview is held only through a weak reference.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.ItemReceipt.LabelInfo;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Base;
using MireDex.Client.Utils;

namespace OMS.ViewModels.ItemReceipt.Edit.PrintPreview
{
	public class ItemReceiptPrintPreviewOrderItemViewModel : EditViewModel<ItemReceiptRelatedOrdersPrintInfo>
	{
		private readonly NavigationExplorer _navigationExplorer;

		private WeakReferenceEx<ItemReceiptPrintPreviewViewModel> _parentViewModel;
		private bool _notNeedReceiptCount;

		public ItemReceiptPrintPreviewOrderItemViewModel(
			IValidationManager validationManager,
			ViewParams viewParams, 
			NavigationManager navigationManager,
			Messenger messenger,
			NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
		{
			_navigationExplorer = navigationExplorer;
		}

		public DelegateCommand OpenTransactionCommand
			=> GetCommand<DelegateCommand, NameDto>(() => OpenTransactionCommand, OpenTransaction);
		
		public ItemReceiptPrintPreviewViewModel ParentViewModel
		{
			// Null when no parent has been set.
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<ItemReceiptPrintPreviewViewModel>(value);
		}

		public NameDto PurchaseOrder => Model.PurchaseOrder;

		public NameDto SaleOrder => Model.SaleOrder;

		public bool NotNeedReceiptCount => _notNeedReceiptCount;
		
		public decimal? ReceivedQty => Model.ReceivedQty;
		
		/// <summary>Кол-во</summary>
		[NotNegativeRule]
		public int? ReceiptCount { get => Model.ReceiptCount; set => SetProperty(() => ReceiptCount, () => Model.ReceiptCount, Model, value); }
		
		/// <summary>Примечание</summary>
		public string? Note => Model.Note;
		
		/// <summary>
		/// Writes straight to the model, unlike ReceiptCount, which goes through SetProperty.
		/// </summary>
		public bool PrintReceipt { get => Model.PrintReceipt; set => Model.PrintReceipt = value; }


		private void OpenTransaction(NameDto model)
		{
			// Branches on the order's type. A sale order id goes in under ViewKeys.Id. A purchase
			// order id goes in under ViewKeys.InputParameter, and false is passed to the dialog.
			// Any other type does nothing.
			if (model.BusinessObjectType == BusinessObjectType.SaleOrder)
			{
				ViewParams[ViewKeys.Id] = model.Id;
				_navigationExplorer.ShowSaleOrderDialog();
			}
			else if (model.BusinessObjectType == BusinessObjectType.PurchaseOrder)
			{
				// The purchase order dialog is given its id under a different key than the sale
				// order dialog.
				ViewParams[ViewKeys.InputParameter] = model.Id;
				_navigationExplorer.ShowPurchaseOrderDialog(false);
			}
		}
	}
}
