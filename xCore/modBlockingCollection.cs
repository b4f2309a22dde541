/*
 * Starts an action on a new long-running task and optionally records it in a caller's list,
 * logging entry, exit and errors whenever a logger is set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace xCore
{
    public sealed class modBlockingCollection
    {
        public static bool StartTask(Action method,List<Task> threads = null)
        {
            bool result;
            try
            {
                modLogger.Logger?.Log("Enter","StartTask");
                // LongRunning hints the scheduler to give the task its own thread rather than a
                // pool thread.
                var task = new Task(method, TaskCreationOptions.LongRunning);               
                task.Start();
                threads?.Add(task);   
                // Failure throws, so false is never returned.
                result = true;
            }
            catch (Exception ex)
            {
                modLogger.Logger?.LogException_LogOnly(ex, "StartTask");
                throw;
            }
            finally
            {
                modLogger.Logger?.Log("Exit", "StartTask");
            }

            return result;
        }
    }
}
