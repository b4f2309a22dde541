/*
 * Reads, saves and deletes daily transaction type settings under the
 * Reports/DailyTransactionTypeSetting root. Settings are looked up by transaction type, by
 * warehouse or by customer; the warehouse and customer lookups always pair the id with a customer
 * type. The warehouses and customers that have settings can be listed per customer type. Reads and
 * deletes go out as GET calls with an anonymous parameter object, and only SaveList posts a body.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Reports;

namespace OMS.Remote.Services.Reports;

public class DailyTransactionTypeSettingService
{
    private readonly HttpApiClient _httpClient;

    public DailyTransactionTypeSettingService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;

        _httpClient.SetRootSegments("Reports", "DailyTransactionTypeSetting");
    }

    public async Task<IList<DailyTransactionTypeSettingDto>> LoadByType(DailyTransactionType type)
    {
        return (await _httpClient.GetList<object, DailyTransactionTypeSettingDto>("LoadByType", new
        {
            type
        })).List.ToList();
    }

    public async Task<IList<DailyTransactionTypeSettingDto>> LoadByWarehouse(long? warehouseId, CustomerType customerType)
    {
        // Anonymous property names come from the parameter names, so renaming warehouseId or
        // customerType here changes what the endpoint receives.
        return (await _httpClient.GetList<object, DailyTransactionTypeSettingDto>("LoadByWarehouse", new
        {
            warehouseId,
            customerType
        })).List.ToList();
    }

    public async Task<IList<DailyTransactionTypeSettingDto>> LoadByCustomer(long? customerId, CustomerType customerType)
    {
        return (await _httpClient.GetList<object, DailyTransactionTypeSettingDto>("LoadByCustomer", new
        {
            customerId,
            customerType
        })).List.ToList();
    }

    public async Task<IList<DailyTransactionTypeSettingDto>> SaveList(IList<DailyTransactionTypeSettingDto> list)
    {
        // This posts the whole list and returns the list the server sends back, copied out of the
        // response envelope.
        return (await _httpClient.PostList<IList<DailyTransactionTypeSettingDto>, DailyTransactionTypeSettingDto>("SaveList", list)).List.ToList();
    }

    public async Task<IList<WarehouseDto>> LoadWarehousesWithSettings(CustomerType customerType)
    {
        return (await _httpClient.GetList<object, WarehouseDto>("LoadWarehousesWithSettings", new
        {
            customerType
        })).List.ToList();
    }

    public async Task<IList<DailyEcpSettingsCustomerDto>> LoadCustomersWithSettings(CustomerType customerType)
    {
        return (await _httpClient.GetList<object, DailyEcpSettingsCustomerDto>("LoadCustomersWithSettings", new
        {
            customerType
        })).List.ToList();
    }

    public async Task<bool> DeleteByWarehouse(long? warehouseId, CustomerType customerType)
    {
        // The delete is issued through Get, and the bool is whatever the endpoint reports.
        return await _httpClient.Get<object, bool>("DeleteByWarehouse", new
        {
            warehouseId,
            customerType
        });
    }

    public async Task<bool> DeleteByCustomers(long? customerId, CustomerType customerType)
    {
        return await _httpClient.Get<object, bool>("DeleteByCustomers", new
        {
            customerId,
            customerType
        });
    }
}
