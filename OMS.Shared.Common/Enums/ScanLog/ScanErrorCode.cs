using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ScanLog
{
    /// <summary>
    /// Why a scan became an exception; the description is the text of its log.
    /// </summary>
    public enum ScanErrorCode
    {
        [Description("The scanned item does not match an item")]
        NotMatchingItem = 0,

        [Description("The scanned pallet matches more than one pallet")]
        PalletMatchedMultipalePallet = 1,

        [Description("Pallet not found")]
        PalletNotFound = 2
    }
}
