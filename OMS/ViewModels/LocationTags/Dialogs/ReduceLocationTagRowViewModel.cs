/*
 * Wraps one location tag relation for the reduce dialog, exposing its current quantity, the
 * reduction and the remaining quantity.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Dictionaries.LocationTag;

namespace OMS.ViewModels.LocationTags.Dialogs
{
    public class ReduceLocationTagRowViewModel : NotificationObject
    {
        private readonly Action _onReduceChanged;
        private decimal _reduce;

        public ReduceLocationTagRowViewModel(LocationTagRelationDto model, Action onReduceChanged)
        {
            Model = model;
            _onReduceChanged = onReduceChanged;
        }

        public LocationTagRelationDto Model { get; }

        /// <summary>
        /// A relation without an id maps to Guid.Empty.
        /// </summary>
        public Guid RelationId => Model.Id ?? Guid.Empty;

        public string LocationTagName => Model.LocationTagName;

        public string Note => Model.Note;

        public decimal Current => Model.Qty;

        public decimal Reduce => _reduce;

        public decimal After => Current - Reduce;

        /// <summary>
        /// Flags a row whose reduction exceeds its current quantity; any such row disables
        /// confirmation.
        /// </summary>
        public bool IsOverReduced => Reduce > Current;
    }
}
