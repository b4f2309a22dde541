namespace OMS.Domain.Base.Interfaces
{
    /// <summary>
    /// A row of a selectable list exposing its selected flag.
    /// </summary>
    public interface ISelectableListItem
    {
        bool Selected { get; }
    }
}
