/*
 * Registers what the bill screens need with the SimpleInjector container. This covers the bill
 * mapper and services, search-service interfaces mapped onto BillService or
 * ReportDataSourceService, and the bill list, edit, profit-and-loss, vendor-return,
 * customer-sales, split and tag view models and helpers. A consumer asking for an ISearchService
 * of a bill row type gets whichever class is mapped to that closed generic type.
 */
using MireDex.Common.IoC;
using OMS.Models.Shared.Bill.ProfitAndLoss;
using OMS.Models.Shared.Bill.RelatedDocuments;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders.Bill;
using OMS.Reports.Client.Services;
using OMS.Reports.Client.Services.Interfaces;
using SimpleInjector;

namespace OMS.Locators.Modules
{
    public class BillModule : IIocModule
    {
        public void Register(Container container)
        {
            // All of these are registrations under the container's default lifestyle.
            container.Register<BillMapper>();
            // BillService is registered as itself here, which is separate from the four interface
            // registrations below that also map onto it.
            container.Register<BillService>();
            container.Register<BillReportService>();
            // The bill screen's panels ask for the search interface of their rows, which the bill
            // service or the report data source service implements.
            container.Register<ISearchService<BillInventorySourcedCustomerSaleDto, BillInventorySourcedCustomerSaleFilter>, BillService>();
            // The customer sale, item group and item row lists share the same filter type and the
            // same implementing class. They differ only in the DTO type argument, which selects
            // the registration.
            container.Register<ISearchService<BillInventorySourcedCustomerSaleItemGroupDto, BillInventorySourcedCustomerSaleFilter>, BillService>();
            container.Register<ISearchService<BillInventorySourcedCustomerSaleItemRowDto, BillInventorySourcedCustomerSaleFilter>, BillService>();
            container.Register<ISearchService<BillItemVendorReturnDto, BillItemVendorReturnFilter>, BillService>();
            // ReportDataSourceService is registered in this module only behind these two search
            // interfaces and the totals interface, not as itself. BillReportService, by contrast,
            // is registered only as itself.
            container.Register<ISearchService<BillProfitAndLossSummaryDto, BillProfitAndLossFilter>, ReportDataSourceService>();
            container.Register<ISearchService<BillProfitAndLossDetailDto, BillProfitAndLossFilter>, ReportDataSourceService>();
            // The profit-and-loss totals come from the same class as the summary and detail rows,
            // but through their own service interface.
            container.Register<IBillProfitAndLossTotalsService, ReportDataSourceService>();
            // From here on, view models, the approve action, the split manager, the tag helper and
            // the split dialog are registered as concrete types, so consumers resolve them by
            // class.
            container.Register<ViewModels.Bill.Edit.BillViewModel>();
            container.Register<ViewModels.Bill.List.BillsViewModel>();
            container.Register<ViewModels.Bill.Edit.BillItemViewModel>();
            container.Register<ViewModels.TransactionPanel.BillProfitAndLossTotalsViewModel>();
            container.Register<ViewModels.Bill.Edit.ProfitAndLoss.BillProfitAndLossViewModel>();
            container.Register<ViewModels.Bill.Edit.ProfitAndLoss.Summary.BillProfitAndLossSummaryViewModel>();
            container.Register<ViewModels.Bill.Edit.ProfitAndLoss.Details.BillProfitAndLossDetailViewModel>();
            container.Register<ViewModels.Bill.Edit.ProfitAndLoss.DetailedPanel.BillProfitAndLossDetailedPanelViewModel>();
            container.Register<ViewModels.Bill.Edit.ProfitAndLoss.Summary.BillProfitAndLossSummaryItemViewModel>();
            container.Register<ViewModels.Bill.Edit.ProfitAndLoss.Details.BillProfitAndLossDetailItemViewModel>();
            container.Register<ViewModels.Bill.Edit.ProfitAndLoss.VendorReturns.BillVendorReturnDetailedPanelViewModel>();
            container.Register<ViewModels.Bill.Edit.ProfitAndLoss.VendorReturns.BillVendorReturnListViewModel>();
            container.Register<ViewModels.Bill.Edit.ProfitAndLoss.VendorReturns.BillVendorReturnItemViewModel>();
            container.Register<ViewModels.Bill.Edit.CustomerSales.BillCustomerSalesDetailedPanelViewModel>();
            container.Register<ViewModels.Bill.Edit.CustomerSales.BillCustomerSalesListViewModel>();
            container.Register<ViewModels.Bill.Edit.CustomerSales.BillCustomerSaleItemViewModel>();
            container.Register<ViewModels.Bill.Edit.CustomerSales.BillCustomerSaleGroupListViewModel>();
            container.Register<ViewModels.Bill.Edit.CustomerSales.BillCustomerSaleGroupItemViewModel>();
            container.Register<ViewModels.Bill.Edit.CustomerSales.BillCustomerSaleRowListViewModel>();
            container.Register<ViewModels.Bill.Edit.CustomerSales.BillCustomerSaleRowItemViewModel>();
            container.Register<ViewModels.Bill.Edit.Actions.ApproveBillResponseAction>();
            container.Register<ViewModels.Bill.Edit.Managers.BillSplitManager>();
            container.Register<ViewModels.Bill.Helpers.BillGeneralTagAssignHelper>();
            container.Register<ViewModels.Bill.Dialogs.SplitBillDialogViewModel>();
        }
    }
}
