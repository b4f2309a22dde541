/*
 * Groups a campaign's filters: item rows, customer rows, and lists of brands, categories, classes,
 * departments and customer types, each as full objects rather than ids. None of the lists has an
 * initializer, so each may be null.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Item.SellingItem;
using System.Collections.Generic;

namespace OMS.Models.Shared.DiscountCampaign
{
    public class DiscountCampaignFiltersDto
    {
        public IList<DiscountCampaignFilterItemDto> Items { get; set; }

        public IList<DiscountCampaignCustomerDto> Customers { get; set; }

        public IList<BrandDto> Brands { get; set; }

        public IList<NameDescriptionDto> Categories { get; set; }

        public IList<NameDescriptionDto> Classes { get; set; }

        public IList<NameDto> Departments { get; set; }

        public IList<CustomerTypeDto> CustomerTypes { get; set; }
    }
}
