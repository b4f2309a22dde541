/*
 * Holds the current price and the substitute price shown in the price-confirmation dialog before a
 * substitution is saved.
 */
using MireDex.Client.Commands;

namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels.SubstituteItems.DialogModels;

public class PriceConfirmationInputParam
{
    public decimal CurrentPrice { get; set; }
    public decimal SubstitutePrice { get; set; }
}
