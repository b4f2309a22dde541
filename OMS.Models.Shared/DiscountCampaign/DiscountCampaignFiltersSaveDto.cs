/*
 * Id lists for saving a campaign's filter dimensions.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.DiscountCampaign
{
    public class DiscountCampaignFiltersSaveDto
    {
        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public IList<long> ClassIds { get; set; }

        public IList<long> DepartmentIds { get; set; }

        public IList<long> CustomerTypeIds { get; set; }

        /// <summary>
        /// True when the brand, category, class and department lists are each null or empty, e.g.
        /// BrandIds null and CategoryIds empty both pass. CustomerTypeIds is not checked.
        /// </summary>
        public bool IsEmpty => BrandIds is not { Count: >0 } &&
                               CategoryIds is not { Count: >0 } &&
                               ClassIds is not { Count: >0 } &&
                               DepartmentIds is not { Count: >0 };
    }
}
