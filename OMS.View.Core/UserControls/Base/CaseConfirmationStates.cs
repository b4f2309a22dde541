namespace OMS.View.Core.UserControls.Base
{
    /// <summary>
    /// The case-confirmation states of a view, each kept under the key of the order it belongs to and
    /// the key of the control that shows it.
    /// </summary>
    public class CaseConfirmationStates
    {
        private readonly Dictionary<(string StateKey, string ControlKey), object> _states = new();

        /// <summary>
        /// The state kept under the keys; null when there is none or it is of another type.
        /// </summary>
        public T Resolve<T>((string StateKey, string ControlKey) key) where T : class
        {
            return _states.TryGetValue(key, out var state) ? state as T : null;
        }
    }
}
