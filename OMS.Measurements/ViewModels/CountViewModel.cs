/*
 * Lets the user enter one optional whole number and, on save, closes the window and returns that
 * number as the result.
 */
using System.Threading.Tasks;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.Measurements.ViewModels;

public class CountViewModel : EditViewModel
{
    /// <summary>
    /// Stays null until a number is entered, which keeps an empty field apart from zero.
    /// </summary>
    private long? _value;

    public CountViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger) : base(
        validationManager, viewParams, navigationManager, messenger)
    {
    }

    [RequiredRule]
    public long? Value
    {
        get => _value;
        set => SetProperty(() => Value, ref _value, value);
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
        // The caller gets the entered value through the close parameter's Result.
        NavigationManager.CloseWindow(window, new CloseParameter { Result = Value });
        // Nothing is awaited, so success is returned as an already-completed task.
        return Task.FromResult(true);
    }
}
