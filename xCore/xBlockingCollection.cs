/*
 * Runs queued ITask work items on a small pool of long-lived worker loops that drain a shared
 * BlockingCollection. Add counts each item as not yet started and may start an extra worker once
 * the backlog grows large; each worker takes items, registers a completion source for the item it
 * is running, and reports failures to Slack without stopping. CompleteAllTasks lets a caller wait,
 * within a time budget, first for the queue to empty and then for the registered in-flight items
 * to finish, warning about any left over. CountTasksNotStarted and TaskCompletions are shared by
 * all workers and updated with thread-safe operations.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using NLog;

namespace xCore
{
    public class xBlockingCollection
    {
        private List<Task> Threads = new List<Task>();

        /// <summary>
        /// One entry per item being executed right now, keyed per run; CompleteAllTasks waits on
        /// these.
        /// </summary>
        private ConcurrentDictionary<string, TaskCompletionSource<bool>> TaskCompletions =
            new ConcurrentDictionary<string, TaskCompletionSource<bool>>();

        /// <summary>
        /// Raised on Add and lowered when a worker takes the item, so it counts queued items not
        /// yet picked up.
        /// </summary>
        private int CountTasksNotStarted;

        private int DefaultConcurrentThreads;
        private int MaxConcurrentThreads;

        private BlockingCollection<ITask> BC;
        private string BCIdentifier;

        /// <summary>
        /// One worker at start, at most three.
        /// </summary>
        public xBlockingCollection(string bcIdentifier) : this(bcIdentifier, 1, 3)
        {
        }

        public xBlockingCollection(string bcIdentifier, int defaultConcurrentThreads, int maxConcurrentThreads)
        {
            try
            {
                modLogger.Logger.Log("Enter");

                BC = new BlockingCollection<ITask>();

                BCIdentifier = bcIdentifier;

                Threads = new List<Task>();

                this.DefaultConcurrentThreads = defaultConcurrentThreads;
                this.MaxConcurrentThreads = maxConcurrentThreads;

                // Starts the initial workers; further ones are added only by CheckCount.
                for (int index = 1; index <= defaultConcurrentThreads; index++)
                {
                    modBlockingCollection.StartTask(Run, Threads);
                }
            }
            catch (Exception e)
            {
                throw modLogger.Logger.LogException_LogOnly(e);
            }
        }

        public void Add(ITask task)
        {
            // Raised before the item is queued so a worker that takes it at once cannot drive the
            // count below zero.
            Interlocked.Increment(ref CountTasksNotStarted);
            BC.Add(task);
            CheckCount();
        }

        public int Count()
        {
            return BC.Count;
        }

        [DebuggerStepThrough]
        private void Run()
        {
            while (true)
            {
                try
                {
                    ITask task = null;
                    // The 10-second timeout lets the loop wake periodically even when nothing is
                    // queued.
                    if (BC.TryTake(out task, 10000))
                    {
                        // Collection name, worker thread id and tick time together keep keys of
                        // concurrent workers apart.
                        string taskCompletionSourceIdentifier = $"{BCIdentifier}_{Environment.CurrentManagedThreadId}_{DateTime.UtcNow.Ticks}";
                        TaskCompletions.TryAdd(taskCompletionSourceIdentifier, new TaskCompletionSource<bool>());
                        Interlocked.Decrement(ref CountTasksNotStarted);
                        try
                        {
                            task.DoTask();
                        }
                        finally
                        {
                            // In finally so the completion is signalled and the entry removed even
                            // when DoTask throws; otherwise CompleteAllTasks would wait on it
                            // until its budget ran out.
                            TaskCompletions[taskCompletionSourceIdentifier].SetResult(true);
                            TaskCompletionSource<bool> tempTaskCompletionSourceIdentifierResult = null;
                            TaskCompletions.TryRemove(taskCompletionSourceIdentifier, out tempTaskCompletionSourceIdentifierResult);
                        }
                    }
                }
                catch (ThreadAbortException e)
                {
                    try
                    {
                        xSlack.TrySendMessage(xCore.Slack.Slack.BCHook, $"{BCIdentifier} Blocking Collection Error", $"Exiting (ThreadAbortException): {e.Message}", null);
                        break;
                    }
                    catch (Exception)
                    {
                        // Don't want exceptions while exception logging to stop us from breaking out of the loop here
                    }
                }
                catch (Exception e) // In Case the task is waiting on something
                {
                    try
                    {
                        xSlack.TrySendMessage(xCore.Slack.Slack.BCHook, $"{BCIdentifier} Blocking Collection Error", $"{e.Message}", null);
                    }
                    catch (Exception)
                    {
                        // Don't want exceptions while exception logging to stop us from breaking out of the loop here
                    }
                    // Any other failure is reported and the worker moves on to the next item, so
                    // one failing task does not end the worker.
                    continue;
                }
            }
        }

        public void CompleteAllTasks(int maxSecondsToWait)
        {
            DateTime startTIme = solvodexCore.NowLambda();

            // Polls every 10 ms until the queue is empty or the budget in seconds is used up.
            while (BC.Count > 0 && DateAndTime.DateDiff(DateInterval.Second, startTIme, solvodexCore.NowLambda()) < maxSecondsToWait)
            {
                Thread.Sleep(10);
            }

            if (CountTasksNotStarted > 0)
            {
                // A short second look gives a worker that has just taken an item time to lower the
                // counter before a warning is raised.
                Thread.Sleep(10);
                if (CountTasksNotStarted > 0)
                {
                    string message = $"After waiting, still found {CountTasksNotStarted} tasks not started. Continuing to wait for already running tasks... ";
                    var hook = xCore.Slack.Slack.BCHook;
                    if (hook != null)
                    {
                        xSlack.TrySendMessage(hook, $"{BCIdentifier} Blocking Collection Alert", message, null);
                    }
                    modLogger.Logger.Log(message, LogLevel.Warn);
                }
            }

            // What is left of the budget goes to waiting for running items: with 30 seconds
            // allowed and 12 spent, the wait is up to 18000 ms.
            long remainingSeconds = maxSecondsToWait - DateAndTime.DateDiff(DateInterval.Second, startTIme, solvodexCore.NowLambda());

            if (remainingSeconds > 0)
            {
                Task.WaitAll(TaskCompletions.Values.Select(cs => cs.Task).ToArray(), solvodexCore.NzInt(remainingSeconds * 1000, 0));
            }

            var completionTasks = TaskCompletions.Values.Select(cs => cs.Task);
            // Entries are removed as items finish, so this counts items still running at this
            // point.
            int finalRemainingCompletionTasksCount = completionTasks.Where(t => !t.IsCompleted).Count();

            if (BC.Count > 0 || finalRemainingCompletionTasksCount > 0)
            {
                string message = $"Unable to complete [{BC.Count + finalRemainingCompletionTasksCount}] task(s)";
                var hook = xCore.Slack.Slack.BCHook;
                if (hook != null)
                {
                    xSlack.TrySendMessage(hook, $"{BCIdentifier} Blocking Collection Alert", message, null);
                }
                modLogger.Logger.Log(message, LogLevel.Warn);
            }
        }

        private void CheckCount()
        {
            int count = BC.Count;
            // The threshold rises 10000 per worker and only exact multiples of 10000 trigger: with
            // one worker it fires at 50000, 60000 and so on; with two, from 60000.
            if (count >= (40000 + (10000 * Threads.Count)) && count % 10000 == 0)
            {
                // Below the maximum a new worker is started and reported; at the maximum only an
                // alert with the count is sent.
                if (Threads.Count < MaxConcurrentThreads)
                {
                    int oldThreadCount = Threads.Count;
                    modBlockingCollection.StartTask(Run, Threads);
                    var hook = xCore.Slack.Slack.BCHook;
                    if (hook != null)
                    {
                        xSlack.TrySendMessage(hook, $"{BCIdentifier} Blocking Collection Alert", $"Items: {count}  Threads: {oldThreadCount}  Starting new thread...", null);
                    }
                }
                else
                {
                    var hook = xCore.Slack.Slack.BCHook;
                    if (hook != null)
                    {
                        xSlack.TrySendMessage(hook, $"{BCIdentifier} Blocking Collection Alert", $"Items: {count}  Threads: {Threads.Count}", null);
                    }
                }
            }
        }
    }
}
