/*
 * Wraps an ObjectsComparer difference and adds the old and new property values and a formatted
 * message. The copy constructor keeps the source's path, values and difference type.
 * GenerateMessage chooses the format arguments by formatting type, stores the text in Message and
 * returns it.
 */
using ObjectsComparer;

namespace OMS.Shared.Common.Comparer
{
    public class DifferenceExt : Difference
    {
        public DifferenceExt(string memberPath, string value1, string value2, DifferenceTypes differenceType = DifferenceTypes.ValueMismatch)
            : base(memberPath, value1, value2, differenceType)
        {
        }

        public DifferenceExt(Difference copy)
            : base(copy.MemberPath, copy.Value1, copy.Value2, copy.DifferenceType)
        {
        }
        public object OldValue { get; set; }
        public object NewValue { get; set; }

        public string Message { get; set; }

        public string GenerateMessage(string template, ComparerFormattingType formattingType)
        {
            // NewValue fills {0} with NewValue. FromTo fills {0} with OldValue and {1} with
            // NewValue. Any other type uses the template as is. Example: "Set to {0}" with
            // NewValue 5 gives "Set to 5".
            switch (formattingType)
            {
                case ComparerFormattingType.NewValue:
                    Message = string.Format(template, NewValue);
                    break;
                case ComparerFormattingType.FromTo:
                    Message = string.Format(template, OldValue, NewValue);
                    break;
                default:
                    Message = template;
                    break;
            }
            return Message;
        }
    }
}
