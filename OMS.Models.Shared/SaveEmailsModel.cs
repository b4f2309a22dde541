/*
 * A batch of emails to save, plus a GroupByEntityId flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace OMS.Models.Shared
{
    public class SaveEmailsModel
    {        
        public IEnumerable<EmailModel> Emails { get; set; }
        public bool GroupByEntityId { get; set; }

        /// <summary>
        /// Newtonsoft neither reads nor writes this, so it comes from code, never from JSON.
        /// </summary>
        [JsonIgnore]
        public int? MaxSendAttempts { get; set; }        
    }
}
