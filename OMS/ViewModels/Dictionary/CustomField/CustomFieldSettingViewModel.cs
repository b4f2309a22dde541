/*
 * Wraps one CustomFieldSettingDto as a selectable row. DisplayOnPdf and IsRequired write through
 * to the model, while Selected, the two permission flags and OverrideName live only on this view
 * model. The editor ticks Selected for stored settings and, when saving, sends only the models of
 * ticked rows.
 */
using MireDex.Client.Utils;

using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Dictionary.CustomField;
/// <summary>
/// One document area row in the custom field editor. CanDisplayOnPdf and CanNotBeRequired are set
/// by the editor, not stored in the model.
/// </summary>
public class CustomFieldSettingViewModel : EditViewModel<CustomFieldSettingDto>, ISelectableItemViewModel
{
    private bool _selected;
    private bool _canDisplayOnPdf;
    private bool _canNotBeRequired;
    private string _overrideName;
    public CustomFieldSettingViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }
    public bool Edited { get; set; }
    /// <summary>
    /// A plain setter with no change notification, so setting it in code raises nothing for a bound
    /// view.
    /// </summary>
    public bool Selected { get => _selected; set => _selected = value; }
    public bool DisplayOnPdf { get => Model.DisplayOnPdf; set => SetProperty(() => DisplayOnPdf, () => Model.DisplayOnPdf, Model, value); }
    public bool CanDisplayOnPdf { get => _canDisplayOnPdf; set => _canDisplayOnPdf = value; }
    /// <summary>
    /// Stored on the model whatever CanNotBeRequired says; this class does not enforce that flag.
    /// </summary>
    public bool IsRequired { get => Model.IsRequired; set => SetProperty(() => IsRequired, () => Model.IsRequired, Model, value); }
    public bool CanNotBeRequired { get => _canNotBeRequired; set => _canNotBeRequired = value; }
    public string OverrideName { get => _overrideName; set => _overrideName = value; }
    /// <summary>
    /// Read-only here; the entity type is fixed by whichever model is assigned.
    /// </summary>
    public BusinessObjectType EntityType { get => Model.EntityType; }
    /// <summary>
    /// A non-blank OverrideName wins. Otherwise the enum name of the entity type is shown.
    /// </summary>
    public string Name
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(OverrideName))
            {
                return OverrideName;
            }
            else
            {
                // The editor gives the Customer row no OverrideName, so that row shows this enum
                // name.
                return EntityType.GetEnumName();
            }
        }
    }
}
