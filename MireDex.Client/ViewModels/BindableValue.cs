namespace MireDex.Client.ViewModels
{
    /// <summary>
    /// A single value a view can bind to and change; setting it raises PropertyChanged for Value.
    /// </summary>
    public class BindableValue<T> : NotificationObject
    {
        private T _value;

        public T Value
        {
            get => _value;
            set => SetProperty(() => Value, ref _value, value);
        }
    }
}
