/*
 * Paging filter for vendor credits by number, reference, warehouse, vendor, return date range,
 * brands, categories and labels, with ViewAll and a user id for access scope.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using System;

namespace OMS.Models.Shared.Filter.Vendor;

public class LandedCostVendorCreditFilter : BaseFilter
{
    public string Number { get; set; }
    public string ReferenceNumber { get; set; }
    public long? WarehouseId { get; set; }
    public long? VendorId { get; set; }
    public DateTime? ReturnDateFrom { get; set; }
    public DateTime? ReturnDateTo { get; set; }
    public IList<long> BrandIds { get; set; }
    public IList<long> CategoryIds { get; set; }
    public IList<long> LabelIds { get; set; }
    public bool ViewAll { get; set; }
    /// <summary>
    /// Newtonsoft.Json ignores UserId, so it has to be assigned in code.
    /// </summary>
    [JsonIgnore]
    public long? UserId { get; set; }
}
