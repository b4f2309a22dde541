/*
 * Covariant wrapper that gives a single value of T through Value().
 */
namespace OMS.Shared.Common.Primitives.Scalar;

public interface IScalar<out T>
{
    T Value();
}
