/*
 * Exposes a settable collection of order notes. ObservableCollection raises change events when
 * notes are added or removed.
 */
using System.Collections.ObjectModel;

namespace OMS.Domain.Models.Note
{
    public interface IOrderNoteSource
    {
        ObservableCollection<OrderNoteModel> Notes { get; set; }
    }
}
