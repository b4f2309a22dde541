/*
 * Transfer order seen from a pallet: reference number, date, status, and source and destination
 * warehouses by id and name.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletTransferInfoDto : NameDto
{
    public string RefNumber { get; set; }
    public DateTime? Date { get; set; }
    
    public TransferOrderStatus Status { get; set; }

    public long WarehouseFromId { get; set; }
    public string WarehouseFromName { get; set; }

    public long WarehouseToId { get; set; }
    public string WarehouseToName { get; set; }
}
