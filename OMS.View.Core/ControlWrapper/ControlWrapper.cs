/*
 * Holds one typed source object and passes it to overridable hooks: AddSource casts and stores it
 * before calling AddElementInternal, while RemoveSource clears it and then calls
 * RemoveElementInternal with the cast argument.
 */
using System.Windows;

namespace OMS.View.Core.ControlWrapper
{
    public class ControlWrapper<TSource> : IControlWrapper where TSource : class
    {
        public bool HasElement()
        {
            return Source != null;
        }

        public TSource Source { get; private set; }

        public void AddSource(object d)
        {
            Source = (TSource)d;
            AddElementInternal(Source);
        }

        public void RemoveSource(object d)
        {
            Source = null;
            RemoveElementInternal((TSource)d);
        }

        protected virtual void AddElementInternal(TSource element)
        {
        }

        protected virtual void RemoveElementInternal(TSource element)
        {
        }

    }
}
