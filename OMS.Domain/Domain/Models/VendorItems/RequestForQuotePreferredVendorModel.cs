/*
 * Preferred vendor for a request for quote: group type, optional vendor id and name, two email
 * lists and a cost update date.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Vendor;
namespace OMS.Domain.Models.VendorItems;

public class RequestForQuotePreferredVendorModel : IdModel
{
    public VendorItemGroupType GroupType { get; set; }

    public long? VendorId { get; set; }

    public string VendorName { get; set; }

    public IList<string> VendorEmails { get; set; }

    public IList<string> VendorRateEmails { get; set; }
    public DateTime? CostUpdateDate { get; set; }
}
