/*
 * Holds, for one receipt id, related documents split into allowing and blocking lists, each null
 * unless set.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.ItemReceipt
{
    public class ItemReceiptDeleteInfo : IdModel
    {
        public IList<ItemReceiptRelatedDocumentDto> AllowingDocuments { get; set; }
        public IList<ItemReceiptRelatedDocumentDto> BlockingDocuments { get; set; }
    }
}
