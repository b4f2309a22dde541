// Stand-in for DevExpress WPF core (DevExpress.Xpf.Core, not served by any registry): the arguments of a value that
// changed, written from its caller (OMS ship-order scheduler view).
namespace DevExpress.Xpf.Core
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }
        public T NewValue { get; }
    }
}
