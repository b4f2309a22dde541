namespace OMS.Shared.Common.Enums.Label;

/// <summary>
/// The print type of case label
/// </summary>
public enum CaseLabelPrintType
{
    /// <summary>
    /// RegularPrint is 0 and is the default print type.
    /// </summary>
    RegularPrint = 0,
    BlindPrint = 1,

    Single = 2,
}
