/*
 * Shared base for print preview item rows over any model derived from the print preview item model
 * base. It exposes the model's name, description, quantity and receipt count, and keeps a weak
 * link to the parent preview. Its command opens the item's quick edit window and then awaits an
 * overridable refresh hook, which the case item overrides to reload its barcodes.
 */
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.ItemReceipt.PrintPreview;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.ItemReceipt.Edit.PrintPreview
{
	public class ItemReceiptPrintPreviewItemViewModel<T> : EditViewModel<T> where T : ItemReceiptPrintPreviewItemModelBase
	{
		private readonly NavigationExplorer _navigationExplorer;

		private WeakReferenceEx<ItemReceiptPrintPreviewViewModel> _parentViewModel;
		private bool _notNeedReceiptCount;

		public ItemReceiptPrintPreviewItemViewModel(
			IValidationManager validationManager,
			ViewParams viewParams, 
			NavigationManager navigationManager,
			Messenger messenger,
			NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
		{
			_navigationExplorer = navigationExplorer;
		}

		public ItemReceiptPrintPreviewViewModel ParentViewModel
		{
			// Null when no parent has been set.
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<ItemReceiptPrintPreviewViewModel>(value);
		}

		public SimpleAsyncDelegateCommand OpenBarcodesCommand
			=> GetAsyncCommand(() => OpenBarcodesCommand, OpenBarcodes);

		public string Name => Model.Name;

		public string Description => Model.Description;

		public decimal Qty => Model.Qty;

		public bool NotNeedReceiptCount
		{
			get => _notNeedReceiptCount;
			set => _notNeedReceiptCount = value;
		}
		
		/// <summary>Кол-во</summary>
		[NotNegativeRule]
		public int? ReceiptCount { get => Model.ReceiptCount; set => SetProperty(() => ReceiptCount, () => Model.ReceiptCount, Model, value); }

		public bool PrintReceipt => Model.PrintReceipt;

		/// <summary>
		/// Hook with no base behavior; the case item overrides it to derive its barcode flag from
		/// PrintReceipt.
		/// </summary>
		protected virtual void PrintReceiptAdditionalAction()
		{
		}

		/// <summary>
		/// Runs after the quick edit window closes; the base has nothing to refresh.
		/// </summary>
		protected virtual Task RefreshAfterCloseBarcodes()
		{
			return Task.CompletedTask;
		}
		
		private async Task OpenBarcodes()
		{
			// The item id is put into the view parameters before the window is shown, so the
			// window opens on this item.
			ViewParams[ViewKeys.Id] = Model.ItemId;
			_navigationExplorer.ShowQuickItemEdit();
			// The window is modal, so this runs once it is closed, after any barcode edits.
			await RefreshAfterCloseBarcodes();
		}
	}
}
