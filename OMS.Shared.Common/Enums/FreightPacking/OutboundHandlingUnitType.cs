/*
 * Pallet and MasterCase are implicitly 0 and 1. CarFactoryWagon and Undefined are pinned to 2 and
 * 3, the same values implicit numbering would give.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.FreightPacking
{
    public enum OutboundHandlingUnitType
    {
        [Description("Pallet")]
        Pallet,
        [Description("Master Case")]
        MasterCase,

        [Description("Car Factory Wagon")]
        CarFactoryWagon = 2,
        [Description("Undefined")]
        Undefined = 3,
    }
}
