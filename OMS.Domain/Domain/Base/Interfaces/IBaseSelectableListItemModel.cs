namespace OMS.Domain.Base.Interfaces
{
    /// <summary>
    /// A list row that can be ticked; lists read Selected to act on the ticked rows.
    /// </summary>
    public interface IBaseSelectableListItemModel
    {
        bool Selected { get; }
    }
}
