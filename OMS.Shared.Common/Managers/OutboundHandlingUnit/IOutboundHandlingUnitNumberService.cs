namespace OMS.Shared.Common.Managers.OutboundHandlingUnit;

/// <summary>
/// The numberer outbound handling units share: hands out the next numbers of a numbering subtype.
/// </summary>
public interface IOutboundHandlingUnitNumberService
{
    Task<IList<string>> Next(int count, int subType);
}
