/*
 * A short order entry: the NameDto fields plus an invalid flag and additional-info JSON.
 */
using OMS.Models.Shared.Base;

namespace OMS.View.Email.Models
{
    public class BulkSendEmailShortOrderModel : NameDto
    {
        public bool OrderIsInvalid { get; set; }
        public string AdditionalInfoJSON { get; set; }
    }
}
