/*
 * List form of an approval reason. The two order flags are left out of Newtonsoft JSON output by
 * JsonIgnore, and OrderTypes carries NameDto entries in the output instead.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.ApprovalReason
{
    public class ApprovalReasonListItemDto : NameDescriptionDto
    {
        [JsonIgnore]
        public bool UseWithSaleOrder { get; set; }
        [JsonIgnore]
        public bool UseWithPurchaseOrder { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until filled.
        /// </summary>
        public List<NameDto> OrderTypes { get; set; }
    }
}
