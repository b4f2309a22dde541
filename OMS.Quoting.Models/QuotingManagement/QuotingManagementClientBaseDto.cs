/*
 * Client-side quoting filter with an optional vendor, a view-all flag and a user id.
 */
using Newtonsoft.Json;

namespace OMS.Quoting.Models.QuotingManagement
{
    public class QuotingManagementClientBaseDto : QuotingManagementBaseFilter
    {
        public long? VendorId { get; set; }

        public bool ViewAll { get; set; }

        /// <summary>
        /// Newtonsoft ignores this property, so a client cannot supply it in JSON; it has to be set
        /// in code.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }
    }
}
