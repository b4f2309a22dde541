/*
 * Carries a dictionary name and its charge DTOs into the additional charge panel.
 */
using System.Collections.Generic;
using OMS.Models.Shared.AdditionalCharge;

namespace OMS.ViewModels.Item.ItemVariation.DetailedPanels.Models
{
    public  class ItemVariationsAdditionalChargeDetailedPanelModel
    {
        public string DictionaryName { get; set; }
        public IList<AdditionalChargeDto> Charges { get; set; }
    }
}
