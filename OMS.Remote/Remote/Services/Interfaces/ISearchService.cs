/*
 * Minimal search contract: a filter goes in and an async list of models comes out.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Interfaces
{
    public interface ISearchService<TModel, in TFilter>
    {
        Task<IList<TModel>> Search(TFilter filter);
    }
}
