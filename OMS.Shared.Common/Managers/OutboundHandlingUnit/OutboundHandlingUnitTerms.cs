/*
 * Supplies the display words for an outbound handling unit, either pallet or master case, in four
 * case forms plus an abbreviation, and fills resource title and message formats with them. The
 * constructor is private, so the only instances are the two static ones, and For chooses between
 * them.
 */
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Resources;

namespace OMS.Shared.Common.Managers.OutboundHandlingUnit;

public sealed class OutboundHandlingUnitTerms
{
    /// <summary>
    /// Sub-type codes checked by the casing properties below; only MasterCaseNumberSubType changes
    /// their casing.
    /// </summary>
    public const int PalletNumberSubType = 0;
    public const int BoxNumberSubType = 1;
    public const int MasterCaseNumberSubType = 2;

    private OutboundHandlingUnitTerms(string singular, string plural, string singularLower, string pluralLower, string abbreviation, int numberSubType)
    {
        Singular = singular;
        Plural = plural;
        SingularLower = singularLower;
        PluralLower = pluralLower;
        Abbreviation = abbreviation;
        NumberSubType = numberSubType;
    }

    public string Singular { get; }

    public string Plural { get; }

    public string SingularLower { get; }

    public string PluralLower { get; }

    public string Abbreviation { get; }

    public int NumberSubType { get; }

    /// <summary>
    /// Master case keeps capitals here ("Master Cases"), while pallet uses lower case ("pallets").
    /// </summary>
    public string ShipmentSummaryPlural => NumberSubType == MasterCaseNumberSubType ? Plural : PluralLower;

    /// <summary>
    /// The same rule applies: "Master Case" versus "pallet" inside a sentence.
    /// </summary>
    public string InlineSingular => NumberSubType == MasterCaseNumberSubType ? Singular : SingularLower;

    /// <summary>
    /// Each title fills the resource format's placeholder with the matching word form.
    /// </summary>
    public string BulkAssignTitle => string.Format(Dictionary.OutboundHandlingUnitBulkAssignTitleFormat, Singular);

    public string BulkCreateTitle => string.Format(Dictionary.OutboundHandlingUnitBulkCreateTitleFormat, Plural);

    public string EditDialogTitle => string.Format(Dictionary.OutboundHandlingUnitEditDialogTitleFormat, Singular);

    public string CloseBeforeAssignMessage => string.Format(Dictionary.OutboundHandlingUnitCloseBeforeAssignFormat, SingularLower);

    private static readonly OutboundHandlingUnitTerms PalletTerms = new OutboundHandlingUnitTerms(
        "Pallet", "Pallets", "pallet", "pallets", "P", PalletNumberSubType);

    private static readonly OutboundHandlingUnitTerms MasterCaseTerms = new OutboundHandlingUnitTerms(
        "Master Case", "Master Cases", "master case", "master cases", "MC", MasterCaseNumberSubType);

    public static OutboundHandlingUnitTerms For(OutboundHandlingUnitType type)
    {
        // Every type other than MasterCase gets the pallet terms.
        return type is OutboundHandlingUnitType.MasterCase ? MasterCaseTerms : PalletTerms;
    }

    /// <summary>
    /// Returns the terms for the given type in an outbound context; otherwise always the pallet terms.
    /// </summary>
    public static OutboundHandlingUnitTerms For(OutboundHandlingUnitType type, bool isOutboundContext)
    {
        return isOutboundContext ? For(type) : PalletTerms;
    }
}
