/*
 * Row view model for a case label tied to a ship order. It shows the ship and sale orders, whether
 * to print the label and how many copies. A cleared print count is stored as 0, since the setter
 * passes value.GetValueOrDefault(). Its command opens the clicked ship or sale order in its
 * dialog, and both pass the id under ViewKeys.Id.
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
	public class ItemReceiptPrintPreviewShipOrderCaseItemViewModel : EditViewModel<ItemReceiptShipOrderCaseLabelPrintInfo>
	{
		private readonly NavigationExplorer _navigationExplorer;

		private WeakReferenceEx<ItemReceiptPrintPreviewViewModel> _parentViewModel;
		private bool _notNeedPrintCount;

		public ItemReceiptPrintPreviewShipOrderCaseItemViewModel(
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
			get => _parentViewModel?.Target;
			// Null when no parent has been set.
			set => _parentViewModel = new WeakReferenceEx<ItemReceiptPrintPreviewViewModel>(value);
		}

		public NameDto ShipOrder => Model.ShipOrder;

		public NameDto SaleOrder => Model.SaleOrder;

		public bool NotNeedPrintCount => _notNeedPrintCount;
		
		/// <summary>Кол-во</summary>
		[NotNegativeRule]
		public int? PrintCount { get => Model.PrintCount; set => SetProperty(() => PrintCount, () => Model.PrintCount, Model, value.GetValueOrDefault()); }
		
		/// <summary>
		/// Writes straight to the model without going through SetProperty.
		/// </summary>
		public bool PrintLabel { get => Model.PrintLabel; set => Model.PrintLabel = value; }


		private void OpenTransaction(NameDto model)
		{
			// Types other than sale order and ship order are ignored.
			if (model.BusinessObjectType == BusinessObjectType.SaleOrder)
			{
				ViewParams[ViewKeys.Id] = model.Id;
				_navigationExplorer.ShowSaleOrderDialog();
			}
			else if (model.BusinessObjectType == BusinessObjectType.ShipOrder)
			{
				ViewParams[ViewKeys.Id] = model.Id;
				_navigationExplorer.ShowShipOrderDialog();
			}
		}
	}
}
