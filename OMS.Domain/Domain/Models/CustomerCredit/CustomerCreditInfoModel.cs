/*
 * Holds one credit line for display and selection: customer, credit number, return date,
 * warehouse, sales representative, item, quantities, price, tax and error details. Selected is the
 * only property here that raises a change notification, so a bound view sees changes to the
 * selection but not to the other fields.
 */
using System;
using OMS.Domain.Base;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.CustomerCredit
{
    public class CustomerCreditInfoModel : SimpleNotifyModel, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private bool _selected;

        public long? Id { get; set; }
        public long? CustomerId { get; set; }
        public string Customer { get; set; }
        public string CreditNumber { get; set; }
        public DateTime? ReturnDate { get; set; }
        public long? WarehouseId { get; set; }
        public string Warehouse { get; set; }
        public long? SalesRepresentativeId { get; set; }
        public string SalesRepresentative { get; set; }
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public decimal ItemAmount { get; set; }
        public decimal ReturnQty { get; set; }
        public long? InventoryLocationId { get; set; }
        public string ItemLocation { get; set; }
        public decimal ItemPrice { get; set; }
        public long? TaxCodeId { get; set; }
        public long? TaxItemId { get; set; }
        public decimal TaxRate { get; set; }

        public string QBId { get; set; }
        public string QBSyncToken { get; set; }
        public bool Error { get; set; }
        public string ErrorReason { get; set; }

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                // The notification fires after the value is stored, so listeners read the new
                // state; it fires even when the value did not change.
                OnPropertyChanged("Selected");
            }
        }
    }
}
