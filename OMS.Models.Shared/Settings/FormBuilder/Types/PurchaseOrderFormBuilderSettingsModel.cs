/*
 * Declares thirty-one purchase order settings items, each a FormBuilderSettingsItemModel with a
 * DescriptionAttribute caption. Three header fields come first, then item columns mostly prefixed
 * Item, and the CBM items and box label option close the class. The class holds data only.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Fields and item columns of the purchase order form and its PDF.
/// </summary>
public class PurchaseOrderFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Cancel Date and Deposit Due share captions with SaleOrderFormBuilderSettingsModel, but this
    /// class declares them separately, so each form configures its own.
    /// </summary>
    [Description("Cancel Date")]
    public FormBuilderSettingsItemModel CancelDate { get; set; }

    /// <summary>
    /// Brands is a header field, distinct from the Item Brand column below.
    /// </summary>
    [Description("Brands")]
    public FormBuilderSettingsItemModel Brands { get; set; }

    [Description("Deposit Due")]
    public FormBuilderSettingsItemModel DepositDue { get; set; }

    [Description("Line Number")]
    public FormBuilderSettingsItemModel LineNumber { get; set; }

    [Description("Area")]
    public FormBuilderSettingsItemModel Area { get; set; }

    [Description("Item Image")]
    public FormBuilderSettingsItemModel ItemImage { get; set; }

    [Description("Item Name")]
    public FormBuilderSettingsItemModel ItemName { get; set; }

    [Description("Item Transaction Info")]
    public FormBuilderSettingsItemModel ItemTransactionInfo { get; set; }

    /// <summary>
    /// Here the caption reads Manufacturer Part Number, while the item receipt and sale order
    /// classes write Manufacture Part Number.
    /// </summary>
    [Description("Manufacturer Part Number")]
    public FormBuilderSettingsItemModel ManufacturerPartNumber { get; set; }

    [Description("Item Description")]
    public FormBuilderSettingsItemModel ItemDescription { get; set; }

    [Description("Item Brand")]
    public FormBuilderSettingsItemModel ItemBrand { get; set; }

    [Description("Item Category")]
    public FormBuilderSettingsItemModel ItemCategory { get; set; }

    /// <summary>
    /// Original, actual and order quantities are three separate columns, as are received, return
    /// and shipped quantities further down. None is computed from another in this class.
    /// </summary>
    [Description("Item Original Qty")]
    public FormBuilderSettingsItemModel ItemOriginalQty { get; set; }

    [Description("Item Actual Qty")]
    public FormBuilderSettingsItemModel ItemActualQty { get; set; }

    [Description("Item Order Qty")]
    public FormBuilderSettingsItemModel ItemOrderQty { get; set; }

    [Description("Item Unit Of Measure")]
    public FormBuilderSettingsItemModel ItemUnitOfMeasure { get; set; }

    [Description("Item In Stock")]
    public FormBuilderSettingsItemModel ItemInStock { get; set; }

    [Description("Item Incoming PO")]
    public FormBuilderSettingsItemModel ItemIncomingPo { get; set; }

    /// <summary>
    /// Item Price, Item Landed Cost and Item Amount are distinct money columns, configured
    /// independently.
    /// </summary>
    [Description("Item Price")]
    public FormBuilderSettingsItemModel ItemPrice { get; set; }

    [Description("Item Landed Cost")]
    public FormBuilderSettingsItemModel ItemLandedCost { get; set; }

    [Description("Item Amount")]
    public FormBuilderSettingsItemModel ItemAmount { get; set; }

    [Description("Item Received Qty")]
    public FormBuilderSettingsItemModel ItemReceivedQty { get; set; }

    [Description("Item Return Qty")]
    public FormBuilderSettingsItemModel ItemReturnQty { get; set; }

    [Description("Item Shipped Qty")]
    public FormBuilderSettingsItemModel ItemShippedQty { get; set; }

    [Description("Item Estimate Time Of Arrival")]
    public FormBuilderSettingsItemModel ItemEstimateTimeOfArrival { get; set; }

    [Description("Item Status")]
    public FormBuilderSettingsItemModel ItemStatus { get; set; }

    [Description("Item Channel")]
    public FormBuilderSettingsItemModel ItemChannel { get; set; }

    [Description("Item Tasks")]
    public FormBuilderSettingsItemModel ItemTasks { get; set; }

    /// <summary>
    /// Total CBM and Item CBM are separate items, so the per-item volume column and the total are
    /// configured apart.
    /// </summary>
    [Description("Total CBM")]
    public FormBuilderSettingsItemModel TotalCBM { get; set; }

    [Description("Item CBM")]
    public FormBuilderSettingsItemModel ItemCBM { get; set; }

    [Description("Print Box Label")]
    public FormBuilderSettingsItemModel PrintBoxLabel { get; set; }
}
