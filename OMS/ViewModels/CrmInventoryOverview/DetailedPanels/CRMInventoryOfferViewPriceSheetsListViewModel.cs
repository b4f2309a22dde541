/*
 * Loads price sheet entries for inventory offers and shows each as a row with its date, customer,
 * linked orders and attached files. On every refresh the list view model calls the CRM inventory
 * service with Filter and wraps each returned dto in a newly resolved row view model, plus one
 * AttachFileViewModel per file. Initialization runs a refresh, so Filter should be set before
 * Initialize; with no Filter the refresh returns and Items stays as it was. Rows open their linked
 * orders through the transaction navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Remote.Services.Crm;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared;
using OMS.Models.Shared.Storage;

namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels;

/// <summary>
/// One row of the price sheet list; the list sets Files first and Model second.
/// </summary>
public class CRMInventoryOfferViewPriceSheetsListItemViewModel : NotificationObject
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    public CRMInventoryOfferViewPriceSheetsListItemViewModel(ITransactionNavigationHelper transactionNavigationHelper)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    /// <summary>
    /// Opens the clicked entry from Orders by its business object type and id; a null parameter is
    /// ignored.
    /// </summary>
    public DelegateCommand OpenLinkedOrderCommand => GetCommand<INameModel>(() => OpenLinkedOrderCommand, OpenLinkedOrder);

    /// <summary>
    /// Replacing Model raises no change notifications, so the read-only display properties show the
    /// dto that is present when the view binds.
    /// </summary>
    public CRMInventoryOfferViewPriceSheetsListItemDto Model { get; set; }

    /// <summary>
    /// <see cref="CRMInventoryOfferViewPriceSheetsListItemDto.InventoryOfferGroupId" />
    /// </summary>
    public Guid OpportunityGroupId => Model.InventoryOfferGroupId;

    /// <summary>
    /// <see cref="CRMInventoryOfferViewPriceSheetsListItemDto.Date" />
    /// </summary>
    public DateTime? Date => Model?.Date;

    /// <summary>
    /// <see cref="CRMInventoryOfferViewPriceSheetsListItemDto.CustomerName" />
    /// </summary>
    public string Customer => Model?.CustomerName;

    /// <summary>
    /// <see cref="CRMInventoryOfferViewPriceSheetsListItemDto.Orders" />
    /// </summary>
    public IList<NameDto> Orders => Model?.Orders;

    private ObservableCollection<AttachFileViewModel> _files;

    /// <summary>
    /// <see cref="CRMInventoryOfferViewPriceSheetsListItemDto.Files" />
    /// </summary>
    public ObservableCollection<AttachFileViewModel> Files
    {
        get { return _files; }
        set
        {
            _files = value;
            RaisePropertyChanged(() => Files);
        }
    }

    private void OpenLinkedOrder(INameModel model)
    {
        if (model == null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }
}

/// <summary>
/// Holds the rows for the current Filter; Items is replaced as a whole on each refresh.
/// </summary>
public class CRMInventoryOfferViewPriceSheetsListViewModel : BaseViewModel
{
    private readonly CRMInventoryService _crmInventoryService;

    public CRMInventoryOfferViewPriceSheetsListViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, CRMInventoryService crmInventoryService) : base(
        navigationManager, messenger, viewParams)
    {
        _crmInventoryService = crmInventoryService;
    }

    public CRMInventoryOfferLoadPriceSheetInfosModel Filter { get; set; }

    private ObservableCollection<CRMInventoryOfferViewPriceSheetsListItemViewModel> _items;

    /// <summary>
    /// List of price sheet items.
    /// </summary>
    public ObservableCollection<CRMInventoryOfferViewPriceSheetsListItemViewModel> Items
    {
        get { return _items; }
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        // Without a filter there is nothing to query, so the current Items are kept.
        if (Filter is null)
            return;
        var dtos = await _crmInventoryService.LoadViewPriceSheetItems(Filter);
        List<CRMInventoryOfferViewPriceSheetsListItemViewModel> vms = [];
        foreach (var dto in dtos)
        {
            // Each dto gets its own newly resolved row view model.
            var vm = DependencyLocatorBase.Resolve<CRMInventoryOfferViewPriceSheetsListItemViewModel>();
            // Each file becomes an initialized AttachFileViewModel whose parent is this list, not
            // the row; a null file list gives an empty collection, so Files is never null.
            vm.Files = dto.Files
                ?.Select(@file =>
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<AttachFileViewModel>();
                    vm.Initialize();
                    vm.ParentViewModel = this;
                    vm.Model = @file;
                    return vm;
                })
                .ToList() is { } files
                ? new ObservableCollection<AttachFileViewModel>(files)
                : [];
            vm.Model = dto;

            vms.Add(vm);
        }

        // Rows are gathered first so Items changes once per refresh rather than once per row.
        Items = new ObservableCollection<CRMInventoryOfferViewPriceSheetsListItemViewModel>(vms);
    }

    /// <summary>
    /// Runs the base initialization, then loads the rows once, and reports success whatever the
    /// load returned.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        await RefreshData();

        return true;
    }
}
