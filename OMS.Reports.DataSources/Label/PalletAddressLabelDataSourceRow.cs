/*
 * One flat row that feeds pallet labels, with the members of several layouts side by side. Every
 * member is an independent settable property with no logic, so a layout can bind any subset.
 * HighlightedClass and HighlightedMember mark the type and its members for the DevExpress report
 * designer's data source list.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label
{
    [HighlightedClass]
    public class PalletAddressLabelDataSourceRow
    {
        [HighlightedMember] public string ShipFrom { get; set; }
        [HighlightedMember] public string ShipToName { get; set; }
        [HighlightedMember] public string ShipTo { get; set; }
        [HighlightedMember] public string OrderNumber { get; set; }
        [HighlightedMember] public string ShipOrderNumber { get; set; }
        [HighlightedMember] public string PalletNumber { get; set; }
        /// <summary>
        /// Index and Count both start at 1, so a row its caller never numbers reads as 1 of 1
        /// rather than 0 of 0.
        /// </summary>
        [HighlightedMember] public int Index { get; set; } = 1;
        [HighlightedMember] public int Count { get; set; } = 1;
        /// <summary>
        /// Starts as "Pallet", so the unit text is not null on a fresh row.
        /// </summary>
        [HighlightedMember] public string UnitLabel { get; set; } = "Pallet";
        [HighlightedMember] public string ItemBarcode { get; set; }
        [HighlightedMember] public string ShipOrderBarcode { get; set; }
        [HighlightedMember] public string CompanyName { get; set; }
        /// <summary>
        /// Nullable, so a row may carry no date at all.
        /// </summary>
        [HighlightedMember] public DateTime? Date { get; set; }
        [HighlightedMember] public string CustomerDisplayName { get; set; }
        [HighlightedMember] public string StopNumber { get; set; }

        // The pallet label of the designer's custom layouts: the pallet and its package count, the
        // company and warehouse it ships from and the customer address it goes to.
        [HighlightedMember] public string PalletName { get; set; }
        [HighlightedMember] public string CompanyPhone { get; set; }
        [HighlightedMember] public string CompanyWebSite { get; set; }
        [HighlightedMember] public string WarehouseName { get; set; }
        [HighlightedMember] public string WarehousePhone { get; set; }
        [HighlightedMember] public string WarehouseCountryName { get; set; }
        /// <summary>
        /// PalletPackagesCount and TotalPalletPackagesCount are plain ints that read 0 when unset,
        /// and nothing here ties one to the other.
        /// </summary>
        [HighlightedMember] public int PalletPackagesCount { get; set; }
        [HighlightedMember] public int TotalPalletPackagesCount { get; set; }
        [HighlightedMember] public string InformationText { get; set; }
        [HighlightedMember] public string CustomerName { get; set; }
        [HighlightedMember] public string CustomerCountryName { get; set; }
        [HighlightedMember] public string CustomerCity { get; set; }
        [HighlightedMember] public string CustomerStreet { get; set; }
        [HighlightedMember] public string CustomerPhone { get; set; }
        [HighlightedMember] public string CustomerWarehouse { get; set; }
        [HighlightedMember] public string CustomerPostCode { get; set; }
        [HighlightedMember] public string CustomerBuildCorpus { get; set; }
        [HighlightedMember] public string CustomerSubDivisionName { get; set; }
        [HighlightedMember] public string CustomerSubBuildingPart { get; set; }
        [HighlightedMember] public string CustomerUnit { get; set; }

        // The production line's pallet label: the pallet, the storage address it stands at, the
        // item allocated on it and the label size it is printed in.
        [HighlightedMember] public long? PalletId { get; set; }
        /// <summary>
        /// PalletId and AddressId are nullable, so a row can name a pallet or address without a
        /// stored identifier. AddressActive reads false until set.
        /// </summary>
        [HighlightedMember] public long? AddressId { get; set; }
        [HighlightedMember] public string AddressName { get; set; }
        [HighlightedMember] public bool AddressActive { get; set; }
        [HighlightedMember] public string ItemName { get; set; }
        /// <summary>
        /// Nullable, so a missing quantity and a zero quantity stay distinct.
        /// </summary>
        [HighlightedMember] public decimal? AllocatedQty { get; set; }
        /// <summary>
        /// Uses the shared PalletAddressLabelSize enum, and an unset row holds that enum's zero
        /// value.
        /// </summary>
        [HighlightedMember] public OMS.Models.Shared.Enums.LabelSize.PalletAddressLabelSize Size { get; set; }
    }
}
