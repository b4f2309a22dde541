/*
 * Describes one purchase order line as sent for saving, holding quantity and packaging figures,
 * grouping data, linked documents and nested child lines. ChildItems holds further contracts of
 * the same type, so lines can form a tree. Numeric values are nullable, and only WarehouseInfos
 * gets a value at construction.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules.Interfaces;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PurchaseOrder.Save;

public class PurchaseOrderItemShortContract : ITargetNotes,
    ITargetOrderDescription,
    ICategoryRelation,
    IBrandRelation,
    IHaveOrderTags,
    IShortCartonCaseOrderItem,
    IOrderItemCustomData,
    IUnitOfMeasuredOrderItem
{
    /// <summary>
    /// Starts WarehouseInfos as an empty list so code adding warehouse rows needs no null check;
    /// every other collection stays null until set.
    /// </summary>
    public PurchaseOrderItemShortContract()
    {
        WarehouseInfos = new List<PurchaseOrderItemWarehousesInfo>();
    }

    public long? Id { get; set; }
    public long? ItemId { get; set; }
    /// <summary>
    /// A plain int, so it is 0 when not sent.
    /// </summary>
    public int Index { get; set; }
    public decimal? ItemCost { get; set; }
    public decimal? Qty { get; set; }
    public decimal? CasePack { get; set; }
    public decimal? QtyCasePack { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? NumberOfPallets { get; set; }
    public decimal? Amount { get; set; }
    /// <summary>
    /// Ids of other lines merged into this one; it stays null unless set.
    /// </summary>
    public long[] MergedItemIds { get; set; }
    public long? GroupId { get; set; }
    public decimal? OrderedInGroup { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public long? CartonCBMRuleId { get; set; }
    public string TermsAndConditions { get; set; }
    public OrderItemGroupMode OrderItemGroupMode { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public IList<PurchaseOrderItemWarehousesInfo> WarehouseInfos { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public PurchaseOrderItemLinkToCltModel LinkToClt { get; set; }
    public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }
    public PurchaseOrderItemShortContract[] ChildItems { get; set; }
    public OrderItemCustomDataModel CustomData { get; set; }
    public NameDescriptionDto DynamicDictionaryArea { get; set; }
    public long? BasedOnPurchaseOrderItemId { get; set; }
    public decimal? Weight { get; set; }
    public DateTime? EstTimeOfArrival { get; set; }
    public bool IsSubtotal { get; set; }
    public string SubtotalDescription { get; set; }
    public DimensionGroupModel DimensionsGroup { get; set; }
    public bool IsDimensionGroupItem { get; set; }
    public bool IsVendorDescriptionSet { get; set; }
}
