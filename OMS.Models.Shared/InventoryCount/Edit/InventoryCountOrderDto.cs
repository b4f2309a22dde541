/*
 * Carries an inventory count order between server and client, with its header fields, rows,
 * assigned users, the creator's co-owner and stage-completion timestamps.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Edit;

public class InventoryCountOrderDto : BaseDto
{
    public string Number { get; set; }

    /// <summary>
    /// JsonIgnore keeps the raw key out of JSON, so the client sees only the nested Warehouse
    /// object.
    /// </summary>
    [JsonIgnore]
    public long? WarehouseId { get; set; }

    public WarehouseWithLocationDto Warehouse { get; set; }

    /// <summary>
    /// The same pattern holds here: the id is hidden and ScanLocation is serialized instead.
    /// </summary>
    [JsonIgnore]
    public long? ScanLocationId { get; set; }

    public InventoryLocationListDto ScanLocation { get; set; }

    public DateTime? Date { get; set; }
    /// <summary>
    /// A calendar date excluded from UTC conversion, unlike Date, which has no such attribute.
    /// </summary>
    [SkipUtcConversion] public DateTime? TargetCountDate { get; set; }
    public InventoryCountBucket Bucket { get; set; }

    [JsonIgnore]
    public long? CreatedById { get; set; }

    public UserDto CreatedBy { get; set; }

    public string Memo { get; set; }
    public bool SaveLocationsToItemsAsDefault { get; set; }
    public IList<InventoryCountOrderItemDto> Items { get; set; }
    public string CompanyNameSettings { get; set; }
    public IList<UserListItemDto> Users { get; set; }

    /// <summary>
    /// The creator's co-owner, when the creator's user record names one.
    /// </summary>
    public UserListItemDto CoUserOwner { get; set; }
    public DateTime? CountingFinishedDate { get; set; }
    public DateTime? ListingFinishedDate { get; set; }
    public DateTime? NotFoundItemsWereCleanedDate { get; set; }
}
