/*
 * Runs a callback synchronously on the WPF application's dispatcher, logging any exception before
 * rethrowing it; when there is no current application the callback is not run.
 */
using System.Windows;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;

namespace OMS.Helpers;

public class DispatchInvoker : IDispatchInvoker
{
    private readonly LoggerFactory _logger;

    public DispatchInvoker(LoggerFactory logger)
    {
        _logger = logger;
    }

    public void Invoke(Action callback)
    {
        try
        {
            Application.Current?.Dispatcher.Invoke(callback);
        }
        catch (Exception ex)
        {
            _logger.Logger.Error(ex);
            throw;
        }
    }
}
