namespace OMS.View.Core.Models
{
    /// <summary>
    /// Asks the view to focus a field; a new instance is bound each time so the request is seen as a change.
    /// Parameter carries an optional value for the focused control (e.g. search text).
    /// </summary>
    public class SetFocusModel
    {
        public bool Focus { get; set; }

        public bool AutoSearch { get; set; }

        public bool ForceSelectAllText { get; set; }

        public object Parameter { get; set; }

        public bool HasParameter<T>()
        {
            return Parameter is T;
        }

        public T GetParameter<T>()
        {
            return Parameter is T value ? value : default;
        }
    }
}
