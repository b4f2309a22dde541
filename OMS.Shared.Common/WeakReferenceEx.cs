using System;

namespace OMS.Shared.Common
{
    /// <summary>
    /// Weak reference extended type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class WeakReferenceEx<T> where T : class
    {
        private readonly WeakReference _weakReference;

        public WeakReferenceEx(T target)
        {
            // Holds the target without keeping it alive.
            _weakReference = new WeakReference(target);
        }

        /// <summary>
        /// Operate as its target with specified type
        /// </summary>
        public T Target
        {
            // Returns null once the target has been collected. Each read must be null-checked, and
            // a local strong reference kept while the target is in use.
            get { return _weakReference.Target as T; }
            set { _weakReference.Target = value; }
        }
    }
}
