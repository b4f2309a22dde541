/*
 * A non-generic base lets actions with different parameter types share one list. The typed base
 * forwards Invoke and CanInvoke to overridable members, and CanInvoke allows every call unless a
 * subclass overrides it.
 */
namespace OMS.Managers.ResponseActions
{
    public abstract class ResponseActionBase
    {
        protected ResponseActionBase()
        {
        }
    }

    public abstract class ResponseActionBase<TParam> : ResponseActionBase where TParam : class
    {
        protected abstract void InvokeInternal(TParam param);

        public void Invoke(TParam param)
        {
            InvokeInternal(param);
        }

        public bool CanInvoke(TParam param)
        {
            return CanInvokeInternal(param);
        }

        protected virtual bool CanInvokeInternal(TParam param)
        {
            return true;
        }
    }
}
