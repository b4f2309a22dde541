namespace OMS.View.Core.Models
{
    public enum CloseParameterResultType
    {
        None,
        OK,
        Cancel
    }

    /// <summary>
    /// What a view hands back when it closes: whether it was cancelled and the result it produced.
    /// </summary>
    public class CloseParameter
    {
        public bool IsCancel { get; set; }

        public object Result { get; set; }
    }

    /// <summary>
    /// A close result of a known type; the typed value is also the untyped Result.
    /// </summary>
    public class CloseParameter<T> : CloseParameter
    {
        public CloseParameter()
        {
        }

        public CloseParameter(CloseParameterResultType resultType, T value)
        {
            ResultType = resultType;
            Value = value;
            IsCancel = resultType == CloseParameterResultType.Cancel;
        }

        public CloseParameterResultType ResultType { get; set; }

        public T Value
        {
            get => Result is T value ? value : default;
            set => Result = value;
        }
    }
}
