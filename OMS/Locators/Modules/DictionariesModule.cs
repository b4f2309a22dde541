/*
 * Registers the dictionary screens and services. These include list and edit view models for
 * brands, item classes, shipment containers and ports, categories, user task types, approval
 * reasons and user groups. It also registers the services behind many dictionaries, two numbering
 * services, add-entry providers, tax items and price levels. Every entry uses the container's
 * default lifestyle, so each resolution builds a new instance.
 */
using MireDex.Common.IoC;
using OMS.Managers.Dictionaries;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Dictionary.ApprovalReason;
using OMS.ViewModels.Dictionary.Brand;
using OMS.ViewModels.Dictionary.Category;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.ItemClass;
using OMS.ViewModels.Dictionary.ShipmentContainer;
using OMS.ViewModels.Dictionary.ShipmentPort;
using OMS.ViewModels.Dictionary.UserGroup;
using OMS.ViewModels.Dictionary.UserGroup.DetailedPanels;
using OMS.ViewModels.Dictionary.UserTaskType;
using SimpleInjector;

namespace OMS.Locators.Modules
{
    public class DictionariesModule : IIocModule
    {
        public void Register(Container container)
        {
            container.Register<BrandListViewModel>();
            container.Register<BrandEditViewModel>();

            container.Register<ItemClassListViewModel>();
            container.Register<ItemClassEditViewModel>();

            container.Register<ShipmentContainerEditViewModel>();
            container.Register<ShipmentContainerListViewModel>();
            container.Register<ShipmentPortEditViewModel>();
            container.Register<ShipmentPortListViewModel>();

            container.Register<CategoryListViewModel>();
            container.Register<CategoryEditViewModel>();

            container.Register<UserTaskTypeEditViewModel>();
            container.Register<UserTaskTypeListViewModel>();

            // The category list item view model and the category detailed panel are registered
            // apart from the category list and edit pair above.
            container.Register<CategoryListItemViewModel>();

            container.Register<ViewModels.Dictionary.Category.DetailedPanels.CategoryListDetailedPanelViewModel>();

            container.Register<ApprovalReasonListViewModel>();

            // Dictionary data services are concrete classes with no interface, so consumers depend
            // on the class itself.
            container.Register<CategoryService>();
            container.Register<ApprovalReasonService>();
            container.Register<AttentionNeededReasonService>();
            container.Register<DeletionReasonService>();
            container.Register<BrandService>();
            container.Register<TermsAndConditionsSettingService>();
            container.Register<PalletService>();
            container.Register<UserTaskTypeService>();
            container.Register<ItemClassService>();
            container.Register<CustomDictionaryService>();
            container.Register<DynamicDictionaryService>();
            container.Register<CustomFieldService>();
            container.Register<VendorTypeService>();
            container.Register<OrderPaymentTermSettingsService>();
            container.Register<VendorExpenseService>();
            container.Register<ShipmentContainerService>();
            container.Register<ArchiveItemService>();
            container.Register<DutyTariffService>();
            container.Register<CountryService>();

            // The pallet numberers: system numbering and the shared outbound handling unit numberer.
            container.Register<OMS.Shared.Common.Managers.IScheduleNumberService, OMS.Helpers.Numbering.PalletScheduleNumberService>();
            // Both numbering services are bound to interfaces from the shared managers, so code
            // asking for those interfaces receives the implementations from OMS.Helpers.Numbering.
            container.Register<OMS.Shared.Common.Managers.OutboundHandlingUnit.IOutboundHandlingUnitNumberService, OMS.Helpers.Numbering.OutboundHandlingUnitNumberService>();

            // The transactions list of a chart-of-accounts entry loads through the account
            // transactions history.
            container.Register<OMS.Remote.Services.Interfaces.ISearchService<OMS.Models.Shared.ChartOfAccount.AccountTransactionListItemDto, OMS.Models.Shared.Filter.DepositFilter>,
                OMS.Remote.Services.ChartOfAccount.AccountTransactionsService>();

            // The non-generic Register(typeof(...)) form behaves like Register<T>() for these
            // add-entry providers.
            container.Register(typeof(AddTruckTypeProvider));
            container.Register(typeof(AddShippingInstructionsProvider));
            container.Register(typeof(AddPaymentTermProvider));
            container.Register(typeof(AddSalesRepresentativeProvider));

            container.Register<TaxItemsProvider>();

            // Price levels come as a provider and a bindable view model, both concrete.
            container.Register<PriceLevelsProvider>();
            container.Register<PriceLevelsBindableViewModel>();

            // The user group service with its edit, list, list item and detailed panel view
            // models.
            container.Register<UserGroupService>();
            container.Register<UserGroupEditViewModel>();
            container.Register<UserGroupListViewModel>();
            container.Register<UserGroupListItemViewModel>();

            container.Register<UserGroupListDetailedPanelViewModel>();

            // The custom dictionary order selector is the only view model in this module bound
            // through an interface.
            container.Register<ICustomDictionaryOrderSelectorViewModel, CustomDictionaryOrderSelectorViewModelViewModel>();
        }
    }
}
