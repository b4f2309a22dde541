using System.Collections.Generic;

namespace OMS.Models.Shared.ItemReceipt
{
    /// <summary>
    /// Answer to a request to create one receipt from transfer orders of several stores: the
    /// receipt, or the errors that prevented it.
    /// </summary>
    public class CreateReceiptFromMultipleStoresResult
    {
        public IList<string> Errors { get; set; }

        public ItemReceiptDto ItemReceipt { get; set; }
    }
}
