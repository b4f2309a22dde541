/*
 * Shows, in a dialog, the journal entry items of one type that belong to a single invoice. View
 * parameters supply the invoice id and the entry type, which is passed as a long and cast to
 * JournalEntryType. Initialization loads the invoice only when an id was given, filters its items
 * by type and builds a grid view model from the dependency container around them. Destroying the
 * dialog destroys each item view model first, then the grid.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.JournalEntry;
using OMS.Remote.Services.Invoice;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Utils;
using ViewParamName = OMS.Utils.ViewParamsDefaultKeys;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Invoice.JournalEntry;
using MireDex.Client.Utils;
using OMS.Core.Managers;

namespace OMS.ViewModels.JournalEntry;

public class InvoiceJournalEntryDialogViewModel : EditViewModel
{
    private readonly InvoiceService _invoiceService;
    private readonly SyncEntityManager _syncEntityManager;
    
    /// <summary>
    /// Null until an invoice loads; it stays null when no id was passed or the invoice was not
    /// found.
    /// </summary>
    private JournalEntryGridViewModel _journalEntryGridViewModel;

    private long? _invoiceId;
    /// <summary>
    /// Keeps the enum's default value when no InputParameter is given, and items are then filtered
    /// by that value.
    /// </summary>
    private JournalEntryType _journalEntryType;

    public InvoiceJournalEntryDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        InvoiceService invoiceService,
        SyncEntityManager syncEntityManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _invoiceService = invoiceService;
        _syncEntityManager = syncEntityManager;
    }

    public JournalEntryGridViewModel JournalEntryGridViewModel => _journalEntryGridViewModel;

    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<long>(ViewParamName.Id))
        {
            _invoiceId = ViewParams.Get<long>(ViewParamName.Id);
        }

        if (ViewParams.HasValue<long?>(ViewParamName.InputParameter))
        {
            var journalEntryType = ViewParams.Get<long?>(ViewParamName.InputParameter);
            // The number is cast to the enum by value, with no check that it names a defined
            // member.
            _journalEntryType = (JournalEntryType)journalEntryType.Value;
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        if (_invoiceId.HasValue)
        {
            await LoadJournalEntryData();
        }

        return true;
    }

    private async Task LoadJournalEntryData()
    {
        var invoice = await _invoiceService.Get(_invoiceId.Value);

        // A missing invoice ends loading quietly; the dialog initializes with no grid.
        if (invoice == null)
        {
            return;
        }

        // The grid title is fixed; the bill-to name stands in as the customer name shown.
        _journalEntryGridViewModel = await CreateGridViewModel(
            invoice.InvoiceJournalEntryItems.Where(x => x.Type == _journalEntryType),
            "Journal Entry",
            invoice.BillToName);
    }

    private async Task<JournalEntryGridViewModel> CreateGridViewModel(
        IEnumerable<JournalEntryItemDto> items,
        string title, string customerName)
    {
        // The grid is initialized before its items are assigned, so the empty list its
        // initialization creates is then replaced by the invoice items.
        var gridViewModel = DependencyLocatorBase.DependencyContainer.Resolve<JournalEntryGridViewModel>();
        gridViewModel.Title = title;
        gridViewModel.CustomerName = customerName;

        if (!gridViewModel.IsInitialized)
        {
            await gridViewModel.Initialize();
        }

        var gridItems = new ObservableRangeCollection<JournalEntryItemViewModel>();
        
        // Each item is wrapped in its own newly resolved item view model, which this dialog owns
        // and destroys.
        foreach (var item in items)
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<JournalEntryItemViewModel>();
            viewModel.Model = item;
            gridItems.Add(viewModel);
        }
        
        gridViewModel.JournalEntryItems = gridItems;
        return gridViewModel;
    }

    protected override void DestroyInternal()
    {
        // Items are destroyed before the grid that holds them, and the field is then cleared so a
        // second destroy skips this block.
        base.DestroyInternal();

        if (_journalEntryGridViewModel != null)
        {
            if (_journalEntryGridViewModel.JournalEntryItems != null)
            {
                foreach (var item in _journalEntryGridViewModel.JournalEntryItems)
                {
                    item?.Destroy();
                }
            }
            _journalEntryGridViewModel.Destroy();
            _journalEntryGridViewModel = null;
        }
    }
}
