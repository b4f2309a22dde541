/*
 * Registers the purchase order feature: mappers, remote and report services, list, edit and quick
 * view view models, init commands and managers, and the action manager initializer. Most entries
 * are concrete types. The estimate file mapper, the two profit and loss search services and the
 * initializer are bound to interfaces, so consumers must request those by interface.
 */
using MireDex.Common.IoC;
using OMS.Core.Managers.ActionManagerInitializers;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Helpers.Report;
using OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;
using OMS.Remote.Mappers.PurchaseOrder;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Reports.Client.Services;
using OMS.ViewModels.ItemReceipt.OpenPoList;
using OMS.ViewModels.PurchaseOrder;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.PurchaseOrder.Edit.ActionsManager;
using OMS.ViewModels.PurchaseOrder.Edit.Commands;
using OMS.ViewModels.PurchaseOrder.Edit.Managers;
using OMS.ViewModels.PurchaseOrder.List;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.PurchaseOrder.RequestsList;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class PurchaseOrderIocModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<PurchaseOrderItemMapper>();
        container.Register<PurchaseOrderExpenseMapper>();
        container.Register<PurchaseOrderRequestMapper>();
        container.Register<PurchaseOrderMapper>();

        container.Register<PurchaseOrderService>();
        // EstimateFileMapper is reached through the closed generic IMapper from
        // EstimateFileViewModel to the domain EstimateFileModel, written fully qualified because
        // that namespace is not imported.
        container.Register<IMapper<EstimateFileViewModel, OMS.Domain.Models.PurchaseOrders.EstimateFileModel>, EstimateFileMapper>();
        container.Register<PurchaseOrderReportService>();
        // ReportDataSourceService backs both profit and loss searches, summary and detail rows
        // over the same filter type; each closed ISearchService is its own registration, so the
        // two get separate instances.
        container.Register<ISearchService<PurchaseOrderProfitAndLossSummaryDto, PurchaseOrderProfitAndLossFilter>, ReportDataSourceService>();
        container.Register<ISearchService<PurchaseOrderProfitAndLossDetailDto, PurchaseOrderProfitAndLossFilter>, ReportDataSourceService>();
        container.Register<PurchaseOrderRequestService>();
        container.Register<PurchaseOrderItemService>();
        container.Register<ItemArrivalService>();

        container.Register<PurchaseOrderPrintService>();

        // The list, request list, edit and open PO view models are registered by concrete type
        // with the container's default lifestyle.
        container.Register<PurchaseOrdersAndRequestsListViewModel>();
        container.Register<PurchaseOrderListViewModel>();
        container.Register<PurchaseOrderRequestListItemViewModel>();
        container.Register<PurchaseOrderRequestListViewModel>();
        container.Register<PurchaseOrderViewModel>();
        container.Register<PurchaseOrderItemViewModel>();
        container.Register<OpenPOListViewModel>();

        container.Register<PurchaseOrderActionsManagerPanelViewModel>();
        container.Register<OpenPurchaseOrderListItemViewModel>();
        container.Register<PurchaseOrderQuickViewPanelViewModel>();

        // Each init or refresh command is a concrete registration, resolved by its class.
        container.Register<InitNewPurchaseOrderCommand>();
        container.Register<InitBySinglePurchaseOrderCommand>();
        container.Register<RefreshPurchaseOrderItemsCommand>();
        container.Register<InitPurchaseOrderByDraftOrdersCommand>();
        
        container.Register<PurchaseOrderInitManager>();
        container.Register<PurchaseOrderUtilsManager>();

        // The action manager initializer goes through an interface, matching the item receipt
        // module; consumers must ask for IPurchaseOrderActionManagerInitializer.
        container.Register<IPurchaseOrderActionManagerInitializer, PurchaseOrderActionManagerInitializer>();
    }
}
