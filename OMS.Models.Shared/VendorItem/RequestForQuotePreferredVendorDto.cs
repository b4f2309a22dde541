/*
 * A vendor offered for a request for quote, with group type, vendor id and name, cost update date
 * and two email lists. ToString returns VendorName, so it is null when unset.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums.Vendor;

namespace OMS.Models.Shared.VendorItem;

public class RequestForQuotePreferredVendorDto : BaseDto, IVendorEmails
{
    public VendorItemGroupType GroupType { get; set; }

    public long VendorId { get; set; }

    public string VendorName { get; set; }

    public DateTime? CostUpdateDate { get; set; }

    public IList<string> VendorEmails { get; set; }

    public IList<string> VendorRateEmails { get; set; }


    public override string ToString()
    {
        return VendorName;
    }
}
