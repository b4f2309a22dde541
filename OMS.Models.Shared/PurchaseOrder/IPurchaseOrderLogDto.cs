/*
 * Read-only view of a purchase order's header data, extending IIdModel: vendor, warehouse, terms,
 * truck type, vendor PO number, key dates, option flags and order addresses. It has only getters,
 * so code holding this interface can read these values but not set them.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.PurchaseOrder
{
    public interface IPurchaseOrderLogDto : IIdModel
    {
        long? VendorId { get; }
        long? WarehouseId { get; }
        long? PaymentTermId { get; }
        long? TruckTypeId { get; }
        string VendorPONumber { get; }
        DateTime? PODate { get; }
        DateTime? ExpectedDate { get; }
        DateTime? CancelDate { get; }
        DateTime? ConfirmedDate { get; }
        DateTime? DueDate { get; }
        bool ChecklistOnlyForReceipt { get; }
        bool Consignment { get; }
        bool RequireVendorAcknowledgment { get; }
        bool AutomaticEmailConfirmation { get; }
        IList<OrderAddressDto> OrderAddresses { get; }
    }
}
