/*
 * Contract for time zone conversion of DateTime values, nullable or plain, and of whole model
 * objects, toward UTC or local time.
 */
namespace OMS.Shared.Common.Primitives.Time;

public interface ILocalTime
{
    DateTime? ConvertDateTime(DateTime? dateTime);
    DateTime ConvertDateTime(DateTime dateTime);
    object ConvertObjectToUtc(object model);
    object ConvertObjectToLocalTime(object model);
    DateTime? ConvertToUtc(DateTime? dateTime);
    DateTime ConvertToUtc(DateTime dateTime);
}
