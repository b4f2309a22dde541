/*
 * Picks up rows chosen on another view and passed back under the "OutputParameter" view parameter,
 * and turns them into landed cost sources. Each method reads its own row type, so only the method
 * whose type matches the stored value does anything. For invoices, sale orders and vendor credits,
 * it collects the row ids, loads the full orders from the landed cost service and hands them to
 * AddNewSourceOrders through InitSourceOrders. For the four item kinds and production requests, it
 * loads company settings first and passes them with the rows to a matching Init helper.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Invoice.LandedCost;
using OMS.Models.Shared.ProductionRequest;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.LandedCost;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.VendorCredit.LandedCost;
using OMS.Models.Shared.WorkOrder;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.LandedCost;

public partial class LandedCostMainViewModel : BaseViewModel
{
    private async void InitPurchaseOrderInvoices()
    {
        // HasValue is checked with this exact list type, so a parameter holding a different row
        // type leaves this method doing nothing.
        if (ViewParams.HasValue<IList<LandedCostInvoiceOrderListItemDto>>("OutputParameter"))
        {
            // Rows without an Id are dropped and repeats are merged, so for ids 5, null, 5 and 7
            // the service is asked for 5 and 7 only.
            var invoiceIds = ViewParams.Get<IList<LandedCostInvoiceOrderListItemDto>>("OutputParameter")
                                      .Where(x => x.Id.HasValue)
                                      .Select(x => x.Id.Value)
                                      .Distinct()
                                      .ToList();

            // Skips the service call and the loading wait when every selected row lacked an Id.
            if (invoiceIds.Count > 0)
            {
                // Only the loaded orders go on to InitSourceOrders; the rows from the parameter
                // are used just for their ids.
                var invoices = await _landedCostService.LoadLandedCostInvoiceOrders(invoiceIds)
                   .ShowLoading(Wait);

                AddNewSourceOrders(InitSourceOrders(invoices));
            }
        }
    }

    private async void InitSaleOrders()
    {
        if (ViewParams.HasValue<IList<LandedCostSaleOrderListItemDto>>("OutputParameter"))
        {
            IList<LandedCostSaleOrderListItemDto> saleOrders = ViewParams.Get<IList<LandedCostSaleOrderListItemDto>>("OutputParameter");

            // Same id rule as the invoice path: ids without a value are skipped and duplicates are
            // removed before loading.
            List<long> ids = saleOrders.Where(x => x.Id.HasValue)
                                       .Select(x => x.Id.Value)
                                       .Distinct()
                                       .ToList();

            if (ids.Count > 0)
            {
                var orders = await _landedCostService.LoadLandedCostSaleOrders(ids)
                   .ShowLoading(Wait);

                AddNewSourceOrders(InitSourceOrders(orders));
            }
        }
    }

    private async void InitVendorCredits()
    {
        // The vendor credit path follows the same steps as invoices, only with a different row
        // type and service method.
        if (ViewParams.HasValue<IList<LandedCostVendorCreditOrderListItemDto>>("OutputParameter"))
        {
            var vendorCreditIds = ViewParams.Get<IList<LandedCostVendorCreditOrderListItemDto>>("OutputParameter")
                                      .Where(x => x.Id.HasValue)
                                      .Select(x => x.Id.Value)
                                      .Distinct()
                                      .ToList();

            if (vendorCreditIds.Count > 0)
            {
                var invoices = await _landedCostService.LoadLandedCostVendorCreditOrders(vendorCreditIds)
                   .ShowLoading(Wait);

                AddNewSourceOrders(InitSourceOrders(invoices));
            }
        }
    }

    private async void InitProductionRequests()
    {
        if (ViewParams.HasValue<IList<ProductionRequestListDto>>("OutputParameter"))
        {
            IList<ProductionRequestListDto> productionRequests = ViewParams.Get<IList<ProductionRequestListDto>>("OutputParameter");

            // Company settings are loaded before ShowLoading wraps the call, so this fetch does
            // not run inside that wait.
            var companySettings = await _companySettingsProvider.Get();

            // All the rows are passed as they are, with no id filtering, because here the helper
            // works from the list items themselves.
            await InitProductionRequests(productionRequests, companySettings)
              .ShowLoading(Wait);
        }
    }

    private async void InitWorkOrder()
    {
        if (ViewParams.HasValue<IList<WorkOrderListItemDto>>("OutputParameter"))
        {
            IList<WorkOrderListItemDto> workOrders = ViewParams.Get<IList<WorkOrderListItemDto>>("OutputParameter");

            var companySettings = await _companySettingsProvider.Get();

            // Work orders, like the other item kinds below, use the same two steps: settings
            // first, then the helper wrapped in ShowLoading.
            await InitWorkOrders(workOrders, companySettings)
              .ShowLoading(Wait);
        }
    }

    private async void InitPurchaseOrderItem()
    {
        if (ViewParams.HasValue<IList<PurchaseOrderItemListItemDto>>("OutputParameter"))
        {
            IList<PurchaseOrderItemListItemDto> purchaseOrders = ViewParams.Get<IList<PurchaseOrderItemListItemDto>>("OutputParameter");

            var companySettings = await _companySettingsProvider.Get();

            await InitPurchaseItems(purchaseOrders, companySettings)
              .ShowLoading(Wait);
        }
    }

    private async void InitSaleOrderItem()
    {
        if (ViewParams.HasValue<IList<SaleOrderItemListDto>>("OutputParameter"))
        {
            IList<SaleOrderItemListDto> saleOrders = ViewParams.Get<IList<SaleOrderItemListDto>>("OutputParameter");

            var companySettings = await _companySettingsProvider.Get();

            await InitSaleOrderItems(saleOrders, companySettings)
              .ShowLoading(Wait);
        }
    }

    private async void InitShipOrderItem()
    {
        if (ViewParams.HasValue<IList<ShipOrderItemListDto>>("OutputParameter"))
        {
            IList<ShipOrderItemListDto> shipOrders = ViewParams.Get<IList<ShipOrderItemListDto>>("OutputParameter");

            var companySettings = await _companySettingsProvider.Get();

            // Ship order items are the last kind handled, and they are handled the same way as
            // purchase order and sale order items.
            await InitShipOrderItems(shipOrders, companySettings)
              .ShowLoading(Wait);
        }
    }
}
