/*
 * Carries one brand id with the list of brand customers that a detailed panel for viewing price
 * sheets takes as input.
 */
using OMS.Models.Shared.Crm;
using System.Collections.Generic;

namespace OMS.ViewModels.Crm.DetailedPanels.Models
{
    public class CrmViewPriceSheetsPanelModel
    {
        public long BrandId { get; set; }
        public IList<CrmBrandCustomerItemDto> BrandCustomers { get; set; }
    }
}
