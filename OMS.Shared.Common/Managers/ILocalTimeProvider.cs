/*
 * Contract producing an ILocalTime for a time zone id (null by default), for a nullable UTC
 * offset, or for the company.
 */
using OMS.Shared.Common.Primitives.Time;

namespace OMS.Shared.Common.Managers;

public interface ILocalTimeProvider
{
    ILocalTime Get(string timeZoneId = null);

    ILocalTime GetByOffSet(int? utcOffSet);

    ILocalTime GetCompanyTime();
}
