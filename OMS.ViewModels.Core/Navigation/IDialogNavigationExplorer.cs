/*
 * Shows the edit note dialog and returns a string asynchronously.
 */
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Navigation
{
    public interface IDialogNavigationExplorer
    {
        Task<string> ShowEditNoteDialog();
    }
}
