/*
 * Row of an account transaction list. Flat JsonIgnore fields hold applied invoice and customer
 * credit data. MapAccountTransaction turns those fields into the serialised AppliedDocuments list:
 * first one entry per invoice from the paired semicolon strings, then one customer credit entry if
 * present.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ChartOfAccount;

public class AccountTransactionListItemDto : BaseDto
{
    public AccountTransactionListItemDto()
    {
        // Starts empty, so the list is not null before MapAccountTransaction runs.
        AppliedDocuments = new List<NameDto>();
    }

    public DateTime Date { get; set; }

    public string? DocumentName { get; set; }

    public string WarehouseName { get; set; }

    public decimal Amount { get; set; }

    public long? DocumentId { get; set; }

    public BusinessObjectType DocumentType { get; set; }

    public long? CustomerId { get; set; }

    public string Customer { get; set; }

    public string CheckNumber { get; set; }

    public long? WarehouseId { get; set; }

    public CreditCardTypes CardType { get; set; }

    [JsonIgnore] public string? InvoiceIdsString { get; set; }

    [JsonIgnore] public string? InvoiceNamesString { get; set; }
    [JsonIgnore] public long? CustomerCreditId { get; set; }
    [JsonIgnore] public string? CustomerCreditNumber { get; set; }

    public IList<NameDto> AppliedDocuments { get; set; }
    
    /// <summary>
    /// Rebuilds AppliedDocuments from scratch and replaces any earlier list, so call it after the
    /// JsonIgnore fields are filled.
    /// </summary>
    public void MapAccountTransaction()
    {
        var appliedDocuments = new List<NameDto>();
        // Invoices are mapped only when both strings are non-empty; for example, ids "10;11" with
        // names "A;B" give two entries, (10, A) and (11, B).
        if (!string.IsNullOrEmpty(InvoiceIdsString) && !string.IsNullOrEmpty(InvoiceNamesString))
        {
            // Convert.ToInt64 throws on a non-numeric part. The loop reads names by the id count,
            // so fewer names than ids throws, and extra names are ignored.
            var invoiceIds = InvoiceIdsString.Split(';').Select(x => Convert.ToInt64(x)).ToList();
            var invoiceNames = InvoiceNamesString.Split(';').ToList();
            for (var i = 0; i < invoiceIds.Count; i++)
            {
                var invoiceId = invoiceIds[i];
                var invoiceName = invoiceNames[i];
                var appliedDocument = new NameDto
                {
                    Id = invoiceId,
                    Name = invoiceName,
                    BusinessObjectType = BusinessObjectType.WarehouseOrder
                };

                appliedDocuments.Add(appliedDocument);
            }
        }
        // The credit entry goes after all invoice entries.
        if (CustomerCreditId.HasValue)
        {
            var appliedDocument = new NameDto
            {
                Id = CustomerCreditId,
                Name = CustomerCreditNumber,
                BusinessObjectType = BusinessObjectType.CustomerCredit
            };

            appliedDocuments.Add(appliedDocument);
        }

        AppliedDocuments = appliedDocuments;
    }
}
