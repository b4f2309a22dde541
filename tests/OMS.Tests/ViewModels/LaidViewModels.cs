using System.Reflection;
using System.Runtime.CompilerServices;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Validation;
using OMS.ViewModels.Core.Base;

namespace OMS.Tests.ViewModels;

/// <summary>
/// View models built without their constructors, whose parameter types need WPF, which does not load here: the fields of
/// the framework's base classes are laid as their constructors lay them, with the view parameters where a test hands them.
/// </summary>
internal static class LaidViewModels
{
    public static T Lay<T>(ViewParams viewParams = null) where T : NotificationObject
    {
        var viewModel = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        typeof(NotificationObject).GetField("_commands", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, new Dictionary<string, DelegateCommand>());
        typeof(NotificationObject).GetField("_runningLockCommands", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, new List<DelegateCommand>());
        if (viewModel is ValidationViewModel)
            typeof(ValidationViewModel).GetField("ValidationManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, new ValidationManager());
        if (viewParams != null)
            typeof(BaseViewModel).GetField("ViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, viewParams);
        return viewModel;
    }
}
