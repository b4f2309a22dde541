/*
 * Describes the item-level fields a form builder can configure. Each property holds one field's
 * settings, and its Description gives the field's display label. Some fields also carry
 * FormBuilderItemSettingsAttribute, which places them on the General tab with fixed flag values.
 * InitAdditionalSettings fills in selector options for whichever of these fields are set.
 */
using System.ComponentModel;
using OMS.Models.Shared.Settings.FormBuilder.Types.Extensions;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.FormBuilder;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Adds the item fields to the members inherited from FormBuilderSettingsBaseModel.
/// </summary>
public class ItemFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Its positional flags match NumOfCases exactly; only the named IsRequired and
    /// IsRequiredReadonly arguments differ, and no other field in this class sets them.
    /// </summary>
    [Description("Units Per Case")]
    [FormBuilderItemSettingsAttribute(false, true, false, false, true, false, false, false, false, false, false, false, false, false, false, false, false, false, FormBuilderTabType.General, false, IsRequired = true, IsRequiredReadonly = true)]
    public FormBuilderSettingsItemModel UnitsPerCase { get; set; }

    [Description("Num. of Cases")]
    [FormBuilderItemSettingsAttribute(false, true, false, false, true, false, false, false, false, false, false, false, false, false, false, false, false, false, FormBuilderTabType.General, false)]
    public FormBuilderSettingsItemModel NumOfCases { get; set; }

    /// <summary>
    /// The properties from CartonWeight through RatePerPiece have a Description label but no
    /// FormBuilderItemSettingsAttribute.
    /// </summary>
    [Description("Carton Weight")]
    public FormBuilderSettingsItemModel CartonWeight { get; set; }

    [Description("Case Per Pallet")]
    public FormBuilderSettingsItemModel CasePerPallet { get; set; }

    [Description("Num. of Pallets")]
    public FormBuilderSettingsItemModel NumOfPallets { get; set; }

    [Description("Weight Per Pallet")]
    public FormBuilderSettingsItemModel WeightPerPallet { get; set; }

    [Description("Sq Ft per Case")]
    public FormBuilderSettingsItemModel SqFtPerCase { get; set; }

    [Description("Sq Ft per Pallet")]
    public FormBuilderSettingsItemModel SqFtPerPallet { get; set; }

    [Description("Pieces per Unit")]
    public FormBuilderSettingsItemModel PiecesPerUnit { get; set; }

    [Description("Pieces qty")]
    public FormBuilderSettingsItemModel PiecesQty { get; set; }

    [Description("Rate per piece")]
    public FormBuilderSettingsItemModel RatePerPiece { get; set; }

    /// <summary>
    /// The three UOM fields share identical attribute arguments, which differ from UnitsPerCase's
    /// positional flags by setting the sixth and twelfth to true.
    /// </summary>
    [Description("UOM Set")]
    [FormBuilderItemSettingsAttribute(false, true, false, false, true, true, false, false, false, false, false, true, false, false, false, false, false, false, FormBuilderTabType.General, false)]
    public FormBuilderSettingsItemModel UomSet { get; set; }

    [Description("Lowest Case UOM")]
    [FormBuilderItemSettingsAttribute(false, true, false, false, true, true, false, false, false, false, false, true, false, false, false, false, false, false, FormBuilderTabType.General, false)]
    public FormBuilderSettingsItemModel LowestCaseUom { get; set; }

    [Description("Lowest Qty in Case UOM")]
    [FormBuilderItemSettingsAttribute(false, true, false, false, true, true, false, false, false, false, false, true, false, false, false, false, false, false, FormBuilderTabType.General, false)]
    public FormBuilderSettingsItemModel LowestQtyInCaseUom { get; set; }

    /// <summary>
    /// Overrides the base hook and runs one setup extension per field, in declaration order.
    /// </summary>
    public override void InitAdditionalSettings()
    {
        // The null-conditional calls skip any field left null, for example when stored settings do
        // not include it.
        UnitsPerCase?.SetupUnitsPerCaseSelectorOptions();
        NumOfCases?.SetupNumOfCasesSelectorOptions();
        CartonWeight?.SetupCartonWeightSelectorOptions();
        CasePerPallet?.SetupCasePerPalletSelectorOptions();
        NumOfPallets?.SetupNumOfPalletsSelectorOptions();
        WeightPerPallet?.SetupWeightPerPalletSelectorOptions();
        SqFtPerCase?.SetupSqFtPerCaseSelectorOptions();
        SqFtPerPallet?.SetupSqFtPerPalletSelectorOptions();
        PiecesPerUnit?.SetupPiecesPerUnitSelectorOptions();
        PiecesQty?.SetupPiecesQtySelectorOptions();
        RatePerPiece?.SetupRatePerPieceSelectorOptions();
        // The three UOM fields all use one shared setup method, while each other field has its
        // own.
        UomSet?.SetupUomSettingsOptions();
        LowestCaseUom?.SetupUomSettingsOptions();
        LowestQtyInCaseUom?.SetupUomSettingsOptions();
    }
}
