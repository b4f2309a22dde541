using System.Reflection;

namespace OMS.Utils.Helpers;

/// <summary>
/// Holds a handler without keeping its target alive, unless keepTargetAlive is set (for wrappers
/// nothing else references) or the handler is static.
/// </summary>
public class WeakAction<T> : IWeakAction
{
    private readonly Action<T> _action;
    private readonly WeakReference _target;
    private readonly MethodInfo _method;

    public WeakAction(Action<T> action, bool keepTargetAlive = false)
    {
        if (keepTargetAlive || action.Target == null)
        {
            _action = action;
            return;
        }

        _target = new WeakReference(action.Target);
        _method = action.Method;
    }

    public bool IsAlive => _action != null || _target.IsAlive;

    public void Execute(T parameter)
    {
        if (_action != null)
        {
            _action(parameter);
            return;
        }

        var target = _target.Target;
        if (target != null)
        {
            _method.Invoke(target, new object[] { parameter });
        }
    }
}
