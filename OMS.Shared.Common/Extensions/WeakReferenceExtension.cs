/*
 * Reads a weak reference's target, returning null once it has been collected. The non-generic
 * overload also returns null when the target is not a T.
 */
using System;

namespace OMS.Shared.Common.Extensions
{
	public static class WeakReferenceExtension
	{
		public static T GetTarget<T>(this WeakReference<T> reference) where T : class
		{
			reference.TryGetTarget(out T target);
			return target;
		}

		public static T GetTarget<T>(this WeakReference reference) where T : class
		{
			return reference.Target as T;
		}
	}
}
