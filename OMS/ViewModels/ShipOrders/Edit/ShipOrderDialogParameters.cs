using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;

namespace OMS.ViewModels.ShipOrders.Edit
{
    /// <summary>
    /// The view parameters the LTL pallets dialog reads; their names are the keys.
    /// </summary>
    public class ShowLtlCreateDialogParameters
    {
        public ShipOrderLtlPalletsInfoModel InputParameter { get; set; }

        public bool SkipTrackingNumberValidation { get; set; }
    }

    /// <summary>
    /// The view parameters the generate pallet dialog reads; their names are the keys.
    /// </summary>
    public class GeneratePalletInternalWindowInputParameter
    {
        public NameDto Warehouse { get; set; }

        public bool InputParameter { get; set; }

        public IList<NameDto> ShipOrderNumbers { get; set; }

        public bool IsOutboundHandlingUnitContext { get; set; }
    }

    /// <summary>
    /// The view parameters the bulk pallet assignment reads; their names are the keys.
    /// </summary>
    public class BulkAssignPalletInternalWindowInputParameter
    {
        public IList<NameDto> Ids { get; set; }

        public long Warehouse { get; set; }

        public bool IsShipped { get; set; }

        public long CustomerId { get; set; }
    }

    /// <summary>
    /// The view parameters the zone edit dialog reads; their names are the keys.
    /// </summary>
    public class ZoneEditWindowInputParameter
    {
        public string AddNewSearch { get; set; }
    }

    /// <summary>
    /// The view parameters the project list dialog reads; their names are the keys.
    /// </summary>
    public class ProjectListWindowInputParameter
    {
        public IList<NameDto> InputParameter { get; set; }
    }
}
