/*
 * Read-only range of zip codes held as strings, from and to.
 */
namespace OMS.Shared.Common.Models;

public interface IZipCodeRange
{
    string ZipCodeFrom { get; }
    string ZipCodeTo { get; }
}
