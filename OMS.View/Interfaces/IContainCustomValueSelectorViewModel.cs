/*
 * Contract for a view model that picks a custom value. It offers a name search command, dictionary
 * values with a current value, a list and count of additional charges with the selected charge's
 * cost, a free-text field value, a required flag and validation.
 */
using MireDex.Client.Commands;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Utils;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using OMS.Models.Shared.AdditionalCharge;

namespace OMS.View.Interfaces
{
    public interface IContainCustomValueSelectorViewModel
    {
        AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand { get; }
        long? Id { get; }
        string CustomSelectorName { get; }
        int Index { get;  }
        ItemVariationCustomSelectorType SelectorType { get; }
        CustomDictionaryItemDto DictionaryValue { get; set; }
        ObservableRangeCollection<CustomDictionaryItemDto> DictionaryValues { get; set; }
        int AdditionalChargesCount { get; }
        IList<OMS.Models.Shared.AdditionalCharge.AdditionalChargeDto> AdditionalCharges { get; }
        string CustomFieldValue { get; set; }
        decimal? SelectedAdditionalChargeCost { get; }
        bool IsRequired { get; set; }
        /// <summary>
        /// Lets callers raise change notification for a property by expression, with options for
        /// skipping the can-execute refresh and for timing.
        /// </summary>
        void RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise = false, bool forceImmediateExecute = true);
        public ValidationResult Validate();
    }
}
