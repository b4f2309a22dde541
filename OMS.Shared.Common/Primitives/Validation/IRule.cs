/*
 * Validation rule that produces its result as an IRuleOutput.
 */
namespace OMS.Shared.Common.Primitives.Validation;

public interface IRule
{
    IRuleOutput Output();
}
