/*
 * One-method contract that hands a callback to an implementation to run.
 */
namespace OMS.Utils.Helpers;

public interface IDispatchInvoker
{
    void Invoke(Action callback);
}
