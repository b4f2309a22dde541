/*
 * Client for the contract lock area of the remote API. It reads the lock state of a sale order or
 * an invoice, and posts requests that apply or remove a lock or save its grants. The constructor
 * points the injected client at the ContractLock root segment. Read calls use fixed action names,
 * while posts take their names from the methods.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Invoice.ContractLock;
using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Orders;

public class ContractLockService
{
    private readonly HttpApiClient _httpClient;

    public ContractLockService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("ContractLock");
    }

    /// <summary>
    /// The sale order id is sent under the parameter name id.
    /// </summary>
    public async Task<ContractLockStateDto> GetState(long saleOrderId)
    {
        return await _httpClient.Get<object, ContractLockStateDto>("GetContractLockState", new { id = saleOrderId });
    }

    /// <summary>
    /// Both invoice overloads call the same action and differ only in the query they send: an
    /// invoice id here, or warehouse and customer ids below.
    /// </summary>
    public async Task<InvoiceContractLockStateDto> GetInvoiceState(long invoiceId)
    {
        return await _httpClient.Get<object, InvoiceContractLockStateDto>("GetInvoiceContractLockState", new { id = invoiceId });
    }

    /// <summary>
    /// A null warehouseId is passed on as it is.
    /// </summary>
    public async Task<InvoiceContractLockStateDto> GetInvoiceState(long? warehouseId, long customerId)
    {
        // The invoice lock follows the customer and warehouse of the invoice, so an unsaved
        // invoice can be checked too.
        return await _httpClient.Get<object, InvoiceContractLockStateDto>("GetInvoiceContractLockState", new { warehouseId, customerId });
    }

    /// <summary>
    /// Apply, remove and save grants each post their own request type and return the server's
    /// ContractLockResult unchanged.
    /// </summary>
    public async Task<ContractLockResult> ApplyContractLock(ApplyContractLockRequest request)
    {
        return await _httpClient.Post<ApplyContractLockRequest, ContractLockResult>(nameof(ApplyContractLock), request);
    }

    public async Task<ContractLockResult> RemoveContractLock(RemoveContractLockRequest request)
    {
        return await _httpClient.Post<RemoveContractLockRequest, ContractLockResult>(nameof(RemoveContractLock), request);
    }

    public async Task<ContractLockResult> SaveContractLockGrants(SaveContractLockGrantsRequest request)
    {
        return await _httpClient.Post<SaveContractLockGrantsRequest, ContractLockResult>(nameof(SaveContractLockGrants), request);
    }
}
