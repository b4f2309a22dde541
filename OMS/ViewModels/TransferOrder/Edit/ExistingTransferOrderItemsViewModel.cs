/*
 * Shows a list of transfer order status entries that was passed in through the view parameters,
 * and opens the selected entry as a transaction. Initialization reads the list under the
 * "InputModel" key and exposes it as Items. The open command receives one entry and hands its
 * business object type and id to the transaction navigation helper.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.TransferOrder.Edit;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.TransferOrder.Edit;

public class ExistingTransferOrderItemsViewModel : BaseViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private ObservableRangeCollection<TransferOrderStatusDto> _items;

    public ExistingTransferOrderItemsViewModel(
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(navigationManager, messenger, viewParams)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    /// <summary>
    /// The command takes a TransferOrderStatusDto as its parameter and routes it to OpenDocument.
    /// </summary>
    public DelegateCommand OpenDocumentCommand => GetCommand<DelegateCommand, TransferOrderStatusDto>(
        () => OpenDocumentCommand, OpenDocument);

    public ObservableRangeCollection<TransferOrderStatusDto> Items
    {
        get => _items;
        private set => _items = value;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        // If no list was passed, Items stays unset and initialization still returns true.
        if (ViewParams.HasValue<IList<TransferOrderStatusDto>>("InputModel"))
        {
            IList<TransferOrderStatusDto> list = ViewParams.Get<IList<TransferOrderStatusDto>>("InputModel");
            Items = new ObservableRangeCollection<TransferOrderStatusDto>(list);
        }

        return true;
    }

    private void OpenDocument(TransferOrderStatusDto obj)
    {
        // The business object type and the id together identify which transaction the helper
        // opens.
        _transactionNavigationHelper.OpenTransaction(obj.BusinessObjectType, obj.Id);
    }
}
