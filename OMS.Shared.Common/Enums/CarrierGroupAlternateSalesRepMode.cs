using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Controls how the alternate sales rep is handled when a single SO is split by carrier group into multiple SOs.
    /// </summary>
    public enum CarrierGroupAlternateSalesRepMode
    {
        [Name("Keep")]
        [Description("Keep")]
        Keep = 0,
        [Name("Remove")]
        [Description("Remove")]
        Remove = 1,

    }
}
