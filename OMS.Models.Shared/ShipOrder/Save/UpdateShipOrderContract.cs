/*
 * Request bodies for saving a ship order and its lines. UpdateShipOrderContract carries the
 * header: dates, shipping method and carrier, addresses, notes, brands, categories, custom
 * dictionaries and fields, packaging, pallets, LTL and trailer details, holds and overrides, and
 * the lines themselves in ShippedList. UpdateShipOrderItemContract is one such line, with
 * quantities, case and pallet breakdowns, notes, descriptions, tags and landed cost links.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Save
{
    using OMS.Models.Shared.Dictionaries.CustomField;

    /// <summary>
    /// Its interfaces let shared code read and write notes, brands, categories, custom
    /// dictionaries, custom fields and the id without knowing this concrete type.
    /// </summary>
    public class UpdateShipOrderContract : BaseDto, ITargetNotes, IBrandRelation, ICategoryRelation, IContainsCustomDictionary, IIdModel, IContainsCustomFields
    {
        public DateTime? ActualShipDate { get; set; }
        public DateTime? ShipDate { get; set; }
        public DateTime? CancelDate { get; set; }
        public DateTime? PickupDate { get; set; }
        public long? ShippingMethodId { get; set; }
        public string ShippingInstructions { get; set; }
        public long? ShippingTypeId { get; set; }
        public CarrierDto Carrier { get; set; }
        public bool IsUpdateAllRelatedShipOrders { get; set; }
        public string BuyerName { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        public long? ShipToId { get; set; }
        public long? TruckTypeId { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }

        public string AmountToCollect { get; set; }
        public IList<ShipOrderPackingItemDto> Packaging { get; set; }
        public IList<OrderAddressDto> OrderAddresses { get; set; }
        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
        public IList<CustomFieldValueModel> CustomFields { get; set; }

        /// <summary>
        /// ShippingAddress here is a plain string, while structured addresses travel in
        /// OrderAddresses.
        /// </summary>
        public string ShippingAddress { get; set; }
        public string TermsAndConditions { get; set; }
        /// <summary>
        /// ShippedList is a concrete List, unlike most collection members here, and each entry is
        /// one UpdateShipOrderItemContract line.
        /// </summary>
        public List<UpdateShipOrderItemContract> ShippedList { get; set; }
        public IList<PalletListDto> Pallets { get; set; }
        public CustomerContactCardShortDto PhoneContactCard { get; set; }
        public int CountShipOrdersInSaleOrder { get; set; }
        public bool PrintDifferentBol { get; set; }

        /// <summary>
        /// SuggestedPickers and SuggestedCheckers start as empty lists, so they are not null on a
        /// newly built contract.
        /// </summary>
        public IList<UserListItemDto> SuggestedPickers { get; set; } = new List<UserListItemDto>();
        public IList<UserListItemDto> SuggestedCheckers { get; set; } = new List<UserListItemDto>();
        public IList<long> ItemsToDelete { get; set; }
        public bool AddOn { get; set; }

        public CreatePackingTaskDto CreatePackingTask { get; set; }
        public long? ShippingZoneId { get; set; }
        public string TrackingNumber { get; set; }
        public long? ScacCodeId { get; set; }
        /// <summary>
        /// The LTL pallet count, total weight and total cases are nullable, so leaving them unset
        /// is different from sending zero.
        /// </summary>
        public decimal? LtlNumOfPallets { get; set; }
        public decimal? TotalWeight { get; set; }
        public decimal? TotalCases { get; set; }
        public string PickupNumber { get; set; }
        public long? DriverId { get; set; }
        public long? LtlPaymentTermId { get; set; }

        /// <summary>
        /// PalletAllocations is left out of JSON, so a client cannot post it. It starts empty and
        /// only code inside the process fills it.
        /// </summary>
        [JsonIgnore]
        public IList<NameQtyDto> PalletAllocations { get; set; } = new List<NameQtyDto>();
        public bool SplitPartiallyNegativeNotReservedItems { get; set; }
        /// <summary>
        /// Keyed by a long id, and each entry holds its own list of PalletShipmentDto.
        /// </summary>
        public IDictionary<long, IList<PalletShipmentDto>> PalletShipment { get; set; }

        public bool HoldOrder { get; set; }
        public bool ForceReceiveTransfer { get; set; }

        public bool OverrideAccountShippingLock { get; set; }
        public string OverrideReason { get; set; }
        public string TrailerNumber { get; set; }
        public string SealNumber { get; set; }
        public string LtlSpecialInstructions { get; set; }
        public long? VendorCarrierId { get; set; }
        public long? OrderChecklistId { get; set; }
    }

    /// <summary>
    /// Its interfaces expose notes, descriptions, brands, categories, tags and custom item data to
    /// shared handlers.
    /// </summary>
    public class UpdateShipOrderItemContract : BaseDto, ITargetNotes, ITargetOrderDescription, IBrandRelation, ICategoryRelation, IHaveOrderTags, IBaseOrderItemCustomData
    {
        /// <summary>
        /// Qty is always present, while ScannedQty and the case and pallet figures are nullable and
        /// may be left unset.
        /// </summary>
        public decimal Qty { get; set; }
        public decimal? ScannedQty { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? QtyCasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }
        public long? CartonCBMRuleId { get; set; }

        public bool UpdateOnly { get; set; }
        public bool IsPicked { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        public IList<OrderDescriptionDto> Descriptions { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public IList<OrderTagDto> Tags { get; set; }
        /// <summary>
        /// Links this line to landed cost documents, and CustomData carries the line's extra custom
        /// data model.
        /// </summary>
        public IList<LandedCost.LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }
        public OMS.Models.Shared.Orders.OrderItemCustomDataModel CustomData { get; set; }
        public NameDescriptionDto DynamicDictionaryArea { get; set; }
    }
}
