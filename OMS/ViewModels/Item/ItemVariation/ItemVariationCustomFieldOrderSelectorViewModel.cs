/*
 * Lets the user enter a free-text value for a custom field of an item variation, within the same
 * selector interface used by dictionary selectors. The text and the required flag are read from
 * and written to the wrapped model through SetProperty, and the text is validated as required only
 * while NeedValidation is true. Every dictionary, search and additional-charge member returns null
 * or zero and ignores writes, so callers must check for null before using them.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.AdditionalCharge;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Interfaces;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ItemVariation
{
    [PropertyChanged]
    public class ItemVariationCustomFieldOrderSelectorViewModel : EditViewModel<CustomFieldValueModel>, IContainCustomValueSelectorViewModel
    {
        /// <summary>
        /// Held weakly so this selector does not keep its parent alive; the getter gives null once
        /// the parent is gone.
        /// </summary>
        private WeakReferenceEx<IBaseViewModel> _parentViewModel;
        public ItemVariationCustomFieldOrderSelectorViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// No search exists for a free-text field, so callers must check for null before executing
        /// it.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => null;
        
        public int Index => Model.Index;
        public ItemVariationCustomSelectorType SelectorType => ItemVariationCustomSelectorType.CustomField;
        public IBaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value);
        }
        public CustomDictionaryItemDto DictionaryValue
        {
            // No dictionary value applies to a custom field; reads give null and writes are
            // dropped.
            get => null;
            set { }
        }
        public ObservableRangeCollection<CustomDictionaryItemDto> DictionaryValues
        {
            get => null;
            set { }
        }

        /// <summary>
        /// Custom fields carry no additional charges, so the count is always 0 and the list and
        /// selected cost are null.
        /// </summary>
        public int AdditionalChargesCount => 0;
        public IList<AdditionalChargeDto> AdditionalCharges => null;
        public string CustomSelectorName => Model.Name;

        /// <summary>
        /// The text is checked as required only while NeedValidation is true.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(NeedValidation))]
        public string CustomFieldValue { get => Model.Value; set => SetProperty(() => CustomFieldValue, () => Model.Value, Model, value); }
        public bool IsRequired { get => Model.IsRequired; set => SetProperty(() => IsRequired, () => Model.IsRequired, Model, value); }
        public bool NeedValidation { get; set; }

        public decimal? SelectedAdditionalChargeCost => null;

        #region [ Explicit Impelementations ]

        /// <summary>
        /// Exposes the base Id through the interface.
        /// </summary>
        long? IContainCustomValueSelectorViewModel.Id => Id;

        void IContainCustomValueSelectorViewModel.RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute)
        {
            // Forwards to the base notification so code holding only the interface can refresh a
            // bound property.
            base.RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);
        }

        #endregion
    }
}
