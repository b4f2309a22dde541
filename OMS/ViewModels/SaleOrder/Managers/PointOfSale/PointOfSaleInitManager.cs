/*
 * Prepares a point-of-sale view model for either a new sale or an existing sale order, and reports
 * success as a bool rather than throwing. Init first settles a default warehouse from company
 * settings, the current user's warehouse or the first assigned warehouse, and looks up that
 * warehouse's pickup localization. With no id it either resumes the held sale order reported by
 * SaleOrderHoldOnManager or builds a fresh POS order with default values. With an id it loads the
 * order and handles an anonymous customer. Every path that gets this far ends in
 * InitExistingPointOfSaleCommand.DoInternal, which fills the view model.
 */
namespace OMS.ViewModels.SaleOrder.Managers.PointOfSale;

using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Note;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.SaleOrder.Edit.Commands.Init.PointOfSale;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.PointOfSale;
using OMS.Models.Shared.Warehouse;

public class PointOfSaleInitManager : BaseViewModelManager<PointOfSaleViewModel>
{
    private readonly LoggerFactory _logger;
    private readonly SaleOrderService _saleOrderService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly WarehouseService _warehouseService;
    private readonly ItemService _itemService;
    private readonly SaleOrderHoldOnManager _saleOrderHoldOnManager;
    private readonly InitExistingPointOfSaleCommand _initExistingPointOfSaleCommand;
    private readonly CustomerService _customerService;
    private readonly LabelService _labelService;
    private readonly SecurityManager _securityManager;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly BrandService _brandService;

    public PointOfSaleInitManager(LoggerFactory logger, SaleOrderService saleOrderService, CompanySettingsProvider companySettingsProvider, WarehouseService warehouseService, ItemService itemService, SaleOrderHoldOnManager saleOrderHoldOnManager, InitExistingPointOfSaleCommand initExistingPointOfSaleCommand, CustomerService customerService, LabelService labelService, SecurityManager securityManager, IFormBuilderSettingsManager formBuilderSettingsManager, BrandService brandService)
    {
        _logger = logger;
        _saleOrderService = saleOrderService;
        _companySettingsProvider = companySettingsProvider;
        _warehouseService = warehouseService;
        _itemService = itemService;
        _saleOrderHoldOnManager = saleOrderHoldOnManager;
        _initExistingPointOfSaleCommand = initExistingPointOfSaleCommand;
        _customerService = customerService;
        _labelService = labelService;
        _securityManager = securityManager;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _brandService = brandService;
    }

    /// <summary>
    /// Returns true only when DoInternal completes. It returns false without logging when the
    /// hold-on info is invalid or an anonymous-customer order may not be reopened, and returns
    /// false after logging when anything throws. requestedItemIds is passed unchanged to
    /// DoInternal.
    /// </summary>
    public async Task<bool> Init(PointOfSaleViewModel viewModel, long? id, params long?[] requestedItemIds)
    {
        try
        {
            var companySettings = await _companySettingsProvider.Get();
            WarehousePickupLocalization? pickupLocalization = null;

            var assignedWarehouseIds = _securityManager.AssignedWarehouseIds!.ToList();
            // If UserForRegisterWareHouse is 1 and warehouses are in use, the user's current
            // warehouse is taken. If it is 1 and warehouses are off, the result is null. Any other
            // value takes DefaultWarehouseId. For example, UserForRegisterWareHouse = 2 with
            // DefaultWarehouseId = 7 gives 7.
            long? defaultWarehouseId = companySettings.UserForRegisterWareHouse == 1
                ? companySettings.IsUseWarehouse
                    ? _securityManager.CurrentWarehouseId
                    : null
                : companySettings.DefaultWarehouseId;

            // A null default falls back to the first assigned warehouse, so
            // defaultWarehouseId.Value below relies on this fallback. An empty assignment list
            // first calls GenericException.Raise.
            if (defaultWarehouseId is null)
            {
                if (assignedWarehouseIds!.Count == 0)
                {
                    GenericException.Raise("Can not create SO. SO has no assigned Warehouse", "");
                }

                defaultWarehouseId = assignedWarehouseIds.First();
            }

            OMS.Domain.Models.SaleOrders.SaleOrderModel? model = null;
            if (companySettings.IsUseWarehouse)
            {
                var warehouse = await _warehouseService.Get(defaultWarehouseId.Value);
                // A warehouse that is not found leaves pickupLocalization null despite the
                // null-forgiving operator.
                pickupLocalization = warehouse?.PickupLocalization!;
            }

            if (id is null)
            {
                // Every validation flag is false here, so the check only decides whether a sale
                // can start and whether a held order exists. An invalid result ends Init with
                // false.
                HoldOnInfoModel? holdOnInfo = await _saleOrderHoldOnManager.GetHoldOnInfo(new HoldOnInfoModelParams()
                {
                    IgnoreItemSkus = false,
                    IgnoreOldOrder = false,
                    ValidateHoldOnItems = false,
                    ValidateHoldOnCompanyType = false
                }, null);

                if (!holdOnInfo.SaleOrderIsValid)
                {
                    return false;
                }

                if (companySettings.IsUseWarehouse)
                {
                    pickupLocalization = (await _warehouseService.Get(defaultWarehouseId.Value))?.PickupLocalization;
                }

                // The preset comes from the view model's current selection and is either passed to
                // PrepareModel or stored on the new order.
                uint? preset = null;
                if (viewModel.CommonInfo.SelectedPreset != null)
                {
                    preset = viewModel.CommonInfo.SelectedPreset.Id;
                }

                // A held order is reloaded in full and its customer is fetched separately when it
                // has one. The model is then prepared from it. The pickup window is reset to now,
                // whatever the held order had.
                if (holdOnInfo.SaleOrderId is not null)
                {
                    var holdOnModel = await _saleOrderService.Get(holdOnInfo.SaleOrderId.Value);
                    OMS.Models.Shared.Customer.CustomerShortDto? holdOnCustomer = null;
                    if (holdOnModel.CustomerId is not null)
                    {
                        holdOnCustomer = await _customerService.LoadById(holdOnModel.CustomerId.Value);
                    }
                    model = await _initExistingPointOfSaleCommand.PrepareModel(holdOnModel, holdOnCustomer, viewModel, preset, pickupLocalization);
                    model.PickupFrom = DateTimeOffset.Now;
                    model.PickupTo = DateTimeOffset.Now;
                }
                else
                {
                    OMS.Models.Shared.Customer.CustomerShortDto? anonymousCustomer = null;
                    // The first anonymous customer is only fetched when customers are enabled.
                    // Otherwise the new order has no customer.
                    anonymousCustomer = companySettings.IsUseCustomer ? await _customerService.GetFirstAnonymousCustomer() : null;

                    // A tax rate id of 0 in settings is treated as "no default" and stored as
                    // null. The due date is three days from now, and the pickup window starts and
                    // ends at the current moment.
                    model = new OMS.Domain.Models.SaleOrders.SaleOrderModel()
                    {
                        WarehouseId = defaultWarehouseId.Value,
                        Customer = anonymousCustomer,
                        DeliveryMethod = DeliveryMethod.WillCall,
                        DeliveryType = DeliveryType.Pickup,
                        SalesmanId = _securityManager.CurrentUserId,
                        Location = SaleOrderLocationType.POS,
                        DueDate = DateTimeOffset.Now.AddDays(3),
                        TaxRateId = companySettings.DefaultTaxRateId == 0 ? null : companySettings.DefaultTaxRateId,
                        PickupFrom = DateTimeOffset.Now,
                        PickupTo = DateTimeOffset.Now,
                        PriceCategoryId = companySettings.POSPriceCategoryId,
                        PresetId = preset
                    };
                }
            }
            else
            {
                model = await _saleOrderService.Get(id.Value);

                // Customer is dereferenced with the null-forgiving operator, so a loaded order is
                // expected to carry a customer.
                if (model.Customer!.IsAnonymous)
                {
                    var customerCompanySettings = await _companySettingsProvider.GetCustomerCompanySettings();
                    // The anonymous customer is replaced by the configured default customer when
                    // one exists. This happens before the permission check below, so the
                    // replacement is made even when Init then returns false.
                    if (customerCompanySettings!.DefaultCustomerId is not null)
                    {
                        var defaultCustomerShortModel = await _customerService.LoadById(customerCompanySettings.DefaultCustomerId.Value);
                        model.Customer = defaultCustomerShortModel;
                    }

                    // If reusing the default customer is not allowed, the order's edit hold is
                    // released through ReleaseForEdit before returning false.
                    if (!customerCompanySettings.IsAllowToUseDefaultCustomerForQuote)
                    {
                        await _saleOrderService.ReleaseForEdit(id.Value);
                        return false;
                    }
                }
            }

            // The warehouse argument is always null here, and the already-resolved warehouse id
            // and pickup localization are passed instead.
            await _initExistingPointOfSaleCommand.DoInternal(viewModel, defaultWarehouseId.Value, warehouse: null, model, pickupLocalization, requestedItemIds);
        }
        catch (Exception e)
        {
            _logger.Logger.Error(e);
            return false;
        }

        return true;
    }
}
