/*
 * Object that reports its validation errors as a sequence of message strings.
 */
namespace OMS.Shared.Common.Primitives.ValidationHelpers;

public interface IXlsValidated
{
    IEnumerable<string> GetErrors();
}
