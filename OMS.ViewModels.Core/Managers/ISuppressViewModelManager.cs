/*
 * Collects suppressed notification objects and releases the collected ones in one call.
 */
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Core.Managers;

public interface ISuppressViewModelManager
{
    void AddSuppressedViewModel(NotificationObject viewModel);

    void ReleaseSuppressedViewModels();
}
