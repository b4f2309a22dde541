using System.ComponentModel;

namespace OMS.ViewModels.ShipOrders.Edit
{
    /// <summary>
    /// A field of an order line the view can move the focus to (the line's serial numbers): Focus
    /// asks for it, and the view reacts to IsFocused becoming true.
    /// </summary>
    public class LineFieldFocus : INotifyPropertyChanged
    {
        private bool _isFocused;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsFocused
        {
            get => _isFocused;
            set
            {
                _isFocused = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsFocused)));
            }
        }

        /// <summary>
        /// Asks the view to focus the field; asked again while already focused, it is raised anew.
        /// </summary>
        public void Focus()
        {
            IsFocused = false;
            IsFocused = true;
        }
    }
}
