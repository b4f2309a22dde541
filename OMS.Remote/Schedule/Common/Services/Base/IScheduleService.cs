/*
 * Extends the search contract for schedule models that implement IIdModel. It adds zone info and
 * day counters, both computed from the same filter type.
 */
using OMS.Remote.Services.Interfaces;
using System.Collections.Generic;
using OMS.Schedule.Common.Models;
using OMS.Schedule.Common.Models.ShippingZone;
using System.Threading.Tasks;

namespace OMS.Schedule.Common.Services.Base
{
    public interface IScheduleService<TModel, in TFilter> : ISearchService<TModel, TFilter>
        where TModel : OMS.Shared.Common.Models.IIdModel
    {
        Task<IList<ScheduleZoneInfoModel>> LoadZonesInfo(TFilter filter);

        Task<ScheduleDaysCounter> LoadCounters(TFilter filter);
    }
}
