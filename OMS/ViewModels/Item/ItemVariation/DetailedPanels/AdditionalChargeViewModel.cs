/*
 * Holds one additional charge for editing. The charge DTO stays in Model, while the amount being
 * edited lives in a separate Cost field. The owning panel copies that amount back into the DTO
 * when it saves.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.AdditionalCharge;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ItemVariation.DetailedPanels
{
    public class AdditionalChargeViewModel : ValidationViewModel
    {
        private WeakReferenceEx<BaseViewModel> _parentViewModel;
        private AdditionalChargeDto _model;
        private decimal? _cost;

        public BaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }

        public AdditionalChargeDto Model
        {
            get => _model;
            set
            {
                _model = value;
                RaisePropertyChanged(() => Model);
            }
        }

        /// <summary>
        /// Yields null instead of throwing when Model or its dictionary item is null.
        /// </summary>
        public string DictionaryItemName => Model?.CustomDictionaryItem?.Name;

        /// <summary>
        /// The owning panel refuses to save while any row reports validation errors, so this rule
        /// blocks saving negative amounts.
        /// </summary>
        [NotNegativeRule("Charge can not be negative")]
        public decimal? Cost
        {
            get => _cost;
            set => SetProperty(() => Cost, ref _cost, value);
        }

        public AdditionalChargeViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(validationManager, navigationManager, messenger, viewParams)
        {
        }
    }
}
