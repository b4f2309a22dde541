/*
 * A background loop, started by the constructor, owns every read of one pipe instance and reuses
 * that instance for each client by disconnecting it once the client leaves. Sends run on the
 * caller's thread and pass through a semaphore, so two senders never interleave their frames. One
 * cancellation source stops both the loop and any waiting or running send, and connection state is
 * a volatile flag checked together with the pipe's own state. Both events are raised on the loop's
 * thread-pool thread.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OMS.Shared.Common.Helpers.Interfaces;
using OMS.Shared.Common.Models.Pipe;

namespace OMS.Shared.Common.Helpers.PipeDataComunitation
{
    /// <summary>
    /// Named-pipe server for one client at a time. It waits for a client, raises
    /// <see cref="GotConnectionEvent"/>, then raises <see cref="ReadDataEvent"/> for every message the
    /// client writes. When the client goes away it waits for the next one until disposed.
    /// Messages in both directions are framed as in <see cref="StreamString"/> (4-byte length, then
    /// UTF-8); commands are sent as the JSON of <see cref="PipeCommandMessage"/>.
    /// </summary>
    public class ServerPipe : IPipeSender, IDisposable
    {
        private readonly string _name;
        private readonly LoggerFactory _loggerFactory;
        private readonly NamedPipeServerStream _pipe;
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Allows one writer at a time, so one message's length header and payload stay next to
        /// each other in the stream.
        /// </summary>
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Written by the loop thread and read by senders on other threads.
        /// </summary>
        private volatile bool _isConnected;

        public ServerPipe(string name, LoggerFactory loggerFactory)
        {
            _name = name;
            _loggerFactory = loggerFactory;
            // At most one server instance with this name can exist. The asynchronous option lets
            // the cancellable waits and reads run without blocking a thread.
            _pipe = new NamedPipeServerStream(name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            // The loop starts at once, so an event can fire before the caller has subscribed to
            // it.
            Task.Run(() => RunAsync(_cts.Token));
        }

        public event EventHandler<PipeEventArgs> ReadDataEvent;

        public event EventHandler GotConnectionEvent;

        /// <summary>
        /// True only while the loop holds a client and the pipe itself is still connected, so a
        /// pipe the client dropped reads as disconnected before the loop notices.
        /// </summary>
        public bool IsConnected => _isConnected && _pipe.IsConnected;

        public async Task SendCommandAsync(PipeCommandMessage pCmd)
        {
            var payload = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(pCmd));

            // Waits while another send is writing, and throws OperationCanceledException once the
            // server is disposed.
            await _writeLock.WaitAsync(_cts.Token);
            try
            {
                // The header is the payload length in BitConverter's machine byte order. For
                // example, a 20-byte JSON goes out as 4 length bytes followed by 20 payload bytes.
                await _pipe.WriteAsync(BitConverter.GetBytes(payload.Length), 0, sizeof(int), _cts.Token);
                await _pipe.WriteAsync(payload, 0, payload.Length, _cts.Token);
                await _pipe.FlushAsync(_cts.Token);
            }
            finally
            {
                _writeLock.Release();
            }
        }

        private async Task RunAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await _pipe.WaitForConnectionAsync(token);
                    _isConnected = true;
                    // Raised before the first read, so a handler can already send a command to the
                    // new client.
                    GotConnectionEvent?.Invoke(this, EventArgs.Empty);

                    while (!token.IsCancellationRequested)
                    {
                        var data = await ReadMessageAsync(token);
                        // Null means the client closed its end, which ends this client's session.
                        if (data == null)
                        {
                            break;
                        }

                        ReadDataEvent?.Invoke(this, new PipeEventArgs(data));
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    _loggerFactory?.Logger.Error(ex, $"Pipe {_name} failed.");
                }

                _isConnected = false;

                if (token.IsCancellationRequested)
                {
                    break;
                }

                // The instance has to be disconnected before WaitForConnectionAsync can accept a
                // new client on it.
                try
                {
                    if (_pipe.IsConnected)
                    {
                        _pipe.Disconnect();
                    }
                }
                catch (Exception ex)
                {
                    _loggerFactory?.Logger.Error(ex, $"Pipe {_name} could not disconnect.");
                }
            }

            _isConnected = false;
        }

        /// <summary>
        /// Reads one framed message; null when the client closed its end.
        /// </summary>
        private async Task<byte[]> ReadMessageAsync(CancellationToken token)
        {
            var header = new byte[sizeof(int)];
            if (!await ReadExactAsync(header, token))
            {
                return null;
            }

            var length = BitConverter.ToInt32(header, 0);
            if (length < 0)
            {
                throw new InvalidDataException($"Pipe {_name} received a negative message length.");
            }

            // A zero length gives an empty array, which is still passed on as a message, unlike
            // null.
            var data = new byte[length];
            if (!await ReadExactAsync(data, token))
            {
                return null;
            }

            return data;
        }

        private async Task<bool> ReadExactAsync(byte[] buffer, CancellationToken token)
        {
            var offset = 0;
            while (offset < buffer.Length)
            {
                var read = await _pipe.ReadAsync(buffer, offset, buffer.Length - offset, token);
                // Zero bytes read means end of stream, so a frame cut off midway is treated the
                // same as a clean close.
                if (read == 0)
                {
                    return false;
                }

                offset += read;
            }

            return true;
        }

        public void Dispose()
        {
            _isConnected = false;
            // Cancellation is signalled before the pipe is closed, so the loop leaves through its
            // cancel or disposed handlers instead of logging an error.
            _cts.Cancel();
            _pipe.Dispose();
            _writeLock.Dispose();
            _cts.Dispose();
        }
    }
}
