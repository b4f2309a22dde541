/*
 * Each OnPropertyChanged call raises the standard PropertyChanged event first and then
 * WeakPropertyChanged, and each of the two gets its own args object.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using OMS.Shared.Common.Weak;

namespace OMS.Domain.Base
{
    /// <summary>
    /// Plain model that raises PropertyChanged only where a derived property calls OnPropertyChanged.
    /// </summary>
    public class SimpleNotifyModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public FastSmartWeakEvent<PropertyChangedEventHandler> WeakPropertyChanged { get; } = new();

        /// <summary>
        /// CallerMemberName fills in the calling property's name when no name is passed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            WeakPropertyChanged.Raise(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
