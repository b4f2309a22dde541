/*
 * Result of a validation rule: whether it is valid and a message.
 */
namespace OMS.Shared.Common.Primitives.Validation;

public interface IRuleOutput
{
    string Message();

    bool Valid();
}
