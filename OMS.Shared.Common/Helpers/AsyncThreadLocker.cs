using System;
using System.Linq;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace OMS.Shared.Common.Helpers
{
    /// <summary>
    /// Lock striping: ids are hashed onto a fixed array of reader/writer locks. Different ids may
    /// share a lock, but one id always maps to the same lock.
    /// </summary>
    public class AsyncThreadLocker
    {
        /// <summary>
        /// It does not matter, what number of lockers would be used in contrast to SyncThreadLocker. It
        /// cannot be blocked with parallel request, because of using async webapi controllers
        /// </summary>
        private const int DefaultLockersCounter = 997;

        private readonly int _lockersCount;
        private readonly AsyncReaderWriterLock[] _lockers;

        public AsyncThreadLocker()
            : this(DefaultLockersCounter)
        {
        }

        /// <summary>
        /// Creates <see cref="AsyncThreadLocker"/> with required counter of lockers.
        /// </summary>
        /// <param name="maxLockersCount">Counter of lockers that will be created in case one locker per thread is not enough.</param>
        public AsyncThreadLocker(int maxLockersCount)
        {
            if (maxLockersCount < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(maxLockersCount), maxLockersCount,
                    "Counter cannot be less, that 1");
            }

            _lockersCount = maxLockersCount;
            // All locks are created up front, so lookup never allocates or needs synchronization.
            _lockers = Enumerable.Range(0, _lockersCount).Select(_ => new AsyncReaderWriterLock()).ToArray();
        }

        /// <summary>
        /// Get lock that would be unique for <paramref name="objectId"/>
        /// </summary>
        /// <param name="objectId">id of object for which locker is required</param>
        public AsyncReaderWriterLock GetLocker(long? objectId)
        {
            // A null id always maps to one fixed slot, so all null callers share a lock; with the
            // default count that slot is 996.
            objectId ??= DefaultLockersCounter - 1;
            // The remainder can be negative for negative ids; Abs brings it into 0..count-1, so -5
            // with 997 gives slot 5.
            var position = Math.Abs(objectId.Value % _lockersCount);
            return _lockers[position];
        }

        /// <summary>
        /// Get lock that would be unique for <paramref name="objectId"/>
        /// </summary>
        /// <param name="objectId">id of object for which locker is required</param>
        public AsyncReaderWriterLock GetLocker(string objectId)
        {
            // add guid for any non objectId locks
            objectId ??= Guid.NewGuid().ToString();
            // string.GetHashCode is randomized per process, so slots stay stable only within one
            // process run.
            var hash = objectId.GetHashCode();
            return GetLocker((long?)hash);
        }

        public IDisposable EnterWriteLock(long? objectId)
        {
            var locker = GetLocker(objectId);
            // Blocks until the writer lock is acquired; the lock is released when the returned
            // handle is disposed.
            return locker.WriterLock();
        }

        public IDisposable EnterWriteLock(string objectId)
        {
            var locker = GetLocker(objectId);
            return locker.WriterLock();
        }

        public Task<IDisposable> EnterWriteLockAsync(long? objectId)
        {
            var locker = GetLocker(objectId);
            return locker.WriterLockAsync();
        }

        public Task<IDisposable> EnterWriteLockAsync(string objectId)
        {
            var locker = GetLocker(objectId);
            return locker.WriterLockAsync();
        }

        public IDisposable EnterReadLock(long? objectId)
        {
            var locker = GetLocker(objectId);
            return locker.ReaderLock();
        }

        public IDisposable EnterReadLock(string objectId)
        {
            var locker = GetLocker(objectId);
            return locker.ReaderLock();
        }

        public Task<IDisposable> EnterReadLockAsync(long? objectId)
        {
            var locker = GetLocker(objectId);
            return locker.ReaderLockAsync();
        }

        public Task<IDisposable> EnterReadLockAsync(string objectId)
        {
            var locker = GetLocker(objectId);
            return locker.ReaderLockAsync();
        }
    }
}
