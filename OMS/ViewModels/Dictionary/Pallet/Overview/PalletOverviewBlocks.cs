/*
 * Turns the parts of a pallet overview result into view models ready for display. Each block class
 * reports its BlockType and decides for itself whether it is visible. Most blocks wrap a DTO that
 * may be null and reach it through null-conditional access, so they fall back to SinglePallet,
 * zero, Open, null or an empty list instead of throwing. Blocks that hold collections replace a
 * null list with an empty one when they are built. Production and promised-to blocks build their
 * per-row child view models once, up front, and a row's text and flags depend on its allocation
 * status and target type. All visible wording comes from the localized Dictionary resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Dictionary.Pallet.Overview
{
    /// <summary>
    /// Header block. It is visible whenever a header DTO exists, and every property still returns a
    /// value when the DTO is null.
    /// </summary>
    public class PalletOverviewHeaderViewModel : PalletOverviewBlockViewModel
    {
        private readonly PalletOverviewHeaderDto _model;

        public PalletOverviewHeaderViewModel(PalletOverviewHeaderDto model)
        {
            _model = model;
        }

        public override PalletOverviewBlockType BlockType => PalletOverviewBlockType.Header;

        public override bool IsVisible => _model != null;

        public string PalletNumber => _model?.PalletNumber;

        /// <summary>
        /// With no header this falls back to SinglePallet, the same default the detail screen uses
        /// when it builds the customer block.
        /// </summary>
        public PalletSourceType SourceType => _model?.SourceType ?? PalletSourceType.SinglePallet;

        public DateTime? CreateDate => _model?.CreateDate;

        public decimal Qty => _model?.Qty ?? decimal.Zero;

        public string UnitOfMeasure => _model?.UnitOfMeasure;

        public bool HasUnitOfMeasure => !string.IsNullOrEmpty(UnitOfMeasure);

        public int ItemCount => _model?.ItemCount ?? 0;

        /// <summary>
        /// For exactly one item this shows that item's name; otherwise it formats ItemCount into
        /// the count resource, so 3 items give the "3 items" style text. When the model is null,
        /// IsSingleItem is false, so _model is never dereferenced and the count formats as 0.
        /// </summary>
        public string ItemName => IsSingleItem ? _model.ItemName : string.Format(Resources.Dictionary.l_PalletOverview_ItemsCount, ItemCount);

        public string ItemDescription => _model?.ItemDescription;

        /// <summary>
        /// This reads the raw count, so a null model and an ItemCount of 0 both count as not
        /// single.
        /// </summary>
        public bool IsSingleItem => _model != null && _model.ItemCount == 1;

        /// <summary>
        /// A description is shown only for a single item, because for several items the name line
        /// is a count rather than an item.
        /// </summary>
        public bool HasItemDescription => IsSingleItem && !string.IsNullOrEmpty(ItemDescription);
    }

    public class PalletOverviewInventoryViewModel : PalletOverviewBlockViewModel
    {
        private readonly PalletOverviewInventoryBlock _model;

        public PalletOverviewInventoryViewModel(PalletOverviewInventoryBlock model)
        {
            _model = model;
        }

        public override PalletOverviewBlockType BlockType => PalletOverviewBlockType.Inventory;

        public override bool IsVisible => _model != null;

        /// <summary>
        /// HasData always equals IsVisible here; HasNoData is its inverse, so the view can bind the
        /// empty-state text.
        /// </summary>
        public bool HasData => _model != null;

        public bool HasNoData => !HasData;

        public string NoDataText => Resources.Dictionary.l_PalletOverview_NoInventoryInformation;

        public string Title => Resources.Dictionary.l_PalletOverview_WhereIsItRightNow;

        public string WarehouseName => _model?.WarehouseName;

        public string InventoryLocationName => _model?.InventoryLocationName;
    }

    public class PalletOverviewItemsViewModel : PalletOverviewBlockViewModel
    {
        public PalletOverviewItemsViewModel(IList<PalletOverviewItemDto> items, PalletSourceType sourceType)
        {
            // A null list becomes an empty one, so the Rows.Any and Rows.Count calls below always
            // have a list to work on.
            Rows = items ?? new List<PalletOverviewItemDto>();
            SourceType = sourceType;
        }

        public PalletSourceType SourceType { get; }

        public override PalletOverviewBlockType BlockType => PalletOverviewBlockType.PalletItems;

        /// <summary>
        /// Shown only for mixed pallets that have at least one row; a single pallet hides this
        /// block even when it has rows.
        /// </summary>
        public override bool IsVisible => SourceType == PalletSourceType.MixedPallet && Rows.Any();

        public IList<PalletOverviewItemDto> Rows { get; }

        public string Title => Resources.Dictionary.l_PalletOverview_WhatIsOnThisPallet;

        /// <summary>
        /// Formats the number of rows into the lowercase count resource, so 4 rows give the "4
        /// items" style text.
        /// </summary>
        public string ItemCountText => string.Format(Resources.Dictionary.l_PalletOverview_ItemsCountLower, Rows.Count);
    }

    public class PalletOverviewProductionViewModel : PalletOverviewBlockViewModel
    {
        private readonly IList<PalletOverviewProductionBlock> _models;

        public PalletOverviewProductionViewModel(IList<PalletOverviewProductionBlock> models)
        {
            // Drops null entries and entries with no work order number. This is why every later
            // member can read WorkOrderNumber, or the first entry, without further checks.
            _models = (models ?? new List<PalletOverviewProductionBlock>())
                .Where(x => x != null && !string.IsNullOrEmpty(x.WorkOrderNumber))
                .ToList();

            // The separator flag is true for every work order except the last. Three orders give
            // true, true, false, which renders as "A, B, C" with no trailing comma.
            WorkOrders = _models
                .Select((x, index) => new PalletOverviewWorkOrderViewModel(x, index < _models.Count - 1))
                .ToList();
        }

        public override PalletOverviewBlockType BlockType => PalletOverviewBlockType.Production;

        /// <summary>
        /// Visible only if at least one work order survived the filter in the constructor.
        /// </summary>
        public override bool IsVisible => HasData;

        public bool HasData => _models.Count > 0;

        public bool HasNoData => !HasData;

        public string NoDataText => Resources.Dictionary.l_PalletOverview_NoProductionInformation;

        public string Title => Resources.Dictionary.l_PalletOverview_WhereDidItComeFrom;

        public IList<PalletOverviewWorkOrderViewModel> WorkOrders { get; }

        public string WorkOrderNumbers => string.Join(", ", _models.Select(x => x.WorkOrderNumber));

        /// <summary>
        /// Date and CreatedBy come only from the first kept entry and are null when the filter left
        /// none.
        /// </summary>
        public DateTime? Date => _models.FirstOrDefault()?.Date;

        public string CreatedBy => _models.FirstOrDefault()?.CreatedBy;
    }

    /// <summary>
    /// One work order entry in the production list, with its own trailing comma flag.
    /// </summary>
    public class PalletOverviewWorkOrderViewModel
    {
        private readonly PalletOverviewProductionBlock _model;

        public PalletOverviewWorkOrderViewModel(PalletOverviewProductionBlock model, bool hasSeparator)
        {
            _model = model;
            HasSeparator = hasSeparator;
        }

        public string WorkOrderNumber => _model.WorkOrderNumber;

        /// <summary>
        /// A link reference is built only when the work order has an Id; otherwise it is null. The
        /// detail screen's open command also ignores references that have no Id.
        /// </summary>
        public NameDto WorkOrder =>
            _model.WorkOrderId.HasValue
                ? new NameDto(_model.WorkOrderId, _model.WorkOrderNumber, BusinessObjectType.WorkOrder)
                : null;

        public bool HasSeparator { get; }

        /// <summary>
        /// The comma that follows this entry; it is empty for the last entry.
        /// </summary>
        public string Separator => HasSeparator ? "," : string.Empty;
    }

    /// <summary>
    /// One allocation row. It is shared by the promised-to block and by the Allocations and
    /// Transfers lists on the detail screen.
    /// </summary>
    public class PalletOverviewPromisedToRowViewModel
    {
        private readonly PalletOverviewAllocationDto _model;

        public PalletOverviewPromisedToRowViewModel(PalletOverviewAllocationDto model)
        {
            _model = model;
        }

        /// <summary>
        /// IsAllocated decides Detail, TargetText, ShipOrderText and AvailableText.
        /// </summary>
        public bool IsAllocated => _model.Status == PalletAllocationStatus.Allocated;

        /// <summary>
        /// Both Transfer and OpenTransfer targets count as transfers; the detail screen uses this
        /// flag to fill Transfers.
        /// </summary>
        public bool IsTransfer => _model.TargetType == BusinessObjectType.Transfer ||
                                  _model.TargetType == BusinessObjectType.OpenTransfer;

        public string StatusName => _model.Status.GetEnumName();

        public string CustomerName => _model.CustomerName;

        public string ItemName => _model.ItemName;

        /// <summary>
        /// Returns the target number only when the target is a sale order, and null for any other
        /// target type.
        /// </summary>
        public string SaleOrderNumber => _model.TargetType == BusinessObjectType.SaleOrder ? _model.TargetNumber : null;

        public string ShipOrderNumber => _model.ShipOrderNumber;

        public string UnitOfMeasureName => _model.UnitOfMeasure?.Abbreviation;

        /// <summary>
        /// Chooses the quantity by status: Allocated gives AllocatedQty, Shipped gives ShippedQty,
        /// and any other status gives FreeQty.
        /// </summary>
        public decimal Qty =>
            _model.Status == PalletAllocationStatus.Allocated
                ? _model.AllocatedQty
                : _model.Status == PalletAllocationStatus.Shipped
                    ? _model.ShippedQty
                    : _model.FreeQty;

        public string QtyText
        {
            get
            {
                // Formats AllocatedQty whatever the status is. When the unit has an abbreviation,
                // it is appended after a single space.
                string qty = string.Format(Shared.Common.RoundConstants.QtyShortStringFormat, _model.AllocatedQty);
                string abbreviation = _model.UnitOfMeasure?.Abbreviation;

                return string.IsNullOrEmpty(abbreviation) ? qty : $"{qty} {abbreviation}";
            }
        }

        public string Name
        {
            get
            {
                // Fallback order: the customer name first, then the destination warehouse name,
                // then the Unallocated resource text.
                if (!string.IsNullOrEmpty(_model.CustomerName))
                {
                    return _model.CustomerName;
                }

                return string.IsNullOrEmpty(_model.WarehouseToName)
                    ? Resources.Dictionary.l_PalletOverview_Unallocated
                    : _model.WarehouseToName;
            }
        }

        public string Detail
        {
            get
            {
                // A row that is not allocated shows only the Available text, and the target and
                // ship order are not consulted.
                if (!IsAllocated)
                {
                    return Resources.Dictionary.l_PalletOverview_Available;
                }

                string targetText = BuildTargetText();
                string shipOrderText = string.IsNullOrEmpty(_model.ShipOrderNumber)
                    ? null
                    : string.Format(Resources.Dictionary.l_PalletOverview_ShipOrderNumber, _model.ShipOrderNumber);

                // When both texts exist they are joined with " · "; when only one exists it is
                // returned alone; when neither exists the result is null.
                if (string.IsNullOrEmpty(targetText))
                {
                    return shipOrderText;
                }

                return string.IsNullOrEmpty(shipOrderText) ? targetText : $"{targetText} · {shipOrderText}";
            }
        }

        /// <summary>
        /// A link to the allocation target that keeps the allocation's own target type, and is
        /// built only when TargetId is present.
        /// </summary>
        public NameDto Target =>
            _model.TargetId.HasValue
                ? new NameDto(_model.TargetId, _model.TargetNumber, _model.TargetType)
                : null;

        public NameDto ShipOrder =>
            _model.ShipOrderId.HasValue
                ? new NameDto(_model.ShipOrderId, _model.ShipOrderNumber, BusinessObjectType.SalesOrderShipOrder)
                : null;

        /// <summary>
        /// These expose the same pieces as Detail one by one. Each is null when its condition
        /// fails, so the Has* flags below can hide it.
        /// </summary>
        public string TargetText => IsAllocated ? BuildTargetText() : null;

        public string ShipOrderText =>
            IsAllocated && !string.IsNullOrEmpty(_model.ShipOrderNumber)
                ? string.Format(Resources.Dictionary.l_PalletOverview_ShipOrderNumber, _model.ShipOrderNumber)
                : null;

        public string AvailableText => IsAllocated ? null : Resources.Dictionary.l_PalletOverview_Available;

        public bool HasTarget => !string.IsNullOrEmpty(TargetText);

        public bool HasShipOrder => !string.IsNullOrEmpty(ShipOrderText);

        /// <summary>
        /// The separator appears only when both the target and the ship order are present, matching
        /// the " · " join in Detail.
        /// </summary>
        public bool HasSeparator => HasTarget && HasShipOrder;

        /// <summary>
        /// Returns null when there is no target number. Sale orders and both transfer types get a
        /// labelled format; any other type shows the bare number.
        /// </summary>
        private string BuildTargetText()
        {
            if (string.IsNullOrEmpty(_model.TargetNumber))
            {
                return null;
            }

            switch (_model.TargetType)
            {
                case BusinessObjectType.SaleOrder:
                    return string.Format(Resources.Dictionary.l_PalletOverview_SaleOrderNumber, _model.TargetNumber);
                case BusinessObjectType.Transfer:
                case BusinessObjectType.OpenTransfer:
                    return string.Format(Resources.Dictionary.l_PalletOverview_TransferNumber, _model.TargetNumber);
                default:
                    return _model.TargetNumber;
            }
        }
    }

    public class PalletOverviewPromisedToViewModel : PalletOverviewBlockViewModel
    {
        public PalletOverviewPromisedToViewModel(IList<PalletOverviewAllocationDto> allocations)
        {
            // Keeps only allocations whose AllocatedQty is above zero, so rows with zero or
            // negative quantity never appear in this block.
            Rows = (allocations ?? new List<PalletOverviewAllocationDto>())
                .Where(x => x.AllocatedQty > decimal.Zero)
                .Select(x => new PalletOverviewPromisedToRowViewModel(x))
                .ToList();
        }

        public override PalletOverviewBlockType BlockType => PalletOverviewBlockType.PromisedTo;

        public override bool IsVisible => Rows.Any();

        public IList<PalletOverviewPromisedToRowViewModel> Rows { get; }

        public string Title => Resources.Dictionary.l_PalletOverview_WhoItIsPromisedTo;

        /// <summary>
        /// The "full pallet allocated" text is used only when every kept row is Allocated; a single
        /// row in any other status switches it to "part is free". With no rows, All is true, but
        /// the block is hidden anyway.
        /// </summary>
        public string Subtitle => Rows.All(x => x.IsAllocated)
            ? Resources.Dictionary.l_PalletOverview_FullPalletAllocated
            : Resources.Dictionary.l_PalletOverview_PartOfPalletIsFree;
    }

    public class PalletOverviewPurchaseViewModel : PalletOverviewBlockViewModel
    {
        private readonly PalletOverviewPurchaseBlock _model;

        public PalletOverviewPurchaseViewModel(PalletOverviewPurchaseBlock model)
        {
            _model = model;
        }

        public override PalletOverviewBlockType BlockType => PalletOverviewBlockType.Purchase;

        public override bool IsVisible => _model != null;

        public string Title => Resources.Dictionary.l_PalletOverview_WhereDidItComeFrom;

        /// <summary>
        /// A null model gives an empty list, so PurchaseOrderNumbers becomes an empty string rather
        /// than throwing.
        /// </summary>
        public IList<NameDto> PurchaseOrders => _model?.PurchaseOrders ?? new List<NameDto>();

        public string PurchaseOrderNumbers => string.Join(", ", PurchaseOrders.Select(x => x.Name));

        public string VendorName => _model?.VendorName;

        public DateTime? ReceiveDate => _model?.ReceiveDate;

        public string ReceivedBy => _model?.ReceivedBy;

        public bool HasReceiveDate => ReceiveDate != null;

        public bool HasReceivedBy => !string.IsNullOrEmpty(ReceivedBy);
    }

    public class PalletOverviewReceivedViewModel : PalletOverviewBlockViewModel
    {
        private readonly PalletOverviewReceivedBlock _model;

        public PalletOverviewReceivedViewModel(PalletOverviewReceivedBlock model)
        {
            _model = model;
        }

        public override PalletOverviewBlockType BlockType => PalletOverviewBlockType.Received;

        /// <summary>
        /// Visibility needs a receipt number, while HasData needs only the DTO. A DTO without a
        /// receipt number therefore has data but stays hidden.
        /// </summary>
        public override bool IsVisible => !string.IsNullOrEmpty(_model?.ItemReceiptNumber);

        public bool HasData => _model != null;

        public bool HasNoData => !HasData;

        public string NoDataText => Resources.Dictionary.l_PalletOverview_NoReceiptInformation;

        public bool IsReceived => !string.IsNullOrEmpty(_model?.ItemReceiptNumber);

        public bool IsNotReceived => !IsReceived;

        public string Title => IsReceived
            ? Resources.Dictionary.l_PalletOverview_ReceivedIntoInventory
            : Resources.Dictionary.l_PalletOverview_NotReceivedIntoInventory;

        public DateTime? ReceiveDate => _model?.ReceiveDate;

        public string ItemReceiptNumber => _model?.ItemReceiptNumber;

        /// <summary>
        /// Defaults to Open when there is no model, so StatusName always has a value to describe.
        /// </summary>
        public ItemReceiptStatus Status => _model?.Status ?? ItemReceiptStatus.Open;

        public string StatusName => Status.GetEnumDescription();

        public string ReceivedInto
        {
            get
            {
                // Keeps the non-empty warehouse and location names and joins them with " / ",
                // giving "Main / A-01". With one name it returns that name alone; with neither it
                // returns null.
                List<string> parts = new[] { _model?.WarehouseName, _model?.InventoryLocationName }
                    .Where(x => !string.IsNullOrEmpty(x))
                    .ToList();

                return parts.Any() ? string.Join(" / ", parts) : null;
            }
        }
    }

    public class PalletOverviewScheduleViewModel : PalletOverviewBlockViewModel
    {
        private readonly PalletOverviewScheduleBlock _model;

        public PalletOverviewScheduleViewModel(PalletOverviewScheduleBlock model)
        {
            _model = model;
        }

        public override PalletOverviewBlockType BlockType => PalletOverviewBlockType.Schedule;

        /// <summary>
        /// Visible if either the requested ship date or the scheduled date is present.
        /// </summary>
        public override bool IsVisible => _model?.RequestedShipDate != null || _model?.ScheduledDate != null;

        public string Title => Resources.Dictionary.l_PalletOverview_WhenDoesItShip;

        public DateTime? RequestedShipDate => _model?.RequestedShipDate;

        public DateTime? ScheduledDate => _model?.ScheduledDate;
    }
}
