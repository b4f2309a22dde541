/*
 * One row of the payments summary report, with payment, customer, warehouse, card, merchant and
 * user columns. Orders arrive as three parallel semicolon-separated strings holding ids, names and
 * type codes. Map turns these strings into the Orders list of NameDto. The strings must therefore
 * be set before Map runs, and Orders is only filled once Map has run.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.Payment
{
    public class PaymentsSummaryListItemDto : BaseDto
    {
        public BusinessObjectType Type { get; set; }

        public DateTime? PaymentDate { get; set; }

        public string PaymentNumber { get; set; }

        public decimal TotalPaymentAmount { get; set; }

        public long CustomerId { get; set; }

        public string CustomerName { get; set; }

        public long WarehouseId { get; set; }

        public string WarehouseName { get; set; }

        public PaymentType PaymentType { get; set; }

        public CreditCardTypes CardType { get; set; }

        public string NumberOfPayment { get; set; }

        public string AuthCode { get; set; }

        public MerchantPaymentType? Charge { get; set; }

        public string CardName { get; set; }

        public string CashRegisterName { get; set; }

        public MerchantTransactionStatus Status { get; set; }

        public PaymentProviderType ProviderType { get; set; }

        /// <summary>
        /// Position i in each of these three strings describes the same order.
        /// </summary>
        public string OrderIdsStr { get; set; }

        public string OrderNamesStr { get; set; }

        public string OrderTypesStr { get; set; }

        public IList<NameDto> Orders { get; set; }

        public string UserName { get; set; }

        public ApplicationType ApplicationType { get; set; }

        public bool Received { get; set; }

        /// <summary>
        /// Builds Orders when both the ids string and the names string are non-empty; otherwise
        /// Orders keeps its previous value. For example, ids "12;40", names "A;B" and types "6;19"
        /// give (12, A, Invoice) and (40, B, SaleOrder).
        /// </summary>
        public void Map()
        {
            if (!String.IsNullOrEmpty(OrderIdsStr) && !String.IsNullOrEmpty(OrderNamesStr))
            {
                // A fresh list replaces any earlier Orders, so calling Map twice does not
                // duplicate entries.
                Orders = new List<NameDto>();

                string[] idsArr = OrderIdsStr.Split(';');
                string[] namesArr = OrderNamesStr.Split(';');
                // Names and types are read at every id index, so both strings need at least as
                // many entries as OrderIdsStr. A shorter string raises IndexOutOfRangeException.
                string[] typesArr = OrderTypesStr.Split(';');

                for (int i = 0; i < idsArr.Length; i++)
                {
                    string type = typesArr[i];
                    // Only codes 6, 9 and 19 are mapped. Any other code, including an empty entry,
                    // throws ArgumentOutOfRangeException and stops the whole mapping.
                    var boType = type switch
                    {
                        "6" => BusinessObjectType.Invoice,
                        "9" => BusinessObjectType.CustomerCredit,
                        "19" => BusinessObjectType.SaleOrder,
                        _ => throw new ArgumentOutOfRangeException()
                    };

                    // Convert.ToInt64 throws FormatException on a non-numeric or empty id. For
                    // example, a trailing semicolon in "12;" yields an empty last entry.
                    var newNameDto = new NameDto
                    {
                        Id = Convert.ToInt64(idsArr[i]),
                        Name = namesArr[i],
                        BusinessObjectType = boType
                    };

                    Orders.Add(newNameDto);
                }
            }
        }
    }
}
