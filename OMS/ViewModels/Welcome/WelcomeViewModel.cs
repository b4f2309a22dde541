/*
 * Drives a welcome wizard whose current step is the WelcomeState enum. ChangeStepCommand moves it
 * forward one value until QuickBooksDesktopPreferences is reached. The editable model field is the
 * admin user name (QbAdminUserName), which is required. A fixed hash id gives every instance the
 * same identity.
 */
using System.Linq.Expressions;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Welcome;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Welcome;

public class WelcomeViewModel : EditViewModel<WelcomeQbUserInfoDto>
{
    private WelcomeState _welcomeState;

    public WelcomeViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #region Commands

    /// <summary>
    /// ChangeStep runs only while CanChangeStep returns true.
    /// </summary>
    public DelegateCommand ChangeStepCommand => GetCommand<DelegateCommand>(() => ChangeStepCommand, ChangeStep, CanChangeStep);

    #endregion

    [RequiredRule]
    public string QbUserLogin { get => Model?.QbAdminUserName; set => SetProperty(() => QbUserLogin, () => Model.QbAdminUserName, Model, value); }
    
    public WelcomeState WelcomeState { get => _welcomeState; set => SetProperty(() => WelcomeState, ref _welcomeState, value); }

    /// <summary>
    /// Returns the same constant for any view params.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        return "WelcomeViewModel";
    }

    public override object GetHashId()
    {
        return "WelcomeViewModel";
    }

    private void ChangeStep()
    {
        // Moves to the next numeric enum value, for example from step 0 to step 1.
        WelcomeState += 1;
    }
    
    private bool CanChangeStep()
    {
        // QuickBooksDesktopPreferences is the step where advancing stops; any other state allows
        // the command.
        if (WelcomeState == WelcomeState.QuickBooksDesktopPreferences)
        {
            return false;
        }
        
        return true;
    }
}
