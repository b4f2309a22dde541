namespace OMS.View.Core.Models
{
    /// <summary>
    /// The outcome of a dialog: Result is the window's dialog result, OutputResult what the view handed back.
    /// </summary>
    public class DialogResult
    {
        public DialogResult()
        {
        }

        public DialogResult(bool? result)
        {
            Result = result;
        }

        public bool? Result { get; set; }

        public object OutputResult { get; set; }

        /// <summary>
        /// The dialog was closed by a cancel, not by one of its answers.
        /// </summary>
        public bool IsTrueCancel => Result == false;

        /// <summary>
        /// Whether the output is a T; a CloseParameter handed back by the view is read by its own Result, as in
        /// GetOutputResult.
        /// </summary>
        public bool HasOutputResult<T>()
        {
            return OutputResult is T || OutputResult is CloseParameter { Result: T };
        }

        /// <summary>
        /// The output as T; a CloseParameter handed back by the view gives its own Result. default(T) when it is
        /// not a T.
        /// </summary>
        public T GetOutputResult<T>()
        {
            if (OutputResult is T value)
                return value;
            if (OutputResult is CloseParameter parameter && parameter.Result is T inner)
                return inner;
            return default;
        }
    }
}

namespace OMS.View.Core.Models
{
    /// <summary>
    /// The output a screen hands back when it closes, of type T.
    /// </summary>
    public interface IOutputParams<T>
    {
        bool HasOutputValue { get; }

        TResult GetOutputResult<TResult>();
    }

    /// <summary>
    /// The outcome of a dialog whose output is read as a T.
    /// </summary>
    public class DialogResult<T> : DialogResult, IOutputParams<T>
    {
        public DialogResult(DialogResult source)
        {
            Result = source?.Result;
            OutputResult = source?.OutputResult;
        }

        /// <summary>
        /// True when the dialog handed back a T.
        /// </summary>
        public bool HasOutputValue => HasOutputResult<T>();
    }
}
