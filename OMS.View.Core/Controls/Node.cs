/*
 * Wraps an arbitrary item for a selectable list. At construction it derives a display name, a
 * group label and an identifier from the item through MemberHelper property paths. Each property
 * setter raises PropertyChanged for binding. The IsSelected setter also raises SelectedChanged,
 * while ChangeSelection updates the selection with only PropertyChanged, so callers can change the
 * state without triggering SelectedChanged handlers. IsEquals matches another object either by the
 * item itself or by its identifier value.
 */
using System;
using OMS.Core.Base.Events;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers;
using System.ComponentModel;

namespace OMS.View.Core.Controls
{
    public class Node : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        private const string DefaultIdentifier = "Id";
        private bool _isSelected;
        private object _item;
        private string? _groupDescription;
        private bool _isChild;
        private string? _displayName;
        /// <summary>
        /// This is read once in the constructor, so later changes to Item or IdentifierPath do not
        /// refresh it.
        /// </summary>
        private readonly object? _computedIdentifier;

        public Node(object item, string? propertyGroupDescription, string? displayName, string? identifierPath = null)
        {

            Item = item;

            if (!string.IsNullOrWhiteSpace(propertyGroupDescription))
            {
                // The group description stays null when the path resolves to a null value.
                GroupDescription = MemberHelper.GetNestedPropertyValue(propertyGroupDescription, item)?.ToString();
            }

            // The display name is chosen in this order: a string item itself, then the displayName
            // path, then the enum description, then ToString(). For example, an enum item with a
            // null displayName uses GetEnumDescription.
            if (item is string itemString)
            {
                DisplayName = itemString;
            }
            else if (!string.IsNullOrEmpty(displayName))
            {
                DisplayName = MemberHelper.GetNestedPropertyValue(displayName, item)?.ToString();
            }
            else if (item is Enum enumItem)
            {
                DisplayName = enumItem.GetEnumDescription();
            }
            else
            {
                DisplayName = item.ToString();
            }

            // A null or empty path falls back to "Id".
            IdentifierPath = string.IsNullOrEmpty(identifierPath) ? DefaultIdentifier : identifierPath;
            _computedIdentifier = MemberHelper.GetProprtyValue(IdentifierPath, item);
        }
        public event EventHandler<GenericEventArgs<Node>>? SelectedChanged;
        public string IdentifierPath { get; set; }
        public bool IsAll { get; set; }

        public bool IsChild
        {
            get => _isChild;
            set
            {
                _isChild = value;
                NotifyPropertyChanged(nameof(IsChild));
            }
        }

        public string? DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
                NotifyPropertyChanged(nameof(DisplayName));
            }
        }

        public object Item
        {
            get => _item;
            set
            {
                _item = value;
                NotifyPropertyChanged(nameof(Item));
            }
        }

        public string? GroupDescription
        {
            get => _groupDescription;
            set
            {
                _groupDescription = value;
                NotifyPropertyChanged(nameof(GroupDescription));
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                NotifyPropertyChanged(nameof(IsSelected));
                OnSelectedChanged();
            }
        }

        public void ChangeSelection(bool value)
        {
            _isSelected = value;
            NotifyPropertyChanged(nameof(IsSelected));
        }

        /// <summary>
        /// Matching succeeds first on Item.Equals(obj). Otherwise it reads IdentifierPath on obj
        /// and compares that value with the cached identifier. For example, two different objects
        /// whose Id is both 5 match. If either value is null, the result is false.
        /// </summary>
        public bool IsEquals<T>(T obj)
        {
            if (Item.Equals(obj))
                return true;

            var value = MemberHelper.GetProprtyValue(IdentifierPath, obj!);

            if (value is not null && _computedIdentifier is not null)
                return value.Equals(_computedIdentifier);

            return false;
        }
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnSelectedChanged()
        {
            SelectedChanged?.Invoke(this, new GenericEventArgs<Node>(this));
        }
    }
}
