/*
 * Detail panel that lists invoice lines for a set of items, split into lines of the current
 * customer and lines of other customers. InitData expects a RelatedInvoiceItemModel, fetches the
 * lines through ItemService and partitions them by customer id; ClearDataInternal empties both
 * lists, and OpenInvoiceCommand opens an invoice by id.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Item.Item;
using System.Collections.ObjectModel;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Invoice
{
	public class RelatedInvoiceItemsViewModel : DetailedPanelViewModel
	{
		private readonly ItemService _itemService;
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;
		private ObservableCollection<ItemInvoiceDto> _invoiceItems;
		private ObservableCollection<ItemInvoiceDto> _currentCustomerInvoiceItems;

		public RelatedInvoiceItemsViewModel(IValidationManager validationManager,
			NavigationManager navigationManager,
			ViewParams viewParams,
			Messenger messenger,
			ItemService itemService,
			ITransactionNavigationHelper transactionNavigationHelper)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_itemService = itemService;
			_transactionNavigationHelper = transactionNavigationHelper;
		}

		public DelegateCommand OpenInvoiceCommand => GetCommand<long?>(() => OpenInvoiceCommand, OpenInvoice);

		public ObservableCollection<ItemInvoiceDto> InvoiceItems { get => _invoiceItems; set => _invoiceItems = value; }
		public ObservableCollection<ItemInvoiceDto> CurrentCustomerInvoiceItems { get => _currentCustomerInvoiceItems; set => _currentCustomerInvoiceItems = value; }

		protected override async Task InitData(object param)
		{
			// A null parameter returns early and leaves both lists as they were.
			if (param == null)
			{
				return;
			}

			// Any other parameter type makes this cast throw.
			var model = (RelatedInvoiceItemModel)param;
			var items = await _itemService.GetInvoiceItems(model.ItemIds);
			// The two filters are exact opposites, so each fetched line lands in exactly one list.
			InvoiceItems = new ObservableCollection<ItemInvoiceDto>(items.Where(x => x.CustomerId != model.Customer?.Id));
			CurrentCustomerInvoiceItems = new ObservableCollection<ItemInvoiceDto>(items.Where(x => x.CustomerId == model.Customer?.Id));
		}

		protected override void ClearDataInternal()
		{
			InvoiceItems = null;
			CurrentCustomerInvoiceItems = null;

			RaisePropertyChanged();
		}

		/// <summary>
		/// The id, null included, is passed straight to the navigation helper.
		/// </summary>
		private void OpenInvoice(long? id) => _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, id);
	}

	/// <summary>
	/// Parameter object passed to InitData: the item ids to look up and the customer whose lines
	/// are listed separately.
	/// </summary>
	public class RelatedInvoiceItemModel
	{
		public IList<long> ItemIds { get; set; }
		public CustomerShortDto Customer { get; set; }
	}
}
