/*
 * Returns the chosen related and substitute items, either as a single entry or as lists; it holds
 * data only.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model
{
    public class SaleOrderAdditionalInfoOutputModel
    {
        public IdQtyDto RelatedItem { get; set; }

        public SubstitutedItemModel SubstituteItem { get; set; }

        public IList<IdQtyDto> SelectedRelatedItems { get; set; }

        public IList<SubstitutedItemModel> SelectedSubstituteItems { get; set; }
    }
}
