using System;

namespace OMS.View.Core.Models
{
    /// <summary>
    /// One labelled input of the edit-list dialog (MessageDialog.ShowEditList). The dialog shows GetValue() as the
    /// input's starting text and hands the typed text back through SetValue when the user confirms.
    /// </summary>
    public abstract class EditListItemViewModel
    {
        public string Name { get; set; }

        public EditListType Type { get; set; }

        public abstract object GetValue();

        public abstract void SetValue(string text);
    }

    /// <summary>
    /// An edit-list input holding a value of type T. GetValueFunc, when set, gives the value the dialog reads.
    /// </summary>
    public class EditListItemViewModel<T> : EditListItemViewModel
    {
        public T Value { get; set; }

        public Func<T> GetValueFunc { get; set; }

        public override object GetValue()
        {
            return GetValueFunc != null ? GetValueFunc() : Value;
        }

        public override void SetValue(string text)
        {
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            Value = string.IsNullOrEmpty(text) && type != typeof(string)
                ? default
                : (T)Convert.ChangeType(text, type);
        }
    }
}
