/*
 * Represents an expense line on the ship order edit screen as a kind of ship order item. It adds
 * read-only views of three flags kept on the underlying model. It holds no state of its own, so
 * each read returns the model's current value.
 */
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public class ShipOrderExpenseItemViewModel : ShipOrderItemViewModel
    {
        public ShipOrderExpenseItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            ICartonCaseManager cartonCaseManager,
            NavigationExplorer navigationExplorer,
            CustomDictionaryService customDictionaryService,
            DynamicDictionaryService dynamicDictionaryService)
            : base(
                validationManager,
                viewParams,
                messenger,
                navigationManager,
                cartonCaseManager,
                navigationExplorer,
                customDictionaryService,
                dynamicDictionaryService)
        {
        }
        /// <summary>
        /// The name differs from the model's IncludeInTotal, so bindings must use this one. None of
        /// the three flags has a setter here.
        /// </summary>
        public bool IncludeInSOTotal
        {
            get => Model.IncludeInTotal;
        }
        public bool IncludeInPDF
        {
            get => Model.IncludeInPDF;
        }
        public bool ExcludedFromLandedCost
        {
            get => Model.ExcludedFromLandedCost;
        }
    }
}
