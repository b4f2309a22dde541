/*
 * Exposes the day count of a return term setting read-only, on top of the editing base class.
 */
using OMS.Models.Shared;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Settings;

public class ReturnTermSettingViewModel : EditViewModel<ReturnTermSettingDto>
{
    public ReturnTermSettingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    /// <summary>
    /// Reads straight through to the model and is null when the model has no day count.
    /// </summary>
    public int? Days => Model.Days;
}
