/*
 * Settings for a set-price dialog: title, description, and whether to show plus and minus signs.
 */
namespace OMS.Domain.Models.CrmInventoryOverview
{
    public class CRMInventorySetPriceDialogModel
    {
        public bool ShowPositiveNegativeSymbols { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
    }
}
