/*
 * Request to create a vendor credit from a customer credit. It carries the source credit id,
 * vendor, warehouse, per-line choices and an allocation flag.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Vendor;
using System.Collections.Generic;

namespace OMS.Models.Shared.VendorCredit.Create;

public class CreateVendorCreditByCustomerCreditModel
{
    public long CustomerCreditId { get; set; }

    public VendorListDto Vendor { get; set; }

    public NameDto Warehouse { get; set; }

    public IList<CreateVendorCreditByCustomerCreditItemModel> Items { get; set; }

    public bool NeedAllocate { get; set; }
}
