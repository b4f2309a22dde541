/*
 * Gives tag editing a shared tag collection and focus control for the new-tag box.
 */
using System.Collections.ObjectModel;

namespace OMS.ViewModels.Notes.Interfaces
{
    public interface IHaveTagsViewModel
    {
        ObservableCollection<OrderTagsViewModel> Tags { get; set; }

        bool IsNewTagFocused { get; set; }
    }
}
