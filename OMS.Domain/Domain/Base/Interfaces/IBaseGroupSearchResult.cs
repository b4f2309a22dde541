namespace OMS.Domain.Base.Interfaces
{
    /// <summary>
    /// Result of a grouped search: TGroup items, each holding TModel entries.
    /// </summary>
    public interface IBaseGroupSearchResult<TGroup, TModel>
        where TGroup : IBaseGroupModel<TModel>
    {
    }
}
