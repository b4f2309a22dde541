/*
 * Contract for a view model that offers a command to attach files.
 */
using MireDex.Client.Commands;

namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface ICanAttachFileViewModel
    {
        DelegateCommand AttachFilesCommand { get; }
    }
}
