/*
 * Carries an optional warehouse id together with a list of uploaded transfer order item rows.
 */
using OMS.Models.Shared.ExcelModels;
using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder
{
    public class CreateTransferOrderItemsByInfoModel
    {
        public long? WarehouseId { get; set; }

        public IList<TransferOrderItemUploadInfo> Info { get; set; }
    }
}
