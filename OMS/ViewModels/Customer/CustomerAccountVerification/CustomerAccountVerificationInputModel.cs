/*
 * Holds the inputs for a customer account verification: sale order and order ids, order number,
 * source warehouse, customer, business object type, totals and deposit figures, plus two callbacks
 * the receiver can invoke.
 */
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;

using System;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.CustomerAccountVerification
{
    public class CustomerAccountVerificationInputModel
    {
        public long?             SaleOrderId                { get; set; }
        public long?             OrderId                    { get; set; }
        public string            OrderNumber                { get; set; }
        public WarehouseDto      SourceWarehouse            { get; set; }
        public long              CustomerId                 { get; set; }
        public BusinessObjectType Type                      { get; set; }
        public bool              OpenFromTheList            { get; set; }
        public decimal           Total                      { get; set; }
        public decimal           PrepaymentTotal            { get; set; }
        public decimal?          DepositPercent             { get; set; }
        /// <summary>
        /// An async callback that yields a bool; this type only stores it, so the consumer decides
        /// whether and when it runs.
        /// </summary>
        public Func<Task<bool>>  QuickSaveAction            { get; set; }
        /// <summary>
        /// Defaults to false, so processing restrictions stay excluded unless a caller sets it.
        /// </summary>
        public bool              IncludeProcessingRestrictions { get; set; } = false;

        public decimal           UnsavedPaymentAmount       { get; set; }

        public decimal?          CreditAmount               { get; set; }
        
        public decimal?          ProcessingDepositPercent  { get; set; }

        public bool              CanTakeDepositPayment      { get; set; }

        public bool              HoldAlreadyOverridden      { get; set; }

        /// <summary>
        /// Unlike SaleOrderId, which keeps whatever was assigned, this delegate returns its value
        /// each time it is invoked.
        /// </summary>
        public Func<long?>       CurrentSaleOrderId          { get; set; }
    }
}
