/*
 * Holds one line of a partial-substitution allocation breakdown: a quantity, a sale order number,
 * and two flags that choose the localized middle and suffix texts shown around them.
 */
using MireDex.Client.Utils;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels.SubstituteItems;
using Dictionary = OMS.Resources.Dictionary;

public class AllocationBreakdownViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : BaseViewModel(navigationManager, messenger, viewParams)
{
    private decimal _qty;
    private string? _soNumber;
    private bool _isShipped;
    private bool _isCurrentPickOrder;

    public decimal Qty { get => _qty; set => SetProperty(() => Qty, ref _qty, value); }
    public string? SONumber { get => _soNumber; set => SetProperty(() => SONumber, ref _soNumber, value); }
    public bool IsShipped { get => _isShipped; set => SetProperty(() => IsShipped, ref _isShipped, value); }
    public bool IsCurrentPickOrder { get => _isCurrentPickOrder; set => SetProperty(() => IsCurrentPickOrder, ref _isCurrentPickOrder, value); }

    /// <summary>
    /// The current-pick-order text takes precedence over the shipped flag. Otherwise the shipped or
    /// pending wording is chosen.
    /// </summary>
    public string MiddleText
    {
        get
        {
            if (IsCurrentPickOrder)
            {
                return Dictionary.m_PartialSubstitutionCurrentShoMiddle;
            }

            return IsShipped ? Dictionary.m_PartialSubstitutionShippedMiddle : Dictionary.m_PartialSubstitutionPendingMiddle;
        }
    }

    /// <summary>
    /// Follows the same precedence as MiddleText. The current pick order gets its own suffix, a
    /// shipped line gets none, and a pending line gets the pending suffix.
    /// </summary>
    public string SuffixText
    {
        get
        {
            if (IsCurrentPickOrder)
            {
                return Dictionary.m_PartialSubstitutionCurrentShoSuffix;
            }

            return IsShipped ? string.Empty : Dictionary.m_PartialSubstitutionPendingSuffix;
        }
    }
}
