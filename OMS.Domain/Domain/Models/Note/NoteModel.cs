/*
 * A note on an entity, with text, a default flag, creator and date. Text is the only property that
 * raises change events, and it raises both the ordinary PropertyChanged event and a weak event, so
 * listeners can subscribe either way.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Weak;

namespace OMS.Domain.Models.Note
{
    public class NoteModel : INotifyPropertyChanged
    {
        private string _text;

        public long? Id { get; set; }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged();
            }
        }

        public bool Default { get; set; }

        public long EntityId { get; set; }

        public long? UserId { get; set; }

        public System.DateTime? CreateDate { get; set; }

        public BusinessObjectType EntityType { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the ordinary event first, then the weak one, with the same property name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            WeakPropertyChanged?.Raise(this, new PropertyChangedEventArgs(propertyName));

        }

        /// <summary>
        /// Created once per instance and exposed without a setter, so subscribers add handlers to
        /// this object instead of replacing it.
        /// </summary>
        public FastSmartWeakEvent<PropertyChangedEventHandler> WeakPropertyChanged { get; } = new FastSmartWeakEvent<PropertyChangedEventHandler>();
    }
}
