/*
 * Gathers every pick order setting into one class of FormBuilderSettingsItemModel properties, each
 * captioned by DescriptionAttribute. The properties fall roughly into blocks: item and order
 * columns, print toggles, PDF options ending in Pdf, print preferences prefixed Preferences,
 * display switches, button names ending in BtnName, status names ending in StatusName, list
 * columns ending in Column, weight-sort labels ending in LabelName, and quick view columns
 * prefixed QuickView. These prefixes and suffixes exist only in property names, since the captions
 * omit them, so several captions repeat across blocks. The class has no logic of its own.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Pick order settings: item columns, print options and preferences, status and button names, and quick view columns.
/// </summary>
public class PickOrderFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Item and order columns run from Store down to Order Check List. Many of their captions recur
    /// in the QuickView block, so property names, not captions, tell the two sets apart.
    /// </summary>
    [Description("Store")]
    public FormBuilderSettingsItemModel Store { get; set; }

    [Description("Item UPC")]
    public FormBuilderSettingsItemModel ItemUpc { get; set; }

    [Description("Item Image")]
    public FormBuilderSettingsItemModel ItemImage { get; set; }

    [Description("Line Number")]
    public FormBuilderSettingsItemModel LineNumber { get; set; }

    [Description("Area")]
    public FormBuilderSettingsItemModel Area { get; set; }

    [Description("Item Name")]
    public FormBuilderSettingsItemModel ItemName { get; set; }

    /// <summary>
    /// The attribute still resolves to DescriptionAttribute despite the property name, because
    /// attribute names are looked up as types.
    /// </summary>
    [Description("Description")]
    public FormBuilderSettingsItemModel Description { get; set; }

    [Description("Item Barcode")]
    public FormBuilderSettingsItemModel ItemBarcode { get; set; }

    [Description("Brand")]
    public FormBuilderSettingsItemModel Brand { get; set; }

    [Description("Lot Number")]
    public FormBuilderSettingsItemModel LotNumber { get; set; }

    [Description("Route Number")]
    public FormBuilderSettingsItemModel RouteNumber { get; set; }

    [Description("Purchase Order Number")]
    public FormBuilderSettingsItemModel PurchaseOrderNumber { get; set; }

    [Description("Vendor Name")]
    public FormBuilderSettingsItemModel VendorName { get; set; }

    /// <summary>
    /// SHO Status and SHO Barcode keep the upper-case abbreviation only in their captions.
    /// QuickViewShoStatus reuses the SHO Status caption.
    /// </summary>
    [Description("SHO Status")]
    public FormBuilderSettingsItemModel ShoStatus { get; set; }

    [Description("SHO Barcode")]
    public FormBuilderSettingsItemModel ShoBarcode { get; set; }

    [Description("Expiration Date")]
    public FormBuilderSettingsItemModel ExpirationDate { get; set; }

    [Description("Carrier")]
    public FormBuilderSettingsItemModel Carrier { get; set; }

    /// <summary>
    /// Pallets here and QuickViewPallets further down share the same caption.
    /// </summary>
    [Description("Pallets")]
    public FormBuilderSettingsItemModel Pallets { get; set; }

    [Description("Location")]
    public FormBuilderSettingsItemModel Location { get; set; }

    [Description("Order Check List")]
    public FormBuilderSettingsItemModel OrderCheckList { get; set; }

    /// <summary>
    /// Print Grouped Cases is a separate property from Preferences Print Grouped Cases further
    /// down, although the wording overlaps. Each carries its own settings item.
    /// </summary>
    [Description("Print Grouped Cases")]
    public FormBuilderSettingsItemModel PrintGroupedCases { get; set; }

    [Description("Print SO PO Address Label")]
    public FormBuilderSettingsItemModel PrintSoPoAddressLabel { get; set; }

    /// <summary>
    /// The five PDF-related items below are independent properties, so enabling one, such as total
    /// quantity, does not set total weight, cases, pallets or awaiting PO details.
    /// </summary>
    [Description("Show Total Qty To Pick On PDF")]
    public FormBuilderSettingsItemModel ShowTotalQtyToPickOnPdf { get; set; }

    [Description("Show Total Weight On PDF")]
    public FormBuilderSettingsItemModel ShowTotalWeightOnPdf { get; set; }

    [Description("Show Num Of Cases On PDF")]
    public FormBuilderSettingsItemModel ShowNumOfCasesOnPdf { get; set; }

    [Description("Show Num Of Pallets On PDF")]
    public FormBuilderSettingsItemModel ShowNumOfPalletsOnPdf { get; set; }

    [Description("Show Awaiting PO Details On Split Pick Order PDF")]
    public FormBuilderSettingsItemModel ShowAwaitingPODetailsOnSplitPickOrderPdf { get; set; }

    /// <summary>
    /// Nine Preferences items follow, one per printable document, each declared like any other
    /// settings item.
    /// </summary>
    [Description("Preferences Print Pick List")]
    public FormBuilderSettingsItemModel PreferencesPrintPickList { get; set; }

    [Description("Preferences Print Cases")]
    public FormBuilderSettingsItemModel PreferencesPrintCases { get; set; }

    [Description("Preferences Print Grouped Cases")]
    public FormBuilderSettingsItemModel PreferencesPrintGroupedCases { get; set; }

    [Description("Preferences Print Packing Slip")]
    public FormBuilderSettingsItemModel PreferencesPrintPackingSlip { get; set; }

    [Description("Preferences Print Invoice")]
    public FormBuilderSettingsItemModel PreferencesPrintInvoice { get; set; }

    [Description("Preferences Print Bill Of Lading")]
    public FormBuilderSettingsItemModel PreferencesPrintBillOfLading { get; set; }

    [Description("Preferences Print External Packing Slip")]
    public FormBuilderSettingsItemModel PreferencesPrintExternalPackingSlip { get; set; }

    [Description("Preferences Print Generic Pallet Label")]
    public FormBuilderSettingsItemModel PreferencesPrintGenericPalletLabel { get; set; }

    [Description("Preferences Print Pallet Address Label")]
    public FormBuilderSettingsItemModel PreferencesPrintPalletAddressLabel { get; set; }

    /// <summary>
    /// Both When Zero switches are declared apart from Display Cases, so showing cases at all and
    /// showing them at zero are configured separately.
    /// </summary>
    [Description("Display Pallets When Zero")]
    public FormBuilderSettingsItemModel DisplayPalletsWhenZero { get; set; }

    [Description("Display Cases When Zero")]
    public FormBuilderSettingsItemModel DisplayCasesWhenZero { get; set; }

    [Description("Display Cases")]
    public FormBuilderSettingsItemModel DisplayCases { get; set; }

    /// <summary>
    /// Button names end in BtnName and status names in StatusName. The captions drop those
    /// suffixes, so only the property name shows which kind an entry is.
    /// </summary>
    [Description("Save Draft And Send To QC")]
    public FormBuilderSettingsItemModel SaveDraftAndSendToQCBtnName { get; set; }

    [Description("Save Draft And Send Back")]
    public FormBuilderSettingsItemModel SaveDraftAndSendBackBtnName { get; set; }

    /// <summary>
    /// Status names appear as ready to pick, in process, picked, awaiting verification, in
    /// checking, verified and closed, with the Start Checking and Start Picking button names
    /// interleaved. Nothing in this class enforces a sequence among them.
    /// </summary>
    [Description("Ready To Pick")]
    public FormBuilderSettingsItemModel ReadyToPickStatusName { get; set; }

    [Description("In Process")]
    public FormBuilderSettingsItemModel InProcessStatusName { get; set; }

    [Description("Picked")]
    public FormBuilderSettingsItemModel PickedStatusName { get; set; }

    /// <summary>
    /// The caption Awaiting Verification is also used by AwaitingVerificationCheckerStatusName
    /// below. Two properties therefore share identical Description text, and a lookup by caption
    /// instead of property name cannot tell them apart.
    /// </summary>
    [Description("Awaiting Verification")]
    public FormBuilderSettingsItemModel AwaitingVerificationStatusName { get; set; }

    [Description("In Checking")]
    public FormBuilderSettingsItemModel InCheckingStatusName { get; set; }

    [Description("Verified")]
    public FormBuilderSettingsItemModel VerifiedStatusName { get; set; }

    [Description("Start Checking")]
    public FormBuilderSettingsItemModel StartCheckingBtnName { get; set; }

    [Description("Closed")]
    public FormBuilderSettingsItemModel ClosedStatusName { get; set; }

    [Description("Start Picking")]
    public FormBuilderSettingsItemModel StartPickingBtnName { get; set; }

    /// <summary>
    /// The three Column-suffixed items label list columns. The caption Checker Status belongs to
    /// PickerCheckerStatusColumn, whose name also mentions Picker.
    /// </summary>
    [Description("Remaining to Pick / Pick Progress")]
    public FormBuilderSettingsItemModel RemainingToPickProgressColumn { get; set; }

    [Description("Checker Status")]
    public FormBuilderSettingsItemModel PickerCheckerStatusColumn { get; set; }

    [Description("Awaiting PO")]
    public FormBuilderSettingsItemModel AwaitingPOColumn { get; set; }

    [Description("Awaiting Verification")]
    public FormBuilderSettingsItemModel AwaitingVerificationCheckerStatusName { get; set; }

    /// <summary>
    /// Sorted Based On Weight and Weight Priority are label texts, marked by the LabelName suffix.
    /// </summary>
    [Description("Sorted Based On Weight")]
    public FormBuilderSettingsItemModel SortedBasedOnWeightLabelName { get; set; }

    [Description("Weight Priority")]
    public FormBuilderSettingsItemModel WeightPriorityLabelName { get; set; }

    /// <summary>
    /// Twenty-two QuickView items follow, reusing captions from above: Line Number, Area, Item
    /// Name, Description, Route Number, Lot Number, Pallets and SHO Status. Distinguishing a quick
    /// view column therefore depends on the property name.
    /// </summary>
    [Description("Line Number")]
    public FormBuilderSettingsItemModel QuickViewLineNumber { get; set; }

    [Description("Area")]
    public FormBuilderSettingsItemModel QuickViewArea { get; set; }

    [Description("Customer")]
    public FormBuilderSettingsItemModel QuickViewCustomer { get; set; }

    [Description("Ship Order")]
    public FormBuilderSettingsItemModel QuickViewShipOrder { get; set; }

    [Description("Route Number")]
    public FormBuilderSettingsItemModel QuickViewRouteNumber { get; set; }

    [Description("Item Name")]
    public FormBuilderSettingsItemModel QuickViewItemName { get; set; }

    [Description("Manufacturer Part Number")]
    public FormBuilderSettingsItemModel QuickViewManufacturerPartNumber { get; set; }

    [Description("Description")]
    public FormBuilderSettingsItemModel QuickViewDescription { get; set; }

    /// <summary>
    /// Order, Suggested and Pick quantities are three separate columns, and Units Per Case and Num
    /// Of Cases after them are likewise independent. None is derived from another inside this
    /// class.
    /// </summary>
    [Description("Order Qty")]
    public FormBuilderSettingsItemModel QuickViewOrderQty { get; set; }

    [Description("Suggested Qty")]
    public FormBuilderSettingsItemModel QuickViewSuggestedQty { get; set; }

    [Description("Pick Qty")]
    public FormBuilderSettingsItemModel QuickViewPickQty { get; set; }

    [Description("Units Per Case")]
    public FormBuilderSettingsItemModel QuickViewUnitsPerCase { get; set; }

    [Description("Num Of Cases")]
    public FormBuilderSettingsItemModel QuickViewNumOfCases { get; set; }

    [Description("Pallets")]
    public FormBuilderSettingsItemModel QuickViewPallets { get; set; }

    [Description("Picker")]
    public FormBuilderSettingsItemModel QuickViewPicker { get; set; }

    [Description("Lot Number")]
    public FormBuilderSettingsItemModel QuickViewLotNumber { get; set; }

    [Description("Checked")]
    public FormBuilderSettingsItemModel QuickViewChecked { get; set; }

    [Description("Status")]
    public FormBuilderSettingsItemModel QuickViewStatus { get; set; }

    /// <summary>
    /// In Stock Qty, Available and Allocated are distinct stock columns, each its own settings
    /// item.
    /// </summary>
    [Description("In Stock Qty")]
    public FormBuilderSettingsItemModel QuickViewInStockQty { get; set; }

    [Description("Available")]
    public FormBuilderSettingsItemModel QuickViewAvailable { get; set; }

    [Description("Allocated")]
    public FormBuilderSettingsItemModel QuickViewAllocated { get; set; }

    [Description("SHO Status")]
    public FormBuilderSettingsItemModel QuickViewShoStatus { get; set; }
}
