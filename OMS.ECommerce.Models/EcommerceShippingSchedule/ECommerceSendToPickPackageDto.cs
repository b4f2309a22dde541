/*
 * Describes one package sent to pick, with weights, dimensions, items, carrier and tracking data,
 * and defines value equality over it. Equals compares most fields directly, compares
 * PackageEntities in order and compares Items ignoring order through ItemsEquals. GetHashCode
 * hashes only the Count of each list, so any two packages that Equals finds equal also share a
 * hash. ShipOrderIds turns the single optional ShipOrderId into a list.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Item.Packaging;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceSendToPickPackageDto : IEquatable<ECommerceSendToPickPackageDto>
{
    public PackageItemDto PackageItem { get; set; }

    public decimal? TotalWeight { get; set; }

    public decimal? WeightLb { get; set; }

    public decimal? WeightOz { get; set; }

    public decimal? Length { get; set; }

    public decimal? Width { get; set; }

    public decimal? Height { get; set; }

    public int PackageCount { get; set; }

    public IList<long> PackageEntities { get; set; }

    public IList<ECommerceSendToPickPackageItemDto> Items { get; set; }

    public NameDto PackageType { get; set; }

    public string CommodityDescription { get; set; }

    public string CountryOfManufacture { get; set; }

    public string TrackingNumber { get; set; }

    public ShipOrderItemPackageDeliveryStatus Status { get; set; }

    public long? ShipOrderId { get; set; }

    public CarrierType CarrierType { get; set; }

    public bool HasLabel { get; set; }

    /// <summary>
    /// Excluded from JSON output and ignored by Equals and GetHashCode, like Carrier and
    /// ShippingTypeName.
    /// </summary>
    [JsonIgnore]
    public virtual long? CarrierId { get; set; }

    public virtual CarrierDto Carrier { get; set; }

    public virtual string ShippingTypeName { get; set; }

    /// <summary>
    /// Excluded from JSON output but still compared in Equals and hashed.
    /// </summary>
    [JsonIgnore]
    public int? PreselectedPackageType { get; set; }

    /// <summary>
    /// Returns true only if every compared field matches. PackageCount, ShipOrderId, CarrierType,
    /// HasLabel, CarrierId, Carrier and ShippingTypeName are not compared, so two packages that
    /// differ only in those fields count as equal.
    /// </summary>
    public bool Equals(ECommerceSendToPickPackageDto other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return Equals(PackageItem, other.PackageItem) && TotalWeight == other.TotalWeight && WeightLb == other.WeightLb && WeightOz == other.WeightOz && Length == other.Length &&
               Width == other.Width && Height == other.Height &&
               (PackageEntities == null ? other.PackageEntities == null : other.PackageEntities != null && PackageEntities.SequenceEqual(other.PackageEntities)) &&
               Equals(PackageType, other.PackageType) &&
               ItemsEquals(other.Items) && CommodityDescription == other.CommodityDescription && CountryOfManufacture == other.CountryOfManufacture &&
               TrackingNumber == other.TrackingNumber && Status == other.Status && PreselectedPackageType == other.PreselectedPackageType;
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Also requires the same runtime type, so an instance of a derived class never equals a
        // base instance through this overload.
        return obj.GetType() == GetType() && Equals((ECommerceSendToPickPackageDto)obj);
    }

    /// <summary>
    /// Matches the lists ignoring order: every item here must appear in otherItems as many times as
    /// here, by Qty and Item id.
    /// </summary>
    public bool ItemsEquals(IList<ECommerceSendToPickPackageItemDto> otherItems)
    {
        // Null-propagation makes a null list count as null, not 0. Null against an empty list
        // gives false here; two nulls pass and return true below.
        if (Items?.Count != otherItems?.Count)
        {
            return false;
        }

        if (Items == null || otherItems == null)
        {
            return true;
        }

        // For each item, counts the entries with the same Qty and Item id in both lists. Items
        // whose Item is null match each other by a null id. For example, this [A×2, A×2, B×1]
        // against other [A×2, B×1, B×1]: the counts are both 3, but A×2 occurs twice here and once
        // there, so the result is false.
        foreach (var thisItem in Items)
        {
            if (otherItems.Count(x => x.Qty == thisItem.Qty && x.Item?.Id == thisItem.Item?.Id) !=
                Items.Count(x => x.Qty == thisItem.Qty && x.Item?.Id == thisItem.Item?.Id))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Lists contribute only their counts, so reordering Items or PackageEntities leaves the hash
    /// unchanged. Status is added as its integer value.
    /// </summary>
    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(PackageItem);
        hashCode.Add(TotalWeight);
        hashCode.Add(WeightLb);
        hashCode.Add(WeightOz);
        hashCode.Add(Length);
        hashCode.Add(Width);
        hashCode.Add(Height);
        hashCode.Add(PackageEntities?.Count);
        hashCode.Add(PackageType);
        hashCode.Add(Items?.Count);
        hashCode.Add(CommodityDescription);
        hashCode.Add(CountryOfManufacture);
        hashCode.Add(TrackingNumber);
        hashCode.Add((int)Status);
        hashCode.Add(PreselectedPackageType);

        return hashCode.ToHashCode();
    }

    /// <summary>
    /// The ship orders the package belongs to (its ship order, when it has one).
    /// </summary>
    public IList<long> ShipOrderIds()
    {
        // Builds a new list on each call: one element when ShipOrderId has a value, otherwise
        // empty.
        return ShipOrderId.HasValue ? new List<long> { ShipOrderId.Value } : new List<long>();
    }
}
