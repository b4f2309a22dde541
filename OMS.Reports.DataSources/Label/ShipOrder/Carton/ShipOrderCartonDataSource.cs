/*
 * Holds one ship-order carton or pallet label, with its carton item lines in Items. Built on
 * BaseShipOrderLabelDataSource, it adds order numbers, pallet data, addresses and box and pallet
 * counts. Each count or block comes with a Show flag, so a report can hide a section while the
 * value stays in the row. All values are set by the caller, apart from two unit captions that
 * start with defaults.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using Newtonsoft.Json;

namespace OMS.Reports.DataSources.Label.ShipOrder.Carton
{
    [HighlightedClass]
    public class ShipOrderCartonDataSource : BaseShipOrderLabelDataSource
    {
        /// <summary>
        /// These defaults apply only while the caller leaves the captions alone; the capitalized
        /// and inline forms are separate strings, so changing one does not change the other.
        /// </summary>
        [HighlightedMember] public string UnitLabelSingular { get; set; } = "Pallet";
        [HighlightedMember] public string UnitLabelInlineSingular { get; set; } = "pallet";

        [HighlightedMember] public string Name { get; set; }
        [HighlightedMember] public IList<ShipOrderCartonItemDataSource> Items { get; set; }
        /// <summary>
        /// TotalCartons is nullable and TotalQty is not, so a missing carton total is kept distinct
        /// from zero while the quantity total always has a value.
        /// </summary>
        [HighlightedMember] public decimal? TotalCartons { get; set; }
        [HighlightedMember] public string SaleOrderNumber { get; set; }
        [HighlightedMember] public string TransferOrderNumber { get; set; }
        [HighlightedMember] public string ShipOrderNumber { get; set; }
        [HighlightedMember] public string Barcode { get; set; }
        [HighlightedMember] public string OrderNotes { get; set; }
        [HighlightedMember] public bool HideCustomerNameLabel { get; set; }
        // Pallet label fields
        [HighlightedMember] public bool PalletLabel { get; set; }
        [HighlightedMember] public string PalletNumber { get; set; }
        [HighlightedMember] public string PalletLocationName { get; set; }
        /// <summary>
        /// PalletIndex and TotalPalletsCount are independent ints, and nothing here checks one
        /// against the other.
        /// </summary>
        [HighlightedMember] public int PalletIndex { get; set; }
        [HighlightedMember] public int TotalPalletsCount { get; set; }
        [HighlightedMember] public decimal TotalQty { get; set; }
        /// <summary>
        /// An array that stays null unless assigned.
        /// </summary>
        [HighlightedMember] public OrderNoteReportRow[] PalletNotes { get; set; }
        [HighlightedMember] public string WarehouseAddress { get; set; }
        // Address fields
        [HighlightedMember] public string BillingAddress { get; set; }
        [HighlightedMember] public string ShippingAddress { get; set; }
        [HighlightedMember] public int Index { get; set; }
        [HighlightedMember] public int BoxCount { get; set; }
        /// <summary>
        /// Each Show flag defaults to false and is separate from its count, so a non-zero count
        /// stays hidden until the caller sets its flag.
        /// </summary>
        [HighlightedMember] public bool ShowBoxCount { get; set; }
        [HighlightedMember] public int PalletCount { get; set; }
        [HighlightedMember] public bool ShowPalletCount { get; set; }
        [HighlightedMember] public DateTime? Date { get; set; }
        [HighlightedMember] public string PackagingName { get; set; }
        // Location Tag block
        [HighlightedMember] public string LocationTagName { get; set; }
        [HighlightedMember] public decimal? LocationTagBoxes { get; set; }
        [HighlightedMember] public string LocationTagNote { get; set; }
        [HighlightedMember] public string LocationTagLabel { get; set; }
        [HighlightedMember] public string LocationTagBoxesLabel { get; set; }
        /// <summary>
        /// Gates the whole location tag block; the tag fields above it can be filled while the
        /// block stays hidden.
        /// </summary>
        [HighlightedMember] public bool ShowLocationTag { get; set; }
    }
}
