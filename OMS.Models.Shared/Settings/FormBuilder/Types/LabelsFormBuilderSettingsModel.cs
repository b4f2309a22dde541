/*
 * Defines the settings for the fields that can appear on a case label, with one nullable item
 * model per field and a Description attribute holding its human-readable caption. The
 * InitAdditionalSettings override fills in each field's label-size selector options by calling an
 * extension method on it. Calls on most fields are skipped when the field is null, but four fields
 * are dereferenced unconditionally.
 */
using System.ComponentModel;
using OMS.Models.Shared.Settings.FormBuilder.Types.Extensions;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

public class LabelsFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Each property's Description text is its caption, and null means the field has no settings
    /// object. The InitAdditionalSettings override decides how each non-null field is prepared.
    /// </summary>
    [Description("Address From")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelAddressFrom { get; set; }
    
    [Description("Address To")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelAddressTo { get; set; }
    
    [Description("SO#")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelSaleOrderNumber { get; set; }
    
    [Description("Customer PO#")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelCustomerPoNumber { get; set; }
    
    [Description("Item Barcode")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelItemBarcode { get; set; }
    
    [Description("Shipping Instructions")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelShippingInstructions { get; set; }
    
    [Description("Customer")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelCustomer { get; set; }
    
    [Description("SHO#")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelShipOrderNumber { get; set; }
    
    [Description("Case")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelCase { get; set; }

    [Description("UOM")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelUom { get; set; }
    
    [Description("Item Name")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelItemName { get; set; }
    
    [Description("Tag")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelTag { get; set; }
    
    [Description("MP#")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelManufacturerPartNumber { get; set; }
    
    [Description("Parent Item Name")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelParentItemName { get; set; }

    [Description("Brand")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelBrand { get; set; }

    [Description("Department")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelDepartment { get; set; }

    [Description("Category")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelCategory { get; set; }

    [Description("Location")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelLocation { get; set; }

    [Description("Description")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelDescription { get; set; }
    
    [Description("Total Qty for this Item")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelTotalQty { get; set; }
    
    [Description("Total Cartons for Entire PO")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelTotalCartons { get; set; }
    
    [Description("Unit Per Case")]
    public FormBuilderCaseLabelSettingsItemModel? CaseLabelUnitPerCase { get; set; }

    /// <summary>
    /// Overrides the base hook and calls one selector-setup extension per field. The size group
    /// each field gets comes from the method chosen, so moving a field to another group means
    /// changing its call here.
    /// </summary>
    public override void InitAdditionalSettings()
    {
        // The null-conditional calls make a missing field a no-op, so a settings object with only
        // some fields populated still initializes.
        CaseLabelAddressFrom?.SetupCaseLabel4X6SelectorOptions();
        CaseLabelAddressTo?.SetupCaseLabel4X6SelectorOptions();
        CaseLabelSaleOrderNumber?.SetupCaseLabel4X6SelectorOptions();
        CaseLabelCustomerPoNumber?.SetupCaseLabel4X6SelectorOptions();
        // These four use the null-forgiving operator, so each of these properties must already be
        // non-null when this runs, or the call throws a NullReferenceException.
        CaseLabelItemBarcode!.SetupCaseLabel4X6And3X2SelectorOptions();
        CaseLabelShippingInstructions!.SetupCaseLabel4X6SelectorOptions();
        CaseLabelCustomer!.SetupCaseLabel2X1And3X1And3X2SelectorOptions();
        CaseLabelShipOrderNumber!.SetupCaseLabel2X1And3X1And3X2SelectorOptions();
        // Case, item name and location use the all-sizes option set, while the other fields are
        // limited to a subset of sizes.
        CaseLabelCase?.SetupCaseLabelAllSizesSelectorOptions();
        CaseLabelUom?.SetupCaseLabel2X1And3X1And3X2SelectorOptions();
        CaseLabelItemName?.SetupCaseLabelAllSizesSelectorOptions();
        CaseLabelTag?.SetupCaseLabel4X6SelectorOptions();
        CaseLabelManufacturerPartNumber?.SetupCaseLabel4X6And3X2SelectorOptions();
        // The WithFirstPreselected variants apply the same 4X6 and 3X2 sizes as the plain variant,
        // differing by name only in having the first option preselected.
        CaseLabelParentItemName?.SetupCaseLabel4X6And3X2SelectorOptionsWithFirstPreselected();
        CaseLabelBrand?.SetupCaseLabel4X6And3X2SelectorOptionsWithFirstPreselected();
        CaseLabelDepartment?.SetupCaseLabel4X6And3X2SelectorOptionsWithFirstPreselected();
        CaseLabelCategory?.SetupCaseLabel4X6And3X2SelectorOptionsWithFirstPreselected();
        CaseLabelLocation?.SetupCaseLabelAllSizesSelectorOptions();
        CaseLabelDescription?.SetupCaseLabel4X6And3X2SelectorOptions();
        // Both totals fields are limited to the 4X6 option set, like the address and order-number
        // fields above.
        CaseLabelTotalQty?.SetupCaseLabel4X6SelectorOptions();
        CaseLabelTotalCartons?.SetupCaseLabel4X6SelectorOptions();
        CaseLabelUnitPerCase?.SetupCaseLabel4X6And3X2SelectorOptions();
	}
}
