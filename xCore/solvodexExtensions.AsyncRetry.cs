/*
 * Static helpers for several jobs: reading a field's DefaultValueAttribute and detecting Nullable
 * types, waiting for the first task in a set to succeed, turning strings and streams into byte
 * arrays or in-memory copies, flattening inner exception messages, running async work with
 * retries, and splitting lists into chunks. The retry overloads log entry, each attempt, each
 * failure and exit through modLogger.Logger. They pause for retryWaitMs milliseconds between
 * attempts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace xCore
{
    public static partial class solvodexExtensions
    {
        public static object GetDefaultValueAttribute(FieldInfo field)
        {
            // FirstOrDefault followed by ?. yields null when the field has no
            // DefaultValueAttribute, so a missing attribute and an explicit null default look the
            // same.
            return field.GetCustomAttributes<DefaultValueAttribute>().FirstOrDefault()?.Value;
        }

        // Waits for the first task to complete successfully and returns it
        public static async Task<Task> WhenAnySuccessfulAsync(IEnumerable<Task> tasks)
        {
            // The input is copied so completed tasks can be removed without touching the caller's
            // sequence; an empty input skips the loop and returns null.
            var remaining = new List<Task>(tasks);
            while (remaining.Count > 0)
            {
                // Task.WhenAny does not throw for a faulted or canceled task; it returns that
                // task, so its state is checked below.
                Task finished = await Task.WhenAny(remaining).ConfigureAwait(false);
                remaining.Remove(finished);
                // A failed task is dropped and the wait resumes on the rest; for example, if A
                // faults and then B succeeds, the first pass removes A and the second returns B.
                if (finished.IsFaulted || finished.IsCanceled)
                {
                    if (remaining.Count > 0)
                    {
                        continue;
                    }

                    // Null tells the caller that every task failed or was canceled.
                    return null;
                }

                return finished.IsFaulted || finished.IsCanceled ? null : finished;
            }

            return null;
        }

        // Waits for the first task to complete successfully and returns its result
        public static async Task<T> WhenAnySuccessfulAsync<T>(IEnumerable<Task<T>> tasks)
        {
            // This follows the non-generic overload but returns the result, so default(T) from an
            // all-failed or empty set looks the same as a task that succeeded with default(T).
            var remaining = new List<Task<T>>(tasks);
            while (remaining.Count > 0)
            {
                var finished = await Task.WhenAny(remaining).ConfigureAwait(false);
                remaining.Remove(finished);
                if (finished.IsFaulted || finished.IsCanceled)
                {
                    if (remaining.Count > 0)
                    {
                        continue;
                    }

                    return default;
                }

                // Reading Result does not block here because the task has already completed.
                return finished.IsFaulted || finished.IsCanceled ? default : finished.Result;
            }

            return default;
        }

        public static bool IsNullable(Type type)
        {
            // This matches only Nullable<>: typeof(int?) gives true, while typeof(string) and
            // typeof(int) give false.
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        public static Stream AsStream(this string input)
        {
            // The new MemoryStream starts at position 0, ready for reading.
            return new MemoryStream(GetBytes(input, null));
        }

        public static byte[] LoadStreamAsBytes(Stream input)
        {
            if (input is MemoryStream)
            {
                var ms = input as MemoryStream;
                // MemoryStream.ToArray returns the whole buffer regardless of Position, while
                // other streams are copied only from their current position to the end.
                return ms.ToArray();
            }
            else
            {
                using (var ms = new MemoryStream())
                {
                    input.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        public static Stream CopyStream(Stream srcStream)
        {
            if (srcStream == null)
            {
                return null;
            }
            else
            {
                try
                {
                    var tmpStream = new MemoryStream();
                    // The source is rewound so the whole content is copied, which requires a
                    // seekable stream; the copy is rewound for reading, and the finally block
                    // rewinds the source even if copying throws.
                    srcStream.Position = 0L;
                    srcStream.CopyTo(tmpStream);
                    tmpStream.Position = 0L;
                    return tmpStream;
                }
                finally
                {
                    srcStream.Position = 0L;
                }
            }
        }

        public static IEnumerable<string> ListInnerExceptionMessages(Exception ex)
        {
            // The walk starts at the inner exception, so the message of ex itself is never
            // returned.
            var current = ex.InnerException;
            while (current != null)
            {
                yield return current.Message;
                var aggregate = current as AggregateException;
                if (aggregate != null)
                {
                    // Each member of an AggregateException yields its own message, and the
                    // recursive call then yields its nested inner messages.
                    foreach (var inner in aggregate.InnerExceptions)
                    {
                        yield return inner.Message;
                        foreach (var message in ListInnerExceptionMessages(inner))
                        {
                            yield return message;
                        }
                    }
                }

                // AggregateException.InnerException is the first entry of InnerExceptions, which
                // the recursion above has already walked, so the loop stops there rather than
                // yield it twice; when aggregate is null, the comparison is false and the walk
                // continues down the chain.
                if (current.InnerException?.Equals(aggregate?.InnerExceptions.FirstOrDefault()) ?? false)
                {
                    current = null;
                }
                else
                {
                    current = current.InnerException;
                }
            }
        }

        /// <summary>
        /// The action runs at most retryCount times and stops at the first success; with the
        /// defaults, that is three attempts with 300 ms pauses after attempts 1 and 2. A final
        /// failure is swallowed unless rethrow is set, and a retryCount of 0 or less never runs the
        /// action.
        /// </summary>
        public static async Task ExecuteWithRetry(Func<Task> action, int retryCount = 3, int retryWaitMs = 300, bool rethrow = false)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ExecuteWithRetryAsync");
                int loopTo1 = retryCount;
                for (int i = 1, loopTo = loopTo1; i <= loopTo; i++)
                {
                    try
                    {
                        modLogger.Logger.Log(string.Format("Attempt {0}...", i), "ExecuteWithRetryAsync");
                        await action().ConfigureAwait(false);
                        break;
                    }
                    catch (Exception ex)
                    {
                        modLogger.Logger.LogException_LogOnly(ex, "ExecuteWithRetryAsync");
                        if (i < retryCount)
                        {
                            // No pause follows the last attempt, since the branch needs i <
                            // retryCount.
                            Thread.Sleep(retryWaitMs);
                        }
                        else if (rethrow)
                        {
                            throw;
                        }
                    }
                }
            }

            finally
            {
                modLogger.Logger.Log("Exit", "ExecuteWithRetryAsync");
            }
        }

        public static async Task<T> ExecuteWithRetry<T>(Func<Task<T>> action, int retryCount = 3, int retryWaitMs = 300, bool rethrow = false)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ExecuteWithRetryAsync");
                int loopTo1 = retryCount;
                for (int i = 1, loopTo = loopTo1; i <= loopTo; i++)
                {
                    try
                    {
                        modLogger.Logger.Log(string.Format("Attempt {0}...", i), "ExecuteWithRetryAsync");
                        // Returning inside the try skips the remaining attempts while the finally
                        // block still logs the exit.
                        return await action().ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        modLogger.Logger.LogException_LogOnly(ex, "ExecuteWithRetryAsync");
                        if (i < retryCount)
                        {
                            Thread.Sleep(retryWaitMs);
                        }
                        else if (rethrow)
                        {
                            throw;
                        }
                    }
                }

                // This is reached when every attempt failed and rethrow is false, or when
                // retryCount is 0 or less.
                return default;
            }

            finally
            {
                modLogger.Logger.Log("Exit", "ExecuteWithRetryAsync");
            }
        }

        /// <summary>
        /// Retries the function if the retry predicate returns true and the iteration is less than the count specified. why? Idempotent methods can be called repeatedly without causing unexpected behaviors in the system. Both file APIs and database methods are commonly idempotent as long as the underlying operation is idempotent.
        /// </summary>
        public static async Task<T> ExecuteWithRetry<T>(Func<Task<T>> action, Func<Exception, bool> retryPredicate, int retryCount = 3, int retryWaitMs = 300)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ExecuteWithRetryAsync");
                int loopTo1 = retryCount;
                for (int i = 1, loopTo = loopTo1; i <= loopTo; i++)
                {
                    try
                    {
                        modLogger.Logger.Log(string.Format("Attempt {0}...", i), "ExecuteWithRetryAsync");
                        return await action().ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        modLogger.Logger.LogException_LogOnly(ex, "ExecuteWithRetryAsync");
                        // The exception propagates at once when the predicate rejects it or on the
                        // last attempt; with retryCount 3 and retryable errors, attempts 1 and 2
                        // each pause and attempt 3 rethrows.
                        if ((!retryPredicate(ex)) || i >= retryCount)
                        {
                            throw;
                        }

                        Thread.Sleep(retryWaitMs);
                    }
                }

                // This is reached only when retryCount is 0 or less, since each attempt either
                // returns, rethrows or retries.
                throw new Exception("Error processing");
            }
            catch (Exception ex)
            {
                // Exceptions leaving the loop were already logged by the inner catch, so they are
                // logged twice before being rethrown.
                modLogger.Logger.LogException_LogOnly(ex, "ExecuteWithRetryAsync");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ExecuteWithRetryAsync");
            }
        }

        /// <summary>
        /// Used for writing the data to chunks for faster delivery to a browser
        /// </summary>
        [DebuggerHidden()]
        public static IEnumerable<List<T>> ChunkBy<T>(List<T> list, int chunkSize)
        {
            // The list is walked in steps of chunkSize, and GetRange copies each chunk; 10 items
            // with size 4 give chunks of 4, 4 and 2, and an empty list yields nothing.
            for (int i = 0; i <= list.Count - 1; i += chunkSize)
            {
                yield return list.GetRange(i, Math.Min(chunkSize, list.Count - i));
            }
        }
    }
}
