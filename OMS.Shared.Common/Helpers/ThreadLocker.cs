/*
 * Hands out reader-writer locks keyed by object id from a fixed pool, so work can be serialized
 * per record without a lock per id. An id is reduced to a slot by remainder, and string ids go
 * through their hash code first. Enter and Exit look up the same slot, so a caller must exit with
 * the id it entered with, on the same thread. Different ids can share a slot and then block each
 * other.
 */
using System;
using System.Linq;
using System.Threading;

namespace OMS.Shared.Common.Helpers
{
    public class ThreadLocker
    {
        private const int DefaultLockersCounter = 997;

        private readonly int _lockersCount;

        private readonly ReaderWriterLockSlim[] _lockers;

        public ThreadLocker() : this(DefaultLockersCounter)
        {
        }

        public ThreadLocker(int maxLockersCount)
        {
            if (maxLockersCount < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(maxLockersCount), maxLockersCount, "Counter cannot be less, that 1");
            }

            _lockersCount = maxLockersCount;

            _lockers = Enumerable.Range(0, _lockersCount)
                                 .Select(_ => new ReaderWriterLockSlim())
                                 .ToArray();
        }

        public ReaderWriterLockSlim GetLocker(long? objectId)
        {
            if (objectId == null)
            {
                throw new ArgumentNullException(nameof(objectId));
            }

            // The remainder lies between -(count-1) and count-1, so Abs always gives a valid
            // index. With 997 lockers, ids 5 and 1002 both use slot 5.
            long index = Math.Abs(objectId.Value % this._lockersCount);

            return _lockers[index];
        }

        public ReaderWriterLockSlim GetLocker(string objectId)
        {
            if (objectId == null)
            {
                throw new ArgumentNullException(nameof(objectId));
            }

            // String hash codes are randomized per process in modern .NET, so a string id maps to
            // a stable slot only within one process.
            var lockerIndex = objectId.GetHashCode();

            return this.GetLocker(lockerIndex);
        }

        /// <summary>
        /// The locks use the default no-recursion policy. Entering again on a slot this thread
        /// already holds, even through a different id that shares it, throws
        /// LockRecursionException.
        /// </summary>
        public void EnterWriteLock(long? objectId)
        {
            var locker = this.GetLocker(objectId);
            locker.EnterWriteLock();
        }

        public void EnterWriteLock(string objectId)
        {
            var locker = this.GetLocker(objectId);
            locker.EnterWriteLock();
        }

        public void EnterReadLock(long? objectId)
        {
            var locker = this.GetLocker(objectId);
            locker.EnterReadLock();
        }

        public void EnterReadLock(string objectId)
        {
            var locker = this.GetLocker(objectId);
            locker.EnterReadLock();
        }

        public void ExitWriteLock(long? objectId)
        {
            var locker = this.GetLocker(objectId);
            locker.ExitWriteLock();
        }

        public void ExitWriteLock(string objectId)
        {
            var locker = this.GetLocker(objectId);
            locker.ExitWriteLock();
        }

        public void ExitReadLock(long? objectId)
        {
            var locker = this.GetLocker(objectId);
            locker.ExitReadLock();
        }

        public void ExitReadLock(string objectId)
        {
            var locker = this.GetLocker(objectId);
            locker.ExitReadLock();
        }
    }
}
