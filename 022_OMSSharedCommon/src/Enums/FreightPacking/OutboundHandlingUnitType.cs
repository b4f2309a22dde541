using System.ComponentModel;

namespace OMS.Shared.Common.Enums.FreightPacking
{
    /// <summary>
    /// Pallet is zero and so the default; only Description labels are given.
    /// </summary>
    public enum OutboundHandlingUnitType
    {
        [Description("Pallet")]
        Pallet,
        [Description("Master Case")]
        MasterCase,

        // Read by the code, not declared in the first commit: values continue after the highest.
        [Description("Car Factory Wagon")]
        CarFactoryWagon = 2,
        [Description("Undefined")]
        Undefined = 3,
    }
}
