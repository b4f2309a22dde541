using OMS.Models.Shared.Taxes;

namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface ITaxableItemViewModel
    {
        decimal? Rate { get; }

        /// <summary>
        /// Assign new tax code to the taxable item
        /// </summary>
        /// <param name="taxCode">Target tax code</param>
        /// <param name="taxItem">If defined, this item will be updated from Document Level Tax rates of the taxable item</param>
        void UpdateTaxCode(TaxCodeDto taxCode, TaxItemDto taxItem);
    }
}
