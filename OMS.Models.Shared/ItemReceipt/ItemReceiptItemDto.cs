/*
 * Carries one line of an item receipt with its links to purchase, assembly, transfer,
 * container-load, sale and ship orders. Several links arrive as flat semicolon-joined strings or
 * JSON text in properties marked JsonIgnore. MapInfo turns these into the serialized lists and
 * models, so it has to run after those strings are filled and before the lists are read.
 * CreateLotNumber works separately: it derives the LotNumber label from the packing allocations
 * passed to it. Nested lines are held as further instances in ChildItems.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.TransferOrder;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.ItemReceipt;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.ItemReceipt;

public class ItemReceiptItemDto : BaseDto,
        IUomItemReceiptItemEx,
        ITargetNotes,
        ITargetOrderDescription,
        IBrandRelation,
        ICategoryRelation,
        IHaveOrderTags,
        IOrderItemCustomData,
        IDynamicDictionaryAreaSingleRelation,
        IDynamicDictionaryBaseRelation
{
    public Guid? SectionId { get; set; }

    /// <summary>
    /// Creates empty lists for tags, notes, descriptions, brands, categories, damaged items, child
    /// items and scan log ids. SaleOrders, SaleOrderQtyInfo, ShipOrders, SaleShipOrderItemIds and
    /// LocationInfo are not created here and stay null until MapInfo builds them.
    /// </summary>
    public ItemReceiptItemDto()
    {
        Tags = new List<OrderTagDto>();
        Notes = new List<OrderNoteDto>();
        Descriptions = new List<OrderDescriptionDto>();
        Brands = new List<BrandDto>();
        Categories = new List<NameDescriptionDto>();
        DamagedItems = new List<DamagedItemModel>();
        ChildItems = new List<ItemReceiptItemDto>();
        LinkedScanLogIds = new List<long>();
    }

    /// <summary>
    /// Уникальный идентификатор элемента 
    /// </summary>
    public Guid UniqueIdentifier { get; set; }

    public long? ItemReceiptId { get; set; }

    /// <summary>
    /// Идентификат товара
    /// </summary>
    public long? ItemId { get; set; }

    /// <summary>
    /// Индекс
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// Товар
    /// </summary>
    public SellingItemModel Item { get; set; }

    /// <summary>
    /// Идентификатор изображения
    /// </summary>
    public long? ImageId { get; set; }

    /// <summary>
    /// Название товара
    /// </summary>
    public string ItemName { get; set; }

    /// <summary>
    /// Sku
    /// </summary>
    public string ItemSku { get; set; }

    /// <summary>
    /// Идентификатор строки в PurchaseOrder
    /// </summary>
    public long? ItemReceiptItemId { get; set; }

    /// <summary>
    /// Кол-во отделяемое от ручки UoM 
    /// </summary>
    public decimal? Qty { get; set; }

    /// <summary>
    /// Отсканированное кол-во 
    /// </summary>
    public decimal? ScannedQty { get; set; }

    /// <summary>
    /// Поврежденное кол-во
    /// </summary>
    public decimal? DamagedQty { get; set; }

    /// <summary>
    /// case pack
    /// </summary>
    public decimal? CasePack { get; set; }

    /// <summary>
    /// Кол-во ручек
    /// </summary>
    public decimal? QtyCasePack { get; set; }

    /// <summary>
    /// Case per Pallet
    /// </summary>
    public decimal? CasePerPallet { get; set; }

    /// <summary>
    /// Деревянные паллеты
    /// </summary>
    public decimal? NumberOfPallets { get; set; }
    public long? CartonCBMRuleId { get; set; }

    public CartonCBMRuleDto CartonCBMRule { get; set; }

    /// <summary>
    /// Кол-во в наличии в списании 
    /// </summary>
    public decimal QtyInStock { get; set; }

    public decimal? OriginalItemCost { get; set; }

    /// <summary>
    /// Стоимость
    /// </summary>
    public decimal? ItemCost { get; set; }

    /// <summary>
    /// Сумма
    /// </summary>
    public decimal? Amount { get; set; }

    /// <summary>
    /// Идентификатор строки в <see cref="PurchaseOrder"/>
    /// </summary>
    public long? PurchaseOrderItemId { get; set; }

    /// <summary>
    /// Идентификатор строки в <see cref="AssemblyOrder"/>
    /// </summary>
    public long? AssemblyOrderItemId { get; set; }

    /// <summary>
    /// Кол-во данного товара в заказе на приобритение
    /// </summary>
    public decimal? PurchaseOrderItemQty { get; set; }
    public decimal? PurchaseOrderItemReceivedQty { get; set; }
    public decimal? PurchaseOrderItemCancelledQty { get; set; }
    public decimal? PurchaseOrderItemSellerShippedQty { get; set; }

    public long? PurchaseOrderId { get; set; }

    /// <summary>
    /// Номер заказа на закупку
    /// </summary>
    public string PurchaseOrderNumber { get; set; }

    public decimal NotReceivedPORQty { get; set; }

    /// <summary>
    /// Кол-во товара в заказе на приобритение которое еще не было принято на склад
    /// </summary>
    public decimal NotReceivedToStockQty { get; set; }

    public long? GroupId { get; set; }
    public decimal? OrderedInGroup { get; set; }

    public long? ProductionLineSchedulingId { get; set; }

    /// <summary>
    /// The location and unit-of-measure ids are left out of JSON, which carries the
    /// InventoryLocation and UnitOfMeasure objects instead.
    /// </summary>
    [JsonIgnore]
    public long? InventoryLocationId { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public InventoryLocationDto InventoryLocation { get; set; }

    public long? CustomerId { get; set; }
    public decimal? SaleOrderItemAvgRate { get; set; }

    /// <summary>
    /// IsHeader
    /// </summary>
    public bool IsHeader { get; set; }
    public long? ContainerLoadOrderItemId { get; set; }
    public decimal? ContainerLoadOrderQty { get; set; }
    public long? TransferOrderItemId { get; set; }
    public decimal NotReceivedTransferOrderItemQty { get; set; }

    /// <summary>
    /// Связан с контейнерной погрузкой
    /// </summary>
    public bool LinkedToCLT => ContainerLoadOrderItemId.HasValue;

    public string ConfirmedBarcode { get; set; }

    /// <summary>
    /// True only when AssemblyOrderQty has a value above zero; null, 0 or a negative quantity all
    /// give false.
    /// </summary>
    public bool FromProduction => AssemblyOrderQty is > 0;

    public decimal? AssemblyOrderQty { get; set; }

    /// <summary>
    /// Номер строки из прихода длф которой был создан приход возврата
    /// </summary>
    public long? ShipOrderItemId { get; set; }

    /// <summary>
    /// Filled by MapInfo from SaleShipOrderItemIdsString, and left as it was when that string is
    /// null or empty.
    /// </summary>
    public IList<long> SaleShipOrderItemIds { get; set; }

    [JsonIgnore]
    public string SaleShipOrderItemIdsString { get; set; }

    public IList<OrderTagDto> Tags { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }

    /// <summary>
    /// Описания для строк заказ
    /// </summary>
    public IList<OrderDescriptionDto> Descriptions { get; set; }

    /// <summary>
    /// Марки
    /// </summary>
    public List<BrandDto> Brands { get; set; }

    /// <summary>
    /// Категории
    /// </summary>
    public List<NameDescriptionDto> Categories { get; set; }

    public IList<DamagedItemModel> DamagedItems { get; set; }

    public IList<ItemReceiptItemDto> ChildItems { get; set; }

    /// <summary>
    /// The pallet identifier.
    /// </summary>
    public long? PalletId { get; set; }
    /// <summary>
    /// The pallet.
    /// </summary>
    public PalletListDto Pallet { get; set; }


    /// <summary>
    /// Semicolon-joined values that MapInfo reads position by position: the n-th quantity, sale
    /// order id, number, customer id, customer name and address all describe the same sale order.
    /// </summary>
    [JsonIgnore]
    public string Qtys { get; set; }
    [JsonIgnore]
    public string SaleOrderIds { get; set; }
    [JsonIgnore]
    public string SaleOrderNumbers { get; set; }
    [JsonIgnore]
    public string SaleOrderCustomerIds { get; set; }
    [JsonIgnore]
    public string SaleOrderCustomerNames { get; set; }
    [JsonIgnore]
    public string SaleOrderAddresses { get; set; }
    /// <summary>
    /// Built by MapInfo with each sale order once, sorted by id.
    /// </summary>
    public IList<SaleOrderCustomerShortDto> SaleOrders { get; set; }
    /// <summary>
    /// Holds one entry per position in Qtys, so a sale order listed twice gets two entries here but
    /// one in SaleOrders.
    /// </summary>
    public IList<QtyModel> SaleOrderQtyInfo { get; set; }
    public IList<QtyModel> NotReceivedSaleOrderQtyInfo { get; set; }


    [JsonIgnore]
    public IList<long> LinkedScanLogIds { get; set; }

    /// <summary>
    /// Ship order values, also paired by position in MapInfo; names and quantities are optional and
    /// are used only when their count matches the ids.
    /// </summary>
    [JsonIgnore]
    public string ShipOrderIds { get; set; }
    [JsonIgnore]
    public string ShipOrderNumbers { get; set; }
    [JsonIgnore]
    public string ShipOrderCustomerNames { get; set; }

    [JsonIgnore]
    public string ShipOrderQtys { get; set; }
    public IList<ShipOrderCustomerShortDto> ShipOrders { get; set; }

    public OrderItemCustomDataModel CustomData { get; set; }

    public NameDescriptionDto DynamicDictionaryArea { get; set; }

    public bool IsSubtotal { get; set; }

    public string SubtotalDescription { get; set; }

    public decimal? SubtotalAmount { get; set; }

    /// <summary>
    /// JSON text that MapInfo deserializes into DimensionGroup when it is not null or empty.
    /// </summary>
    [JsonIgnore]
    public string DimensionGroupInfo { get; set; }

    public DimensionGroupModel DimensionGroup { get; set; }

    /// <summary>
    /// Является товаром-группой
    /// </summary>
    public bool IsDimensionGroupItem { get; set; }

    /// <summary>
    /// JSON array of location id, sale order id and quantity entries that MapInfo turns into
    /// LocationInfo.
    /// </summary>
    [JsonIgnore]
    public string LocationsInfoJson { get; set; }

    public IList<ItemReceiptItemLocationInfoModel> LocationInfo { get; set; }

    /// <summary>
    /// Номер лота для печати этикетки
    /// </summary>
    public string LotNumber { get; set; }

    /// <summary>
    /// Expands the flat strings into lists, one independent step per group. Each step leaves its
    /// target unchanged when its source is missing or the counts disagree. A segment that does not
    /// parse as a number makes Parse or Convert throw, and the remaining steps then do not run.
    /// </summary>
    public void MapInfo()
    {
        //buyer   SaleOrderIds      34;35;36
        //buyer   SaleOrderNumbers  221;222;223
        //Payment Qtys              25;25;50
        //        SaleOrderAddresses
        //Delivery CustomerNames    name;name2;name3
        //Delivery CustomerIds      48776;77462;16352
        var qtys = Qtys?.Split(';').Select(decimal.Parse).ToArray();
        var saleOrderIds = SaleOrderIds?.Split(';').Select(long.Parse).ToArray();
        var saleOrderNumbers = SaleOrderNumbers?.Split(';').ToArray();
        var saleCustomerIds = SaleOrderCustomerIds?.Split(';').Select(long.Parse).ToArray();
        var saleCustomerNames = SaleOrderCustomerNames?.Split(';').ToArray();
        var addressesNames = SaleOrderAddresses?.Split(';').ToArray();

        // Lists are built only when quantities, ids, numbers and customer names all have the same
        // count; otherwise SaleOrderQtyInfo and SaleOrders keep their previous values. Customer
        // ids and addresses are used only when their count matches too, since a shorter list
        // cannot be paired by position; otherwise they stay null.
        if (qtys != null)
            if (saleOrderIds != null)
                if (qtys.Length == saleOrderIds.Length)
                    if (saleOrderNumbers?.Length == qtys.Length)
                        if (saleCustomerNames?.Length == qtys.Length)
                        {
                            SaleOrderQtyInfo = new List<QtyModel>();
                            SaleOrders = new List<SaleOrderCustomerShortDto>();
                            for (var i = 0; i < qtys.Length; i++)
                            {
                                SaleOrderQtyInfo.Add(new QtyModel { Id = saleOrderIds[i], Qty = qtys[i] });

                                // Skips an id that was already added, so the first occurrence's
                                // number and customer win. Example: ids 34;35;34 with quantities
                                // 25;25;50 give three SaleOrderQtyInfo entries but only two
                                // SaleOrders.
                                if (SaleOrders.All(x => x.Id != saleOrderIds[i]))
                                    SaleOrders.Add(new SaleOrderCustomerShortDto
                                    {
                                        Id = saleOrderIds[i],
                                        Name = saleOrderNumbers[i],
                                        CustomerId = saleCustomerIds?.Length == qtys.Length ? saleCustomerIds[i] : null,
                                        CustomerName = saleCustomerNames[i],
                                        FormattedAddress = addressesNames?.Length == qtys.Length ? addressesNames[i] : null,
                                        BusinessObjectType = BusinessObjectType.SaleOrder
                                    });
                            }

                            // Sorting happens after the loop, so SaleOrders ends up ordered by id
                            // (36, 34, 35 becomes 34, 35, 36), while SaleOrderQtyInfo keeps the
                            // input order.
                            SaleOrders = SaleOrders.OrderBy(x => x.Id).ToList();
                        }

        // Runs after SaleOrders is rebuilt so that each location entry can be linked to its sale
        // order. An entry whose SaleOrderId is not in SaleOrders gets a null SaleOrder, as does
        // every entry when SaleOrders is null. Only the location id is copied; InventoryLocation
        // is not set here.
        if (!string.IsNullOrEmpty(LocationsInfoJson))
        {
            // LocationInfo is replaced, not appended to, on each call with non-empty JSON.
            LocationInfo = new List<ItemReceiptItemLocationInfoModel>();
            var locs = JsonConvert.DeserializeObject<IList<ItemReceiptItemLocationInfo>>(LocationsInfoJson);
            foreach (var info in locs)
            {
                LocationInfo.Add(new ItemReceiptItemLocationInfoModel
                {
                    SaleOrder = SaleOrders?.FirstOrDefault(x => x.Id == info.SaleOrderId),
                    InventoryLocationId = info.InventoryLocationId,
                    Qty = info.Qty
                });
            }
        }
        //from ship order types
        //buyer   SaleOrderIds      34;35;36
        //buyer   SaleOrderNumbers  221;222;223
        var shipOrderIds = ShipOrderIds?.Split(';').Select(long.Parse).ToArray();
        var shipOrderNumbers = ShipOrderNumbers?.Split(';').ToArray();
        var shipOrderCustomerNames = ShipOrderCustomerNames?.Split(';').ToArray();
        var shipOrderQtys = ShipOrderQtys?.Split(';').Select(Convert.ToDecimal).ToArray();
        // Customer names and quantities are each used only when their count equals the id count;
        // otherwise every ship order gets null for that value.
        var hasShipOrderQty = shipOrderQtys != null && shipOrderIds != null && shipOrderQtys.Length == shipOrderIds.Length;
        var hasShipOrderCustomerName = shipOrderCustomerNames != null && shipOrderIds != null && shipOrderCustomerNames.Length == shipOrderIds.Length;
        // Ship orders need matching id and number counts, and ShipOrders keeps its previous value
        // when the counts differ. Unlike SaleOrders, they are deduplicated by id but kept in input
        // order.
        if (shipOrderIds != null)
            if (shipOrderNumbers != null)
                if (shipOrderIds.Length == shipOrderNumbers.Length)
                {
                    ShipOrders = new List<ShipOrderCustomerShortDto>();

                    for (var i = 0; i < shipOrderIds.Length; i++)
                    {
                        if (ShipOrders.All(x => x.Id != shipOrderIds[i]))
                        {
                            ShipOrders.Add(new ShipOrderCustomerShortDto
                            {
                                Id = shipOrderIds[i],
                                Name = shipOrderNumbers[i],
                                CustomerName = hasShipOrderCustomerName ? shipOrderCustomerNames[i] : null,
                                Qty = !hasShipOrderQty ? null : shipOrderQtys[i],
                                BusinessObjectType = BusinessObjectType.ShipOrder
                            });
                        }
                    }
                }

        // Replaces SaleShipOrderItemIds with the parsed ids in order, so "7;9" gives 7 and 9.
        if (!string.IsNullOrEmpty(SaleShipOrderItemIdsString))
            SaleShipOrderItemIds = SaleShipOrderItemIdsString.Split(";")
                .Select(id => Convert.ToInt64(id))
                .ToList();

        if (!string.IsNullOrEmpty(DimensionGroupInfo))
            DimensionGroup = JsonConvert.DeserializeObject<DimensionGroupModel>(DimensionGroupInfo);
    }

    /// <summary>
    /// Sets LotNumber, the label used for printing, from the packing allocations that belong to
    /// this line. Pallets or freight packs come first, then inventory locations. LotNumber is left
    /// unchanged when nothing applies, including when the list is null or empty.
    /// </summary>
    public void CreateLotNumber(IList<ItemReceiptPackingItemDto> packingItems)
    {
        // An allocation belongs to this line through OrderItemId matching Id when OrderItemId is
        // set, or else through OrderItemUniqueIdentifier matching UniqueIdentifier. Case
        // allocations are excluded.
        var allocationsForThisItem = packingItems?
            .Where(x => ((x.OrderItemId.HasValue && x.OrderItemId == Id) || (!x.OrderItemId.HasValue && x.OrderItemUniqueIdentifier == UniqueIdentifier)) && !x.IsCaseAllocation())
            .ToList();
        if (allocationsForThisItem is null || allocationsForThisItem.Count == 0)
        {
            return;
        }
        var hasPallets = allocationsForThisItem
            .Where(x => x.FreightPacking != null || x.Pallet != null)
            .ToList();
        if (hasPallets.Count > 0)
        {
            // True when no entry has a Pallet. Every entry here has a FreightPacking or a Pallet,
            // so all-null Pallets already implies the Any check. Example: two freight packs give
            // "2 Lots", while two freight packs plus one pallet give "3 Pallets".
            var freightPacks = hasPallets
                .Any(x => x.FreightPacking != null)
                && hasPallets.All(x => x.Pallet is null);
            // A single allocation uses its own PackingName instead of a count.
            if (hasPallets.Count == 1)
            {
                LotNumber = hasPallets.First().PackingName;
            }
            else
            {
                LotNumber =
                    $"{hasPallets.Count} {(freightPacks ? "Lots" : "Pallets")}";
            }
            // Returning here ranks pallets ahead of locations, even when those allocations also
            // carry inventory locations.
            return;
        }
        // Several locations give a count such as "3 Locations", one location gives its Name, and
        // none leaves LotNumber unchanged.
        var locations = allocationsForThisItem.Where(x => x.InventoryLocation is not null).ToList();
        if (locations.Count > 1)
        {
            LotNumber = $"{locations.Count} Locations";
            return;
        }

        if (locations.Count == 1)
        {
            LotNumber = locations.First().InventoryLocation.Name;
        }
    }
    
}
