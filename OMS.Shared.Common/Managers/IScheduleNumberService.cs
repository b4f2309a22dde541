namespace OMS.Shared.Common.Managers;

/// <summary>
/// Hands out the next numbers of the system numbering (e.g. for new pallets).
/// </summary>
public interface IScheduleNumberService
{
    Task<IList<string>> Next(int count);
}
