/*
 * Holds label and value pairs for a user task card, grouped two to a row, where a row whose Right
 * field is null reports HasRight as false.
 */
namespace OMS.ViewModels.Notification
{
    public class UserTaskCardField
    {
        public UserTaskCardField(string label, string value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }
        public string Value { get; }
    }

    public class UserTaskCardFieldRow
    {
        public UserTaskCardField Left { get; set; }
        public UserTaskCardField Right { get; set; }
        public bool HasRight => Right != null;
    }
}
