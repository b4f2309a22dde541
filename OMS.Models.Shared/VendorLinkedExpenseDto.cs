/*
 * Links an item to an optional vendor credit item and expense, with a selection flag.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared
{
    public class VendorLinkedExpenseDto: BaseDto
    {        
        public long ItemId { get; set; }
        public long? VendorCreditItemId { get; set; }
        public long? VendorCreditExpenseId { get; set; }
        public bool IsSelected { get; set; }
    }
}
