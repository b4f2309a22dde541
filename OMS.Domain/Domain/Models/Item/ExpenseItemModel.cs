/*
 * Holds one expense item that can be ticked in a list. IsSelected is the only property that raises
 * PropertyChanged, so a bound view sees selection changes but not edits to Description or
 * LinkedExpenseId.
 */
using OMS.Domain.Base;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace OMS.Domain.Models.Item
{
    public class ExpenseItemModel : NameModel, INotifyPropertyChanged
    {
        private bool _isSelected;

        /// <summary>
        /// Declared with new; OnPropertyChanged raises this event, not any base member of the same
        /// name.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        public string Description { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        public long? LinkedExpenseId { get; set; }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
