/*
 * Text counterpart of the dictionary selector: one custom field value for an order, with its name,
 * required and error flags, a parent view model and validation. Unlike that selector it does not
 * extend IBaseViewModel and has no search command or Selected event.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.CustomDictionary
{
    public interface ICustomFieldOrderSelectorViewModel
    {
        bool IsRequired { get; }
        CustomFieldValueModel Model { get; set; }
        IBaseViewModel ParentViewModel { get; set; }
        string CustomFieldName { get; }
        bool HasErrors { get; }
        string Value { get; set; }

        ValidationResult Validate();

        /// <summary>
        /// Takes the given value into the selector.
        /// </summary>
        System.Threading.Tasks.Task EditSelectedOrderItemCommand(CustomFieldValueModel value);
    }
}
