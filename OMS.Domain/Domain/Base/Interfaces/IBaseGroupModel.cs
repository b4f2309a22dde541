namespace OMS.Domain.Base.Interfaces
{
    /// <summary>
    /// A group of search results holding TModel entries (constraint of ISearchGroupService).
    /// </summary>
    public interface IBaseGroupModel<TModel>
    {
    }
}
