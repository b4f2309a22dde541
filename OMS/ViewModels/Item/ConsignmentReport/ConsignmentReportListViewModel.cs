/*
 * Shared base for the item consignment report tabs. Each subclass lists ConsignmentReportDto rows
 * for one item and date range, and shows a quantity total and an amount total beside them. Before
 * every search, the filter is refilled from the parent view model's ItemId, DateFrom and DateTo,
 * so ParentViewModel has to be set before a search runs. After the rows load, both during
 * initialization and on each search, the subclass's UpdateTotal fills Total and TotalQty. A row's
 * name model can open its source transaction through the navigation helper.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.ConsignmentReport;
using OMS.Models.Shared.Item.Item.ConsignmentReport;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using MireDex.Client.Extensions;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Item.ConsignmentReport;

public abstract class ConsignmentReportListViewModel<TFilter> : ListViewModel<ConsignmentReportDto, TFilter,ConsignmentReportDto>
    where TFilter : ConsignmentReportFilterModel
{   
    /// <summary>
    /// Backing fields for TotalQty and Total. Only subclasses write them, from UpdateTotal.
    /// </summary>
    private decimal _totalQty;
    private decimal _total;
    protected readonly ITransactionNavigationHelper TransactionNavigationHelper;
    
    public ConsignmentReportListViewModel(
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ISearchService<ConsignmentReportDto, TFilter> consignmentReportService,
        ITransactionNavigationHelper transactionNavigationHelper
    )
        : base(viewParams, consignmentReportService, navigationManager,messenger) 
    {
        TransactionNavigationHelper = transactionNavigationHelper;
    }
    
    public DelegateCommand OpenLinkedDocumentCommand
    {
        get
        {
            return GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        }
    }

    /// <summary>
    /// Held as a weak reference so this list does not keep its parent alive. Target, and so
    /// ParentViewModel, becomes null once the parent is collected.
    /// </summary>
    private WeakReferenceEx<ConsignmentReportViewModel> _parentViewModel;
    public ConsignmentReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ConsignmentReportViewModel>(value);
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // The filter is refilled from the parent on every search, so a new item or date range
        // chosen in the parent takes effect on the next Search call.
        Filter.Ids = new List<long> { ParentViewModel.ItemId };
        Filter.CreatedFrom = ParentViewModel.DateFrom;
        Filter.CreatedTo = ParentViewModel.DateTo;
    }
    
    public decimal TotalQty
    {
        get => _totalQty;
        protected set => SetProperty(() => TotalQty, ref _totalQty, value);
    }

    public decimal Total
    {
        get => _total;
        protected set => SetProperty(() => Total, ref _total, value);
    }

    protected override IEnumerable<ConsignmentReportDto> MapSearchResultToItems(IEnumerable<ConsignmentReportDto> items)
    {
        // Rows and search results share the DTO type, so results pass through unchanged.
        return items;
    }

    public override async Task Search(bool forceLoader = false)
    {
        ApplySearchParams();
        // Totals are loaded only after the rows, and they use the filter that ApplySearchParams
        // just filled.
        await base.Search(forceLoader);
        await UpdateTotal();
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        await UpdateTotal();
        return true;
    }

    protected abstract Task UpdateTotal();

    private void OpenLinkedDocument(INameModel model)
    {
        // A null model, or a model whose Id is null, does nothing instead of navigating.
        if(model?.Id is null) return;
        
        TransactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }
}
