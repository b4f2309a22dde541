/*
 * Defines an exception that carries an HTTP status code, and a delegating handler that enforces a
 * per-request timeout. The handler reads the timeout from xWeb2.GetTimeout(request), falling back
 * to DefaultTimeout. It links that timeout to the caller's token and sends the request down the
 * pipeline. A cancellation the caller did not ask for becomes a TimeoutException, and entry,
 * failures and exit are logged through modLogger.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualBasic;

namespace xCore
{
    public class HttpException : Exception
    {
        private HttpStatusCode _StatusCode;

        /// <summary>
        /// The alternative text built here is the numeric code and its name, e.g. "404 NotFound"
        /// for HttpStatusCode.NotFound.
        /// </summary>
        public HttpException(HttpStatusCode statusCode, string message) :
            base(solvodexCore.Nz(message, $"{(int)statusCode} {statusCode}"))
        {
            this.StatusCode = statusCode;
        }

        /// <summary>
        /// Unlike the other constructor, this one passes the message on as given, with no
        /// status-based text.
        /// </summary>
        public HttpException(HttpStatusCode statusCode, string message, Exception innerException) :
            base(message, innerException)
        {
            this.StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode
        {
            get
            {
                return _StatusCode;
            }
            set
            {
                _StatusCode = value;
            }
        }
    }

    public class TimeoutHandler : DelegatingHandler
    {
        private TimeSpan _DefaultTimeout;

        // Default Constructor
        public TimeoutHandler()
        {
            // 45 seconds applies to any request for which GetTimeout yields null.
            this.DefaultTimeout = TimeSpan.FromSeconds(45.0);
        }

        public TimeSpan DefaultTimeout
        {
            get
            {
                return _DefaultTimeout;
            }
            set
            {
                _DefaultTimeout = value;
            }
        }

        private CancellationTokenSource GetCancellationTokenSource(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            TimeSpan timeout = xWeb2.GetTimeout(request) ?? DefaultTimeout;
            // An infinite timeout needs no timer, so null is returned and the caller's token is
            // used as is; the using block accepts null.
            if (timeout == System.Threading.Timeout.InfiniteTimeSpan)
            {
                return null;
            }

            // The linked source cancels when either the caller's token fires or the timer set by
            // CancelAfter expires.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cts.CancelAfter(timeout);
            return cts;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            modLogger.Logger.Log("Enter TimeoutHandler", "SendAsync");
            try
            {
                using (var cts = GetCancellationTokenSource(request, cancellationToken))
                {
                    try
                    {
                        return await base.SendAsync(request, (cts == null) ? cancellationToken : cts.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation triggered by the user's cancellation token
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw;
                        }

                        // Cancellation triggered by the timeout
                        throw new TimeoutException();
                    }
                }
            }
            catch (Exception ex)
            {
                // Timeouts and other failures are logged here and then rethrown unchanged.
                modLogger.Logger.LogException_LogOnly(ex, "SendAsync");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "SendAsync");
            }
        }
    }

}
