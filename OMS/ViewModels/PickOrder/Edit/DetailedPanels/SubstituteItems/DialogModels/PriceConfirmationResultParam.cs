
/*
 * Returned by the price-confirmation dialog; false makes the save request keep the original price.
 */
namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels.SubstituteItems.DialogModels;

public class PriceConfirmationResultParam
{
    public bool UseSubstitutePrice { get; set; }
}
