/*
 * One customer credit line to be turned into a vendor credit line, naming its vendor, labels and
 * whether delivery is requested.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Vendor;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.VendorCredit.Create;

public class CreateVendorCreditByCustomerCreditItemModel
{
    /// <summary>
    /// ItemName and ItemDescription are marked JsonIgnore, so Json.NET neither writes nor reads
    /// them.
    /// </summary>
    [JsonIgnore]
    public string ItemName { get; set; }

    [JsonIgnore]
    public string ItemDescription { get; set; }

    public Guid CustomerCreditItemIdentifier { get; set; }

    public long? CustomerCreditItemId { get; set; }
    public VendorListDto Vendor { get; set; }
    public List<LabelDto> Labels { get; set; }
    public bool RequestDelivery { get; set; }
}
