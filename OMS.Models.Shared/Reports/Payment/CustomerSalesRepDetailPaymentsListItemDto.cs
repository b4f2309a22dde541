/*
 * Holds one payment row of the customer and sales-rep payment detail report, and turns the
 * semicolon-joined id and name strings it is filled with into a list of linked documents. The four
 * *String properties are hidden from JSON, while AppliedOrders is serialized. BuildInvoiceNames
 * must therefore run after those strings are set for the linked documents to reach the output. It
 * adds invoices first, then checks, pairing each id with the name at the same position.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Reports.Payment
{
    public class CustomerSalesRepDetailPaymentsListItemDto : BaseDto
    {
        public CustomerSalesRepDetailPaymentsListItemDto()
        {
            // Starting AppliedOrders empty lets a row serialize with an empty list even if
            // BuildInvoiceNames is never called.
            AppliedOrders = new List<NameDto>();
        }

        public BusinessObjectType Type { get; set; } // PayBill / ReceivePayment
        public DateTime? Date { get; set; }
        public string? PaymentNumber { get; set; }
        public decimal Amount { get; set; }
        public long CustomerId { get; set; }
        public string? CustomerName { get; set; }
        public string? SalesRepName { get; set; }
        public string? WarehouseName { get; set; }

        [JsonIgnore]
        public string? InvoiceIdsString { get; set; }
        [JsonIgnore]
        public string? InvoiceNamesString { get; set; }
        [JsonIgnore]
        public string? CheckIdsString { get; set; }
        [JsonIgnore]
        public string? CheckNamesString { get; set; }
        public IList<NameDto> AppliedOrders { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public bool Received { get; set; }


        /// <summary>
        /// Rebuilds AppliedOrders from scratch, so a second call gives the same list rather than
        /// duplicates. Example: InvoiceIdsString "12;15", InvoiceNamesString "A;B", CheckIdsString
        /// "7" and CheckNamesString "C" yield three items: 12/A and 15/B as Invoice, then 7/C as
        /// BillCustomerCredit.
        /// </summary>
        public void BuildInvoiceNames()
        {
            AppliedOrders = new List<NameDto>();

            // A null string gives an empty list, but every ';'-separated part must parse as a
            // long. An empty part, such as one left by a trailing separator, makes Convert.ToInt64
            // throw FormatException.
            List<long> invoiceIdsArray = InvoiceIdsString?.Split(';').Select(x => Convert.ToInt64(x)).ToList();
            invoiceIdsArray ??= new List<long>();

            List<string> nameStrings = InvoiceNamesString?.Split(';').ToList();
            nameStrings ??= new List<string>();

            for (int i = 0; i < invoiceIdsArray.Count; i++)
            {
                var invoiceId = invoiceIdsArray[i];
                // Names are matched to ids by position, so the name string needs at least as many
                // parts as the id string. Fewer names make this index throw, and extra names are
                // ignored.
                var invoiceName = nameStrings[i];

                BusinessObjectType objectType = BusinessObjectType.Invoice;

                NameDto item = new NameDto
                {
                    Id = invoiceId,
                    Name = invoiceName,
                    BusinessObjectType = objectType,
                };
                AppliedOrders.Add(item);
            }


            // Checks are parsed the same way and appended after all invoices, with the same rule
            // that names match ids by position.
            List<long> checkIdsArray = CheckIdsString?.Split(';').Select(x => Convert.ToInt64(x)).ToList();
            checkIdsArray ??= new List<long>();

            List<string> checkNameStrings = CheckNamesString?.Split(';').ToList();
            checkNameStrings ??= new List<string>();

            for (int i = 0; i < checkIdsArray.Count; i++)
            {
                var checkId = checkIdsArray[i];
                var checkName = checkNameStrings[i];

                BusinessObjectType objectType = BusinessObjectType.BillCustomerCredit;

                NameDto item = new NameDto
                {
                    Id = checkId,
                    Name = checkName,
                    BusinessObjectType = objectType,
                };
                AppliedOrders.Add(item);
            }
        }
    }
}
