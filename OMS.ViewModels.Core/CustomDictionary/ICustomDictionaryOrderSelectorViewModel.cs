/*
 * Contract for a selector that picks one custom dictionary item for an order. It holds the value
 * model, the current item, the list of items offered and a command that searches items by a
 * filter. It raises a Selected event carrying the value model, not the item. It also tells whether
 * a value is required, reports errors and can validate itself.
 */
using System;
using MireDex.Client.Commands;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Utils;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.CustomDictionary
{
    public interface ICustomDictionaryOrderSelectorViewModel : IBaseViewModel
    {
        bool IsRequired { get; }
        CustomDictionaryOrderValueModel Model { get; set; }
        IBaseViewModel ParentViewModel { get; set; }
        string CustomDictionaryName { get; }
        bool HasErrors { get; }
        CustomDictionaryItemDto Value { get; set; }
        ObservableRangeCollection<CustomDictionaryItemDto> Values { get; set; }
        AsyncDelegateCommand<SearchFilterModel> SearchDictionaryItemsByNameCommand { get; }
        event EventHandler<CustomDictionaryOrderValueModel> Selected;

        void SetValue(CustomDictionaryItemDto value);

        ValidationResult Validate();

        /// <summary>
        /// Takes the value of the given dictionary value into the selector.
        /// </summary>
        System.Threading.Tasks.Task EditSelectedCustomDictionaryOrderItemCommand(CustomDictionaryOrderValueModel value);
    }
}
