/*
 * Edit row for one measure interval: From and To bounds plus a chosen
 * PreselectedValueItemViewModel, with the bounds read from and written to a
 * UnitOfMeasureSetMeasureIntervalSettingDto. Every validation rule is switched off through IsEmpty
 * while all three fields are blank, so an untouched row passes. Once any field is filled, all
 * three become required, both bounds must be at least 0.001, and To must not be below From.
 * SelectedSet lives only in this view model and never reaches the DTO.
 */
namespace OMS.ViewModels.Item
{
    using System.Linq.Expressions;
    using MireDex.Client.Utils;
    using OMS.Attributes;
    using OMS.Navigation;
    using OMS.UnitOfMeasure.Models;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    using OMS.Shared.Common;

    public class IntervalSettingItemViewModel : EditViewModel<UnitOfMeasureSetMeasureIntervalSettingDto>
    {
        private PreselectedValueItemViewModel _selectedSet;
        /// <summary>
        /// The parent is held through WeakReferenceEx, and the getter returns null when no parent
        /// was ever assigned.
        /// </summary>
        private WeakReferenceEx<ItemEditViewModel> _parentViewModel;

        /// <summary>
        /// navigationExplorer is accepted but not stored or used here.
        /// </summary>
        public IntervalSettingItemViewModel(
            IValidationManager validationManager, 
            ViewParams viewParams, 
            NavigationManager navigationManager, 
            NavigationExplorer navigationExplorer,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public ItemEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(IsEmpty))]
        public decimal? From { get => Model.From; set => SetProperty(() => From, () => Model.From, Model, value); }

        /// <summary>
        /// Rule order 2 compares against From: From 5 with To 3 fails, while From 5 with To 5
        /// passes because equality is allowed.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(IsEmpty))]
        [GreaterOrEqualsThanValueNumericRule(Order = 2, OppositeProperty = nameof(From), ComparisonType = ComparisonType.GreaterOrEqual)]
        public decimal? To { get => Model.To; set => SetProperty(() => To, () => Model.To, Model, value); }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        public PreselectedValueItemViewModel SelectedSet { get => _selectedSet; set => SetProperty(() => SelectedSet, ref _selectedSet, value); }

        /// <summary>
        /// Every rule above names this as its disabling property, so a fully blank row raises no
        /// errors.
        /// </summary>
        public bool IsEmpty => SelectedSet == null && From == null && To == null;

        public void Map(UnitOfMeasureSetMeasureIntervalSettingDto model)
        {
            // Map only swaps the backing DTO; SelectedSet keeps whatever value it held before.
            Model = model;
        }
    }
}
