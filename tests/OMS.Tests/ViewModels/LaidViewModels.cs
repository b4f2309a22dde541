using System.Reflection;
using System.Runtime.CompilerServices;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using MireDex.Common.IoC;
using OMS.Validation;
using OMS.ViewModels.Core.Base;
using SimpleInjector;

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

    /// <summary>The last view model of each type that the container laid.</summary>
    public static Dictionary<Type, object> Made { get; } = new();

    /// <summary>
    /// The program's container, which the program builds from its modules; here it lays each view model it is asked for
    /// (kept in Made).
    /// </summary>
    public static void Contain()
    {
        lock (Made)
        {
            if (IocContainerProvider.Instance.CurrentContainer != null)
                return;
            var container = new Container();
            container.Options.EnableAutoVerification = false;
            container.ResolveUnregisteredType += (_, e) =>
            {
                var type = e.UnregisteredServiceType;
                if (typeof(NotificationObject).IsAssignableFrom(type))
                    e.Register(() =>
                    {
                        var viewModel = typeof(LaidViewModels).GetMethod(nameof(Lay))!.MakeGenericMethod(type).Invoke(null, [null])!;
                        lock (Made)
                            Made[type] = viewModel;
                        return viewModel;
                    });
            };
            typeof(IocContainerProvider).GetProperty("CurrentContainer")!.SetValue(IocContainerProvider.Instance, container);
        }
    }
}
