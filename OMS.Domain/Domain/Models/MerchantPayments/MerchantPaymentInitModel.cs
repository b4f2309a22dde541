/*
 * Gathers what a merchant payment needs before it starts. This covers the order or orders paid,
 * amount, card or customer, fee percent and amount, deposit account or vendor, payment method, and
 * flags for edit, cancel, dialog use and applying account payments to open invoices. The class
 * only carries values; it checks nothing.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.MerchantPayments
{
    public class MerchantPaymentInitModel
    {
        public long? OrderId { get; set; }
        public string OrderNumber { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
        /// <summary>
        /// OrderId and OrderNumber name one order while OrdersInfos holds a list; the class does
        /// not check that they agree.
        /// </summary>
        public List<NameDto> OrdersInfos { get; set; }
        public decimal? Amount { get; set; }
        public long? CreditCardId { get; set; }
        public long? CustomerId { get; set; }
        public string Email { get; set; }
        public bool IsEdit { get; set; }
        public bool Canceled { get; set; }
        public MerchantPaymentType MerchantPaymentType { get; set; }
        public bool WorkInDialog { get; set; }
        public long? WarehouseId { get; set; }
        public System.Guid? SaleOrderInternalUniqueId { get; set; }
        public bool AutomaticallyApplyPaymentFromAccountToOpenInvoices { get; set; }
        public bool DoNotHandleCancel { get; set; }
        /// <summary>
        /// Fee percent and fee amount are stored separately and not derived from each other or from
        /// Amount.
        /// </summary>
        public decimal? CreditCardFeePercent { get; set; }
        public decimal? CreditCardFeeAmount { get; set; }
        public long? DepositToChartOfAccountId { get; set; }
        public long? DepositVendorId { get; set; }
        public string CheckNumber { get; set; }
        public string Memo { get; set; }
        public MerchantPaymentCanceledInformationModel CanceledInformation { get; set; }
        public bool IsEmployeeSavingCustomerConfiguration { get; set; }
        public System.Guid? InstanceId { get; set; }
        public PaymentType PaymentMethod { get; set; }
        public string StatusDescription { get; set; }
        public OMS.Models.Shared.Customer.CustomerFullInfoDto Customer { get; set; }
        public string WorkstationId { get; set; }
        public string Source { get; set; }
    }
}
