/*
 * Runs the delete side panel for an item receipt. InitData loads delete info for the given id,
 * gathers allowing and blocking documents that carry a warning, and publishes their warning texts
 * and the documents themselves before exposing the loaded info. DeleteCommand is enabled only once
 * info is loaded and no blocking documents remain. Delete asks Yes/No, calls the service with the
 * entered reason, and closes ParentViewModel, so that property must be set before deleting.
 * ClearDataInternal empties every displayed value.
 */
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.ItemReceipt;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.ItemReceipt.Edit.DetailedPanels
{
	public class DeleteItemReceiptPanelViewModel : DetailedPanelViewModel<long?>
	{
		private readonly ItemReceiptService _itemReceiptService;
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;
		private readonly MessageDialog _messageDialog;
		/// <summary>
		/// Held as a WeakReferenceEx; the ParentViewModel getter returns null when no parent was
		/// ever assigned.
		/// </summary>
		private WeakReferenceEx<ItemReceiptViewModel> _parentViewModel;
		private ItemReceiptDeleteInfo _itemReceiptDeleteInfo;
		private string _reason;
		private string _warningMessage;
		private string _warningOrders;

		public DeleteItemReceiptPanelViewModel(IValidationManager validationManager, ViewParams viewParams, 
			NavigationManager navigationManager, Messenger messenger, ItemReceiptService itemReceiptService,
			ITransactionNavigationHelper transactionNavigationHelper, MessageDialog messageDialog)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_itemReceiptService = itemReceiptService;
			_transactionNavigationHelper = transactionNavigationHelper;
			_messageDialog = messageDialog;
		}

		public DelegateCommand OpenRelatedDocumentCommand =>
			GetCommand<DelegateCommand, NameDto>(() => OpenRelatedDocumentCommand, OpenRelatedDocument);

		public SimpleAsyncDelegateCommand DeleteCommand =>
			GetAsyncCommand<SimpleAsyncDelegateCommand>(() =>DeleteCommand, Delete, CanDelete);

		public ItemReceiptViewModel ParentViewModel
		{
			get { return _parentViewModel?.Target; }
			set { _parentViewModel = new WeakReferenceEx<ItemReceiptViewModel>(value); }
		}

		public ItemReceiptDeleteInfo ItemReceiptDeleteInfo
		{
			get => _itemReceiptDeleteInfo;
			private set
			{
				_itemReceiptDeleteInfo = value;
				RaisePropertyChanged(() => ItemReceiptDeleteInfo);
			}
		}

		public string Reason
		{
			get => _reason;
			set
			{
				_reason = value;
				RaisePropertyChanged(() => Reason);
			}
		}

		public string WarningMessage
		{
			get => _warningMessage;
			private set
			{
				_warningMessage = value;
				RaisePropertyChanged(() => WarningMessage);
			}
		}

		public string WarningOrders
		{
			get => _warningOrders;
			private set
			{
				_warningOrders = value;
				RaisePropertyChanged(() => WarningOrders);
			}
		}


		/// <summary>
		/// A null id does nothing, so values from an earlier load stay in place.
		/// </summary>
		protected override async void InitData(long? id)
		{
			if (id != null)
			{
				Wait(true);

				var deleteInfo = await _itemReceiptService.LoadDeleteInfo(id.Value);

				Wait(false);
				// AllowingDocuments is read without a null check, while BlockingDocuments is added
				// only when present.
				var relatedDocuments =
					deleteInfo
						.AllowingDocuments
						.Where(x => !string.IsNullOrEmpty(x.WarningMessage))
						.ToList();
				if (deleteInfo.BlockingDocuments != null)
					relatedDocuments
						.AddRange(deleteInfo.BlockingDocuments.Where(x => !string.IsNullOrEmpty(x.WarningMessage)));
				// Warnings are de-duplicated separately. Two documents sharing one warning give
				// one line in WarningMessage but two lines in WarningOrders.
				relatedDocuments = relatedDocuments.Distinct().ToList();
				WarningMessage = string.Join("\r\n", relatedDocuments.Select(x => x.WarningMessage).Distinct().ToList());
				// Each document is turned into text by its own ToString.
				WarningOrders = string.Join("\r\n", relatedDocuments);
				// Assigned after both warning strings, so the info and its warnings are exposed
				// together.
				ItemReceiptDeleteInfo = deleteInfo;
			}
		}

		protected override void ClearDataInternal()
		{
			// Backing fields are reset without per-property notifications, and one
			// RaisePropertiesChanged call then refreshes them all.
			_itemReceiptDeleteInfo = null;
			_reason = null;
			_warningMessage = null;
			_warningOrders = null;
			RaisePropertiesChanged();
		}

		/// <summary>
		/// A null command parameter is ignored; otherwise the document opens by its business object
		/// type and id.
		/// </summary>
		private void OpenRelatedDocument(NameDto obj)
		{
			if (obj is null)
			{
				return;
			}

			_transactionNavigationHelper.OpenTransaction(obj.BusinessObjectType, obj.Id);
		}

		/// <summary>
		/// Nothing happens unless the answer is Yes. The call reads
		/// _itemReceiptDeleteInfo.Id.Value, so it relies on loaded info that has an id.
		/// </summary>
		private async Task Delete()
		{
			var resDialog = _messageDialog.Show(OMS.Resources.Dictionary.MessageDialogForObjectDeletingText,
				OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNo);

			if (resDialog == System.Windows.MessageBoxResult.Yes)
			{
				Wait(true);
				await _itemReceiptService.Delete(_itemReceiptDeleteInfo.Id.Value, Reason);
				ParentViewModel.Close();
				Wait(false);
			}
		}

		/// <summary>
		/// With BlockingDocuments null or empty this returns true; with one blocking document it
		/// returns false.
		/// </summary>
		private bool CanDelete()
		{
			return ItemReceiptDeleteInfo is not null && (ItemReceiptDeleteInfo.BlockingDocuments == null 
			                                          || ItemReceiptDeleteInfo.BlockingDocuments.Count == 0);
		}
	}
}
