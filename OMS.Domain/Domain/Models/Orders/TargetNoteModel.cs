/*
 * Holds an observable collection of notes and exposes it as an order note source.
 */
using System.Collections.ObjectModel;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Orders
{
    public class TargetNoteModel : BaseDto, IOrderNoteSource
    {
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
    }
}
