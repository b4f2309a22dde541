/*
 * Wires the sale order feature into a SimpleInjector container: remote mappers and services, print
 * and report services, the list, edit form, panel, dialog, allocation, cost, comparison, quick
 * view, quote request and recurring order view models, the init commands and the managers. Most
 * types are registered as themselves, so a consumer asks for the concrete class; the action
 * manager initializer and the last group bind an interface to a single implementation. No
 * lifestyle is passed, so every registration here uses the container's default lifestyle. Register
 * has to run before the container resolves anything, because SimpleInjector locks its
 * registrations after first use. SimpleInjector also rejects a second registration of the same
 * type unless overriding is enabled, so a type wired here cannot simply be registered again in
 * another module.
 */
using System.Diagnostics.CodeAnalysis;
using MireDex.Common.IoC;
using OMS.Core.Managers.ActionManagerInitializers;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Helpers.Report;
using OMS.Remote.Mappers.SaleOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.ViewModels.Dictionary.RecurringOrder;
using OMS.ViewModels.SaleOrder;
using OMS.ViewModels.SaleOrder.AllocationManagement;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.Edit.Cost;
using OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel;
using OMS.ViewModels.SaleOrder.List;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.Managers.Helpers;
using OMS.ViewModels.SaleOrder.Managers.PointOfSale;
using OMS.ViewModels.SaleOrder.Managers.PurchaseOrder;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison;
using OMS.Shared.Common.Managers.SaleOrder;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.ViewModels.SaleOrder.Edit.Commands.Init;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.Orders;
using OMS.ViewModels.QuoteRequest.DetailedPanels;
using OMS.ViewModels.QuoteRequest.List;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration;
using OMS.ViewModels.SaleOrder.ContractLock.Helpers;
using OMS.ViewModels.SaleOrder.Dialogs;
using OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;
using OMS.ViewModels.SaleOrder.Edit.Dialogs;
using OMS.ViewModels.SaleOrder.ItemDetail;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;

namespace OMS.Locators.Modules
{
    /// <summary>
    /// Keeps this registration-only class out of code coverage figures.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SaleOrderIocModule : IIocModule
    {
        public void Register(SimpleInjector.Container container)
        {
            // The order of these calls does not change what SimpleInjector builds, because it
            // resolves each type from its own registration; the calls are grouped by feature.
            container.Register<SaleOrderMapper>();
            container.Register<SaleOrderItemMapper>();

            // Code that depends on ISaleOrderActionManagerInitializer receives a
            // SaleOrderActionManagerInitializer. TransferModule binds the transfer initializer
            // interface in the same way.
            container.Register<ISaleOrderActionManagerInitializer, SaleOrderActionManagerInitializer>();
            container.Register<SaleOrderService>();
            container.Register<SaleOrderItemService>();
            // This partly qualified name resolves through the enclosing OMS namespace to
            // OMS.Remote.Services.Orders, which is not imported above.
            container.Register<Remote.Services.Orders.OrderBulkActionStatusService>();

            // The print and report services are registered as concrete classes, so consumers
            // depend on these exact types.
            container.Register<SaleOrderPrintService>();
            container.Register<SaleOrderReportService>();
            container.Register<SaleOrderSalesReportService>();

            // Sale order list
            container.Register<SaleOrdersListViewModel>();
            // Row view models are registered alongside the list that shows them, so each row type
            // can also be resolved from the container.
            container.Register<SaleOrderListItemViewModel>();

            // Sale order edit form
            container.Register<SaleOrderDocumentViewModel>();
            container.Register<SaleOrderViewModel>();
            container.Register<SaleOrderItemViewModel>();
            container.Register<SaleOrderGroupItemViewModel>();
            container.Register<SaleOrderGroupSubItemViewModel>();
            container.Register<SaleOrderGroupItemFooterViewModel>();
            container.Register<OrderLinkedDocumentsViewModel>();

            // Sale order edit panels and dialogs
            container.Register<OrderPrintConfigurationPanelViewModel>();
            container.Register<OrderPrintConfigurationItemViewModel>();
            container.Register<CustomerLastSoldDetailedPanelViewModel>();
            container.Register<CustomerLastSoldListViewModel>();
            container.Register<CustomerLastSoldListItemViewModel>();
            container.Register<SaleOrderAdditionalItemInfoViewModel>();
            container.Register<SaleOrderSplitShippingViewModel>();
            container.Register<BulkResolveNotProcessedSaleOrderItemsViewModel>();
            container.Register<CustomerItemDetailListViewModel>();

            // Allocation management
            container.Register<SaleOrderAllocationManagementViewModel>();
            container.Register<SaleOrderAllocationManagementItemViewModel>();

            container.Register<SaleOrderItemVariationViewModel>();
            container.Register<SaleOrderItemVariationOptionViewModel>();

            container.Register<SaleOrderItemExpenseItemViewModel>();
            container.Register<SaleOrderExpenseAllocationViewModel>();
            container.Register<SaleOrderExpenseAllocationItemViewModel>();

            // for cost tab
            container.Register<SaleOrderCostViewModel>();
            container.Register<SaleOrderProfitAndLossViewModel>();
            container.Register<SaleOrderProfitAndLossItemViewModel>();
            container.Register<SaleOrderCostItemsDetailedPanelViewModel>();
            container.Register<SaleOrderEstimatedCostItemsDetailedPanelViewModel>();
            container.Register<SaleOrderActionsManagerViewModel>();
            container.Register<SaleOrderRunningModeViewModel>();

            // Compare price 
            container.Register<SplitSaleOrderComparisonViewModel>();
            container.Register<SplitSaleOrderComparisonItemViewModel>();
            container.Register<SplitSaleOrderComparisonCustomerViewModel>();
            container.Register<SplitSaleOrderComparisonCustomerItemViewModel>();

            // Sale order quick view
            container.Register<SaleOrderQuickViewPanelViewModel>();
            container.Register<SaleOrderQuickItemViewPanelViewModel>();

            // Quote requests
            container.Register<QuoteRequestListViewModel>();
            container.Register<QuoteRequestListItemViewModel>();
            container.Register<CloseQuoteRequestsDetailedPanelViewModel>();
            container.Register<CloseQuoteRequestsDetailedPanelItemViewModel>();

            // Right panel actions manager
            container.Register<SaleOrderActionsManagerPanelViewModel>();

            // Recurring orders
            container.Register<RecurringOrderViewModel>();

            //Managers
            container.Register<SaleOrderInitManager>();
            // The init commands are registered as concrete classes next to the managers, so any
            // consumer receives them by class and not through an interface.
            container.Register<SaleOrderItemActionsManager>();
            container.Register<InitNewSaleOrderCommand>();
            container.Register<InitExistingSaleOrderCommand>();
            container.Register<InitSaleOrderItemsCommand>();
            container.Register<CreateSaleOrderItemViewModelsCommand>();

            container.Register<SaleOrderSplitManager>();
            container.Register<SaveExecutionGuard>();
            container.Register<SaleOrderSaveManager>();
            container.Register<SaleOrderSaveDraftManager>();
            container.Register<SaleOrderUtilsManager>();
            // The fully qualified name pins this registration to the PointOfSale type, whatever
            // else the imported namespaces contain.
            container.Register<OMS.ViewModels.SaleOrder.Managers.PointOfSale.PointOfSaleUtilsManager>();
            container.Register<SaleOrderAcknowledgeManager>();
            container.Register<SaleOrderEditAbilityManager>();
            container.Register<SaleOrderSaveAndCloseManager>();
            container.Register<SaleOrderQuoteRequestManager>();
            container.Register<SaleOrderHoldOnManager>();
            container.Register<SaleOrderComparePriceManager>();

            container.Register<SaleOrderCreateLinkedOrdersManager>();
            container.Register<RelatedOrderPrompt>();
            container.Register<SaleOrderQuotingManager>();
            container.Register<SaleOrderToPurchaseProcessManager>();
            container.Register<SaleOrderCalculateManager>();

            // From here on, each line pairs an interface with its implementation. Consumers should
            // depend on the interface, so swapping an implementation means changing only that
            // line.
            container.Register<ISaleOrderAllocationTypeManager, SaleOrderAllocationTypeManager>();
            container.Register<ISaleOrderProfitAndLossManager, SaleOrderProfitAndLossManager>();
            container.Register<IContractLockBalanceHelper, ContractLockBalanceHelper>();
            container.Register<IContractLockChangesHelper, ContractLockChangesHelper>();
            container.Register<IContractLockGrantsHelper, ContractLockGrantsHelper>();
        }
    }
}
