/*
 * Builds a dialog that creates a vendor credit from the customer credit of a sale order return.
 * InitBySaleOrderId must run first: it loads the customer credit, picks a starting vendor for
 * drop-ship credits, builds Model and one item view model per credited order item, and loads every
 * label. Saving copies each item's model into Model.Items, sends the whole model to the vendor
 * credit service, closes the dialog and, on success, shows a notification. Vendor and warehouse
 * lookups are paged name searches that replace their list on the first page and append on later
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.VendorCredit.Create;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using Locator = OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CreateVendorCreditDialog;

public class PointOfSaleCreateVendorCreditDialogViewModel
    : EditViewModel<CreateVendorCreditByCustomerCreditModel>
{
    #region Fields
    private readonly CustomerCreditService _customerCreditService;
    private readonly VendorService _vendorService;
    private readonly WarehouseService _warehouseService;
    private readonly VendorCreditService _vendorCreditService;
    private readonly Remote.Services.Dictionaries.LabelService _labelService;
    private readonly OMS.Core.Providers.CompanySettingsProvider _companySettingsProvider;
    private readonly OMS.ViewModels.Core.Helpers.SendNotificationManager _sendNotificationManager;

    /// <summary>
    /// Backing lists for the search pickers; the setters raise no notification, so the search
    /// methods raise it after replacing a list.
    /// </summary>
    private ObservableRangeCollection<OMS.Models.Shared.Vendor.VendorListDto> _vendors;
    private ObservableRangeCollection<OMS.Models.Shared.Base.NameDto> _warehouses;
    private ObservableRangeCollection<OMS.Models.Shared.Base.NameDto> _labels;
    #endregion

    #region Constructors
    public PointOfSaleCreateVendorCreditDialogViewModel(
        IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, CustomerCreditService customerCreditService, VendorService vendorService,
        WarehouseService warehouseService, VendorCreditService vendorCreditService, Remote.Services.Dictionaries.LabelService labelService,
        OMS.Core.Providers.CompanySettingsProvider companySettingsProvider,
        OMS.ViewModels.Core.Helpers.SendNotificationManager sendNotificationManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _sendNotificationManager = sendNotificationManager;
        _customerCreditService = customerCreditService;
        _vendorService = vendorService;
        _warehouseService = warehouseService;
        _vendorCreditService = vendorCreditService;
        _labelService = labelService;
        _companySettingsProvider = companySettingsProvider;
    }
    #endregion

    #region Commands
    /// <summary>
    /// Enabled only while CanSaveDialog returns true.
    /// </summary>
    public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand =>
        GetAsyncCommand(() => SaveDialogCommand, SaveDialogAsync, CanSaveDialog);

    public DelegateCommand CancelDialogCommand =>
        GetCommand(() => CancelDialogCommand, CancelDialog);

    public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
    #endregion

    #region Properties
    public IList<PointOfSaleCreateVendorCreditItemDialogViewModel> Items { get; set; }

    public ObservableRangeCollection<OMS.Models.Shared.Vendor.VendorListDto> Vendors
    {
        get => _vendors;
        set => _vendors = value;
    }

    /// <summary>
    /// Reads and writes Model.Vendor directly, so the chosen vendor is what gets sent on save.
    /// </summary>
    [RequiredRule]
    public OMS.Models.Shared.Vendor.VendorListDto Vendor { get => Model.Vendor; set => SetProperty(() => Vendor, () => Model.Vendor, Model, value); }

    public ObservableRangeCollection<OMS.Models.Shared.Base.NameDto> Warehouses
    {
        get => _warehouses;
        set => _warehouses = value;
    }

    /// <summary>
    /// Mirrors Model.Warehouse, which is set from the customer credit in InitBySaleOrderId.
    /// </summary>
    public OMS.Models.Shared.Base.NameDto Warehouse => Model.Warehouse;

    public ObservableRangeCollection<OMS.Models.Shared.Base.NameDto> Labels
    {
        get => _labels;
        set => _labels = value;
    }
    #endregion

    #region Methods

    /// <summary>
    /// If no customer credit is found, Model and Items are left as they were, but labels are still
    /// loaded.
    /// </summary>
    public async Task InitBySaleOrderId(long saleOrderId)
    {
        var customerCredit = await _customerCreditService.LoadBySaleOrderReturn(saleOrderId);

        if (customerCredit is not null)
        {
            OMS.Models.Shared.Vendor.VendorListDto vendor = null;

            // A starting vendor is chosen only for drop-ship credits: a warehouse with
            // OverrideDropShipVendor supplies its DropShipVendor; otherwise the company's
            // DefaultDropShipVendorId is loaded, if it is set. With no override and no default,
            // vendor stays null and must be picked in the dialog.
            if (customerCredit.BasedOnDropShipOrder)
            {
                WarehouseDto warehouse = null;

                if (customerCredit.Warehouse is not null)
                {
                    // Id!.Value throws InvalidOperationException if the warehouse reference has no
                    // Id.
                    warehouse = await _warehouseService.Get(customerCredit.Warehouse.Id!.Value);

                    if (warehouse.OverrideDropShipVendor)
                    {
                        vendor = warehouse.DropShipVendor;
                    }
                }

                // Covers both a credit without a warehouse and a warehouse that does not override,
                // so the company default applies in either case.
                if (warehouse is null || warehouse.OverrideDropShipVendor == false)
                {
                    var companySettings = await _companySettingsProvider.Get();
                    if (companySettings.DefaultDropShipVendorId.HasValue)
                    {
                        vendor = await _vendorService.LoadById(companySettings.DefaultDropShipVendorId.Value);
                    }
                }
            }

            // Model is replaced as a whole, so any earlier edits bound to the previous Model are
            // dropped.
            Model = new CreateVendorCreditByCustomerCreditModel
            {
                CustomerCreditId = customerCredit.Id!.Value,
                Warehouse = customerCredit.Warehouse,
                Vendor = vendor,
            };

            var items = new List<PointOfSaleCreateVendorCreditItemDialogViewModel>();

            foreach (var item in customerCredit.OrderItems)
            {
                // Items are built one at a time, each awaiting its Initialize before the next is
                // resolved.
                var itemDialogViewModel = Locator.Resolve<PointOfSaleCreateVendorCreditItemDialogViewModel>();

                itemDialogViewModel.Model = new CreateVendorCreditByCustomerCreditItemModel
                {
                    ItemName = item.Item?.Name,
                    ItemDescription = item.Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text,
                    CustomerCreditItemId = item.Id,
                };
                await itemDialogViewModel.Initialize();

                items.Add(itemDialogViewModel);
            }

            Items = items.ToList();
        }

        // Take int.MaxValue fetches all labels in a single request.
        var labels = await _labelService.Search(new OMS.Models.Shared.Label.LabelFilter
        {
            Skip = 0,
            Take = int.MaxValue
        });

        Labels = new ObservableRangeCollection<OMS.Models.Shared.Base.NameDto>(labels);
    }
    #endregion
#region Helpers

    /// <summary>
    /// Item models are copied into Model.Items just before saving, so per-item vendor and label
    /// edits made in the dialog are included. The server reports only success, so the notice has
    /// no link to the new vendor credit.
    /// </summary>
    private async Task<bool> SaveDialogAsync(BaseDialogContent dialogContent)
    {
        OnPropertyChanged("Model");
        // Depends on Items having been set by InitBySaleOrderId; a null Items makes Select throw
        // ArgumentNullException.
        Model.Items = Items.Select(x => x.Model).ToList();
        var result = await _vendorCreditService.CreateByCustomerCredit(Model);
        // The dialog is closed before the notification is shown.
        CancelDialog(dialogContent);

        if (result)
        {
            _sendNotificationManager.Success("Vendor Credit Created");
        }

        // Returns true even when creation fails; a failed result only suppresses the success
        // notice.
        return true;
    }

    /// <summary>
    /// Saving stays disabled while either HasUnhandledErrors or HasErrors is set.
    /// </summary>
    private bool CanSaveDialog(BaseDialogContent arg)
    {
        if (HasUnhandledErrors)
        {
            return false;
        }

        return !HasErrors;
    }

    /// <summary>
    /// Only active vendors are searched; paging follows the same replace-on-Skip-0,
    /// append-otherwise rule as warehouses.
    /// </summary>
    private async Task<bool> SearchVendorsByName(Domain.Models.Filter.SearchFilterModel filter)
    {
        var vendors = await _vendorService.SearchVendors(
            OMS.Models.Shared.Filter.Vendor.VendorBaseFilter.FromNameFilter(
                filter.GetNameFilter(),
                Shared.Common.Enums.ActiveState.Active
            )
        );

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<OMS.Models.Shared.Vendor.VendorListDto>(vendors);
            RaisePropertyChanged(() => Vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        return vendors.Any();
    }

    private async Task<bool> SearchWarehouses(Domain.Models.Filter.SearchFilterModel filter)
    {
        // Unlike the vendor search, no active-state restriction is applied.
        var warehouses = await _warehouseService.SearchShortByName(
            filter.GetNameFilter()
        );

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<OMS.Models.Shared.Base.NameDto>(warehouses);
            RaisePropertyChanged(() => Warehouses);
        }
        else
        {
            Warehouses.AddRange(warehouses);
        }

        return warehouses.Any();
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        // A null dialog is ignored; the container receives a null result.
        dialog?.DialogContainer.SetResult(null);
    }
    #endregion
}
