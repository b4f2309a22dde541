/*
 * Input holding a list of ids and an optional warehouse id.
 */
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common
{
    public class LoadRequestBillOfMaterialsModel
    {
        public IList<long> Ids { get; set; }
        public long? WarehouseId { get; set; }
    }
}
