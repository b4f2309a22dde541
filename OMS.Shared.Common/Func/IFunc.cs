/*
 * Single-method mapping from In to Out. In and Out are type parameter names, not variance
 * modifiers.
 */
namespace OMS.Shared.Common.Func;

public interface IFunc<In, Out>
{
    Out Invoke(In input);
}
