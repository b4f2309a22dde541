/*
 * Generic grouped search. Filters derive from BaseFilter, groups implement IBaseGroupModel of the
 * item type, and items derive from IdModel.
 */
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Interfaces
{
    public interface ISearchGroupService<TGroup, TModel, in TFilter>
        where TFilter : BaseFilter
        where TGroup : IBaseGroupModel<TModel>
        where TModel : IdModel
    {
        Task<IBaseGroupSearchResult<TGroup, TModel>> Search(TFilter filter);
    }
}
