/*
 * Edits one option of an item variation: its text, whether it is checked and an optional amount,
 * all written through to the wrapped contract via SetProperty. Text is limited to 100 characters
 * by a validation rule, and the owning variations view model is held weakly as the parent.
 */
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Server.Core.DataContracts;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ItemVariation
{
    [PropertyChanged]
    public class ItemVariationOptionEditViewModel : EditViewModel<ItemVariationOptionContract>
    {
        /// <summary>
        /// A weak reference, so the option does not keep its parent alive; the getter gives null
        /// once the parent is gone.
        /// </summary>
        private WeakReferenceEx<ItemVariationsEditViewModel> _parentViewModel;
        public ItemVariationOptionEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        [StringLengthRule(100, Order = 0)]
        public string Text { get => Model.Text; set => SetProperty(() => Text, () => Model.Text, Model, value); }
        public bool IsChecked { get => Model.IsChecked; set => SetProperty(() => IsChecked, () => Model.IsChecked, Model, value); }
        public decimal? Amount { get => Model.Amount; set => SetProperty(() => Amount, () => Model.Amount, Model, value); }

        public ItemVariationsEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemVariationsEditViewModel>(value);
        }

        /// <summary>
        /// Returns false when HasUnhandledErrors is set; otherwise true when validation of this
        /// option succeeds.
        /// </summary>
        public bool IsValid()
        {
            // The && short-circuits, so validation is not run at all while unhandled errors are
            // present.
            return !HasUnhandledErrors && this.Validate() == ValidationResult.Successful;
        }
    }
}
