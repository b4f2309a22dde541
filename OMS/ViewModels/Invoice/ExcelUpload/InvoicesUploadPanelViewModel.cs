/*
 * Lists invoice rows read from an Excel upload and lets the user filter them by item name, delete
 * selected rows and bulk-create invoices. InitData takes the parsed rows, keeps one row per item
 * name and wraps them in a filterable collection view. Creating invoices puts a new action
 * identifier and the mapped error-free rows into ViewParams, opens the bulk save dialog, then
 * reads the action status, cancelling the action unless its first status reports completion. The
 * SelectAll flag tracks whether every row visible through the filter is selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Newtonsoft.Json;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Invoice.ExcelUpload;

public class InvoicesUploadPanelViewModel : DetailedPanelViewModel
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly InvoiceMapper _invoiceMapper;

    private bool _selectAll;
    private string _nameFilter;

    private ObservableCollection<InvoiceInfoModel> _items;

    private ICollectionView _itemsView;

    public InvoicesUploadPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        NavigationExplorer navigationExplorer, OrderBulkActionStatusService orderBulkActionStatusService, InvoiceMapper invoiceMapper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _invoiceMapper = invoiceMapper;
    }

    /// <summary>
    /// Enabled only once InitData has built the row collection.
    /// </summary>
    public AsyncDelegateCommand<object> CreateItemsCommand => GetAsyncCommand(() => CreateItemsCommand, CreateItems, CanCreateItems);

    public AsyncDelegateCommand<object> UploadItemsCommand => GetAsyncCommand(() => UploadItemsCommand, UploadItems);

    public DelegateCommand DeleteItemsCommand => GetCommand(() => DeleteItemsCommand, DeleteItem, CanDeleteItem);

    public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () => NameFilter = null);

    public bool SelectAll => _selectAll;

    public string NameFilter
    {
        get => _nameFilter;
        set
        {
            _nameFilter = value;
            RaisePropertyChanged(() => NameFilter);
            // Before InitData runs there is no view, so the filter value is just stored.
            if (ItemsView != null)
            {
                RefreshFilter();
            }
        }
    }

    public ObservableCollection<InvoiceInfoModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public ICollectionView ItemsView
    {
        get => _itemsView;
        set
        {
            _itemsView = value;
            RaisePropertyChanged(() => ItemsView);
        }
    }

    protected Guid ActionIdentifier { get; set; }

    protected override async Task InitData(object param)
    {
        InitItems((IList<InvoiceInfoModel>)param);
    }

    protected override void ClearDataInternal()
    {
        Items = null;
        ItemsView = null;
        // Written to the field, so clearing raises no change notification and triggers no refresh.
        _nameFilter = null;
    }

    private void InitItems(IList<InvoiceInfoModel> models)
    {
        // Keeps the first row for each item name: rows named A, A, B leave rows 1 and 3; rows
        // without a name collapse into one.
        var groupedModels = models.GroupBy(x => x.ItemName).Select(x => x.First());

        Items = new ObservableRangeCollection<InvoiceInfoModel>();
        Items.AddRange(groupedModels);

        // Filtering goes through the collection's default view, so every binding that uses that
        // view sees the same filter.
        ItemsView = CollectionViewSource.GetDefaultView(Items);
        ItemsView.Filter = FilterItems;
    }

    private bool CanCreateItems(object obj)
    {
        return Items != null;
    }

    private bool FilterItems(object obj)
    {
        var valid = true;

        if (obj is InvoiceInfoModel model && !string.IsNullOrWhiteSpace(NameFilter))
        {
            // Case-insensitive substring match, so filter "box" shows "Shoe Box"; a row without a
            // name is hidden while a filter is set.
            valid = model.ItemName?.IndexOf(NameFilter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        return valid;
    }

    private void RefreshFilter()
    {
        ItemsView.Refresh();
        CheckAllSelection();
    }

    public void CheckAllSelection()
    {
        // Only visible rows count, and an empty view yields true because All is true on no
        // elements.
        _selectAll = ItemsView.OfType<InvoiceInfoModel>().All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
    }

    private async Task<bool> UploadItems(object obj)
    {
        return true;
    }

    private async Task<bool> CreateItems(object obj)
    {
        ActionIdentifier = Guid.NewGuid();
        ViewParams["InputParameter"] = ActionIdentifier;
        // The bulk save reads the rows to create under "InputModel": those the server found sound.
        ViewParams["InputModel"] = Items.Where(x => !x.Error).Select(_invoiceMapper.Map).ToList();

        _navigationExplorer.ShowBulkSaveInvoicesDialog();

        // The status is read only after the dialog call returns; a missing first status counts as
        // not completed and leads to cancellation.
        var statuses = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);
        var firstResult = statuses.FirstOrDefault();

        if (!(firstResult?.IsCompleted ?? false))
        {
            await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
        }

        if (!string.IsNullOrEmpty(firstResult?.ResultJson))
        {
            // An empty id list returns at once; otherwise the filter is re-applied and the
            // select-all state recomputed.
            var orderIds = JsonConvert.DeserializeObject<List<long>>(firstResult.ResultJson);
            if (orderIds == null || !orderIds.Any())
            {
                return true;
            }

            RefreshFilter();
        }

        return true;
    }

    private bool CanDeleteItem()
    {
        return Items?.Any(x => x.Selected) ?? false;
    }

    private void DeleteItem()
    {
        // Selected rows are copied to a list first, because removing from Items while enumerating
        // the query over it would throw.
        foreach (var itemModel in Items.Where(x => x.Selected).ToList())
        {
            Items.Remove(itemModel);
        }

        ItemsView.Refresh();
        // Re-evaluates command states so delete disables once no selected rows remain.
        this.RaiseCanExecuteChanged();
    }
}
