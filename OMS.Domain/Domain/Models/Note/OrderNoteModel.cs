/*
 * A note attached to an order or order line. It carries text, audience flags (vendor, customer,
 * internal, all), reference and note types, an optional display index, and the line's
 * descriptions. Text changes raise both the ordinary and the weak PropertyChanged. InternalId is a
 * fresh GUID per instance, so notes can be matched before they have a database id.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Weak;

namespace OMS.Domain.Models.Note
{
    public class OrderNoteModel : IdModel, INotifyPropertyChanged, IOrderNoteModel
    {
        public FastSmartWeakEvent<PropertyChangedEventHandler> WeakPropertyChanged { get; } = new FastSmartWeakEvent<PropertyChangedEventHandler>();

        public OrderNoteModel()
        {
            InternalId = Guid.NewGuid();
        }

        /// <summary>Copy Ctor</summary>
        public OrderNoteModel(OrderNoteModel copy)
        {
            NoteReferenceType = copy.NoteReferenceType;
            EntityType = copy.EntityType;
            Internal = copy.Internal;
            ToCustomer = copy.ToCustomer;
            ToVendor = copy.ToVendor;
            ToAll = copy.ToAll;
            Text = copy.Text;
            CreateDate = copy.CreateDate;
            CreatedByName = copy.CreatedByName;
            NeedAddToVendor = copy.NeedAddToVendor;
            InternalId = Guid.NewGuid();
        }

        /// <summary>
        /// Null unless GroupAndSetNoteIndexes finds more than one note of this reference type;
        /// PrintNotes shows it after the label when set.
        /// </summary>
        public int? Index { get; set; }

        private string _text;
        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged();
            }
        }

        public Guid InternalId { get; set; }

        public long EntityId { get; set; }

        public BusinessObjectType EntityType { get; set; }

        public bool ToVendor { get; set; }

        public bool ToCustomer { get; set; }

        public bool Internal { get; set; }

        public bool ToAll { get; set; }

        public bool DoNotCopy { get; set; }

        public bool QuestionToCustomer { get; set; }

        public bool NeedAddToVendor { get; set; }

        public NoteReferenceType NoteReferenceType { get; set; }

        public DescriptionType DescriptionType { get; set; }

        public NoteType NoteType { get; set; }

        /// <summary>
        /// True for exactly two reference types, OrderItemWarning and CustomerWarning; any other
        /// type, ShipViaWarning included, gives false.
        /// </summary>
        public bool IsWarning => NoteReferenceType == NoteReferenceType.OrderItemWarning 
                                 || NoteReferenceType == NoteReferenceType.CustomerWarning;

        public DateTime? CreateDate { get; set; }

        public string CreatedByName { get; set; }

        /// <summary>
        /// The descriptions of the order line the note belongs to, when the note is edited together
        /// with them.
        /// </summary>
        public List<OMS.Domain.Models.OrderDescription.OrderDescriptionModel> Descriptions { get; set; }

        /// <summary>
        /// This class never sets Changed; callers set and read it.
        /// </summary>
        public bool Changed { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the ordinary event first, then the weak one.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            WeakPropertyChanged?.Raise(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
