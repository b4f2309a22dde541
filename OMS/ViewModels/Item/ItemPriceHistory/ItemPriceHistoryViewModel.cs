/*
 * Loads the invoice history of an item for a customer request and splits it into the requested
 * customer's invoices and everyone else's. The request arrives as the param of InitData; both
 * lists are replaced together and announced with change notifications, and any other param leaves
 * them as they were. OpenInvoice opens a chosen invoice through the transaction navigation helper.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item.ItemPriceHistory;

public class ItemPriceHistoryViewModel : DetailedPanelViewModel
{
    private CustomerItemInvoiceRequestModel _inputModel;
    private readonly ItemService _itemService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private ObservableCollection<ItemInvoiceDto> _invoiceItems;
    private ObservableCollection<ItemInvoiceDto> _currentCustomerInvoiceItems;

    public ItemPriceHistoryViewModel(IValidationManager validationManager, ViewParams viewParams, Utils.Helpers.Messenger.Messenger messenger, ItemService itemService, NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public DelegateCommand OpenInvoiceCommand => GetCommand<DelegateCommand, long?>(() => OpenInvoiceCommand, OpenInvoice);

    public ObservableCollection<ItemInvoiceDto> InvoiceItems => _invoiceItems;

    public ObservableCollection<ItemInvoiceDto> CurrentCustomerInvoiceItems => _currentCustomerInvoiceItems;

    /// <summary>
    /// Inits the data.
    /// </summary>
    /// <param name="param">The param.</param>
    /// <returns>
    /// Task
    /// </returns>
    protected override async Task InitData(object param)
    {
        // Any other param type, including null, leaves both lists and the stored request
        // unchanged.
        if (param is CustomerItemInvoiceRequestModel priceHistoryModel)
        {
            // price history model
            _inputModel = priceHistoryModel;

            // Both lists come from this single fetch: invoices for customers 5, 5 and 7, with
            // CustomerId 5 in the request, give 2 current-customer invoices and 1 other.
            _invoiceItems = (await _itemService.GetTransactionHistory(_inputModel)).ToObservableRangeCollection();
            // This list holds the invoices of the customer in the request.
            _currentCustomerInvoiceItems = _invoiceItems
                .Where(x => x.CustomerId == _inputModel?.CustomerId)
                .ToObservableRangeCollection();
            RaisePropertyChanged(()=>CurrentCustomerInvoiceItems);

            // The loaded list is filtered before it is replaced, so InvoiceItems ends up holding
            // only the invoices of other customers.
            _invoiceItems = _invoiceItems
                .Where(x => x.CustomerId != _inputModel?.CustomerId)
                .ToObservableRangeCollection();
            RaisePropertyChanged(() => InvoiceItems);
        }
    }

    /// <summary>
    /// A null invoice id does nothing; ownerId and parentId are always passed as null.
    /// </summary>
    private void OpenInvoice(long? id)
    {
        if (!id.HasValue)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice,
            id,
            ownerId: null,
            parentId: null);
    }

    /// <summary>
    /// Clears the data
    /// </summary>
    protected override void ClearDataInternal()
    {
    }
}
