using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// A decimal number a view edits in place: the view binds to Value, and the owner reads it.
    /// </summary>
    public class DecimalNumberBindingModel : NotificationObject
    {
        private decimal? _value;

        public decimal? Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }
    }
}
