using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace OMS.Domain.Base
{
    /// <summary>
    /// Plain model that raises PropertyChanged only where a derived property calls OnPropertyChanged.
    /// </summary>
    public class SimpleNotifyModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
