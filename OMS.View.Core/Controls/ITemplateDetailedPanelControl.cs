namespace OMS.View.Core.Controls
{
    /// <summary>A detail panel that builds its content of the given type the first time it is shown.</summary>
    public interface ITemplateDetailedPanelControl
    {
        object Content { get; set; }

        Type InitContentTypeOnFirstShow { get; set; }
    }
}
