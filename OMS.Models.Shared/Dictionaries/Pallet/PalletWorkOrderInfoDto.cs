/*
 * Named work order with its production warehouse and final distribution warehouse, each by id and
 * name.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletWorkOrderInfoDto: NameDto
{
    public long ProductionWarehouseId { get; set; }
    public string ProductionWarehouseName { get; set; }

    public long FinalDistributionWarehouseId { get; set; }
    public string FinalDistributionWarehouseName { get; set; }
}
