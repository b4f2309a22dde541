namespace OMS.View.Core.Controls.AutoComplete
{
    /// <summary>
    /// How wide the drop-down of an AutoComplete opens, as a share of its MaxWidth; Default and Full take it all.
    /// </summary>
    public enum AutoCompleteWidthMode
    {
        Default,
        Full,
        Half,
        ThreeQuarters
    }
}
