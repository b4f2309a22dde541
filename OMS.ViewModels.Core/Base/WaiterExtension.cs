/*
 * Adds extension methods that turn a busy indicator on before awaiting a task and off afterwards,
 * whether the task completes or throws.
 */
using System;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Base
{
    public static class WaiterExtension
    {
        public static async Task ShowLoading(this Task task, Action<bool> spinnerAction)
        {
            try
            {
                // Called inside the try block, so if this call throws, the finally block still
                // calls spinnerAction(false).
                spinnerAction(true);
                
                await task;
            }
            finally
            {
                spinnerAction(false);
            }
        }
        
        
        public static async Task<T> ShowLoading<T>(this Task<T> task, Action<bool> spinnerAction)
        {
            try
            {
                spinnerAction(true);
                
                // Same pattern as the method above, but returns the task's result after the
                // indicator is switched off in the finally block.
                return await task;
            }
            finally
            {
                spinnerAction(false);
            }
            
            
        }
        
    }
}
