/*
 * Edit view model over a RelatedTransactionInfoModel with no members of its own; it only passes
 * the validation manager, view parameters, navigation manager and messenger to the EditViewModel
 * base.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.RecentTransaction;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Quoting.ViewModels.VendorQuote;

public class VendorQuoteSummaryInfoViewModel :
    EditViewModel<RelatedTransactionInfoModel>
{
    #region Constructors

    public VendorQuoteSummaryInfoViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger) :
        base(
            validationManager,
            viewParams,
            navigationManager,
            messenger
        )
    {
    }

    #endregion
}
