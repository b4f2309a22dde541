/*
 * Owner of an order tag list and the new-tag input focus flag.
 */
using System.Collections.ObjectModel;

namespace OMS.ViewModels.Notes.Interfaces;

public interface IHaveTagsViewModel
{
    #region Properties

    ObservableCollection<OrderTagsViewModel> Tags { get; set; }

    bool IsNewTagFocused { get; set; }

    #endregion
}
