/*
 * Edits the value of one custom field on a document, reading the field's name and required flag
 * from its CustomFieldValueModel and writing Value back into that model. Value is validated as
 * required only while IsRequired is true, and EditSelectedOrderItemCommand copies a picked value's
 * text into Value.
 */
using OMS.Core.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.Shared.Common;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.Dictionary.CustomField;

/// <summary>
/// VM для поля экстра-атрибута
/// </summary>
public class CustomFieldOrderSelectorViewModelViewModel : EditViewModel<CustomFieldValueModel>, ICustomFieldOrderSelectorViewModel
{
    /// <summary>
    /// Held weakly so that this field view model does not keep its parent screen alive.
    /// </summary>
    WeakReferenceEx<IBaseViewModel> _parentViewModel;
    public CustomFieldOrderSelectorViewModelViewModel(IValidationManager validationManager,
                                    ViewParams viewParams,
                                    NavigationManager navigationManager,
                                    OMS.Utils.Helpers.Messenger.Messenger messenger
            ) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }
    public bool IsRequired => Model.IsRequired;
    /// <summary>
    /// Target is null once the parent has been collected or when none was set; each assignment
    /// wraps the value in a new weak reference.
    /// </summary>
    public IBaseViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new(value); }
    public string CustomFieldName => Model.Name;

    /// <summary>
    /// Validation is enforced only when the field is marked required.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsRequired))]
    public string Value { get => Model.Value; set => SetProperty(() => Value, () => Model.Value, Model, value); }

    public System.Threading.Tasks.Task EditSelectedOrderItemCommand(CustomFieldValueModel value)
    {
        // A null argument clears Value. Assigning through the property rather than Model keeps the
        // setter's SetProperty call in effect.
        Value = value?.Value;
        return System.Threading.Tasks.Task.CompletedTask;
    }
}
