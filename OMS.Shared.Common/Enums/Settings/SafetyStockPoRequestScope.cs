/*
 * Which stores a safety-stock PO request covers: all stores or only the triggering one.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Settings;

public enum SafetyStockPoRequestScope
{
    [Name("All stores")]
	[Description("All stores")]
    AllStores = 0,

    [Name("Triggered store only")]
	[Description("Triggered store only")]
    TriggeredStoreOnly = 1,
}
