/*
 * Lists one brand opportunity for a customer with its date, group id, linked orders, files and
 * brand details.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Storage;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.BrandOpportunity
{
    public class BrandOpportunityListItemDto : BaseDto
    {
        public DateTime Date { get; set; }
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerDisplayName { get; set; }
        public Guid OpportunityGroupId { get; set; }
        public IList<NameDto> Orders { get; set; }

        /// <summary>
        /// A single string kept out of JSON; the files reach clients as the Files list of FileModel
        /// objects.
        /// </summary>
        [JsonIgnore]
        public string FileIds { get; set; }
        public IList<FileModel> Files { get; set; }
        public long BrandId { get; set; }
        public string BrandName { get; set; }
        public long? BrandImageId { get; set; }
    }
}
