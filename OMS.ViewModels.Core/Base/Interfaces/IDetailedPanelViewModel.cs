/*
 * Contract for a popup detail panel: shown with a parameter, saved by command, closed through a
 * weak ClosePopup event and OnClosePopup, and able to copy a title text.
 */
using MireDex.Client.Commands;
using OMS.Shared.Common.Weak;
using System;

namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface IDetailedPanelViewModel
    {
        FastSmartWeakEvent<EventHandler<EventArgs>> ClosePopup { get; }

        SimpleAsyncDelegateCommand SaveCommand { get; }

        void OnClosePopup();
        void Show(object param);
        void CopyTitle(string text);
    }
}
