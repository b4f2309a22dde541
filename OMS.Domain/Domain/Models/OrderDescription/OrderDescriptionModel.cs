/*
 * Holds one description text row for an order or item, with its own Guid identity, formatting
 * flags, the business object type it applies to, and flags for default and customer descriptions.
 * Only Text raises change notifications. Setting it calls OnPropertyChanged, which raises both the
 * ordinary PropertyChanged event and the weak event, so listeners on either side see the same
 * change. The copy constructor carries over identity, text and most flags, but not Bold, Italic or
 * Underlined, which stay false on the copy.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Weak;

namespace OMS.Domain.Models.OrderDescription
{
    public class OrderDescriptionModel : UIdModel, INotifyPropertyChanged
    {
        private string _text;
        #region Properties
        /// <summary>
        /// Created with the model and has no setter, so it is never null when OnPropertyChanged
        /// raises it.
        /// </summary>
        public FastSmartWeakEvent<PropertyChangedEventHandler> WeakPropertyChanged { get; } = new FastSmartWeakEvent<PropertyChangedEventHandler>();

        public OrderDescriptionModel()
        {
            // Each new description gets a fresh Guid, so two new rows never share an InternalId
            // unless one is copied from the other.
            InternalId = Guid.NewGuid();
        }

        public OrderDescriptionModel(OrderDescriptionModel model)
        {
            // The copy keeps the source's InternalId, so the copy and the original identify the
            // same description row.
            InternalId = model.InternalId;
            Text = model.Text;
            ShowAsDefault = model.ShowAsDefault;
            Type = model.Type;
            DescriptionType = model.DescriptionType;
            IsCustomerDescriptionSet = model.IsCustomerDescriptionSet;
            Changed = model.Changed;
        }
        public Guid InternalId { get; set; }
        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                // Nothing compares the old and new values, so assigning the same text still raises
                // both notifications.
                OnPropertyChanged();
            }
        }
        public bool ShowAsDefault { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underlined { get; set; }
        public BusinessObjectType Type { get; set; }
        public DefaultItemDescriptionType DescriptionType { get; set; }
        public bool IsCustomerDescriptionSet { get; set; }

        public bool Changed { get; set; }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a call from the Text setter
        /// reports "Text".
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            WeakPropertyChanged?.Raise(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
