/*
 * Names a receipt id and the scan log ids for starting a receipt from scan logs.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.ItemReceipt
{
    public class InitNewReceiptByScanLogsParamContract
    {
        public long ItemReceiptId { get; set; }
        public IList<long> ScanLogIds { get; set; }
    }
}
