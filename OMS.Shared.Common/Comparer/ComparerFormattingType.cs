/*
 * Lists seven formatting choices, numbered 0 to 6 in declaration order by default.
 */
namespace OMS.Shared.Common.Comparer
{
    public enum ComparerFormattingType
    {
        NewValue,
        FromTo,
        JustMessage,
        PlainText,
        Template,
        Custom,
        HtmlDiff
    }
}
