/*
 * Value type pairing an optional multiplicator and rate. Both fields are null by default, and
 * assignment copies the struct.
 */
namespace OMS.Shared.Common.Helpers;

public struct MultiplicatorDto
{
    public decimal? Multiplicator;

    public decimal? Rate;
}
