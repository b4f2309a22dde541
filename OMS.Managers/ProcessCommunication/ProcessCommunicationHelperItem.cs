/*
 * Runs one child process and talks to it over a ServerPipe created with Name, sending commands as
 * PipeCommandMessage objects with a JSON model. Every send first goes through CheckConnection,
 * which creates the pipe once, restarts the process if the pipe has dropped, and waits for the
 * process to connect. A request that needs an answer attaches a read handler and completes a
 * TaskCompletionSource with the first data read. It then turns that text into the result type.
 * Dispose kills the process and disposes the pipe.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.PipeDataComunitation;
using OMS.Shared.Common.Models.Pipe;

namespace OMS.Managers.ProcessCommunication {
	public class ProcessCommunicationHelperItem : IDisposable {
		private Process _process;
		private ServerPipe _serverPipe;
		private TaskCompletionSource<string> _tcs;
		private TaskCompletionSource _connectionTcs;
		private readonly LoggerFactory _loggerFactory;

		public ProcessCommunicationHelperItem(string name, string processName, LoggerFactory loggerFactory) {
			Name = name;
			ProcessName = processName;
			_loggerFactory = loggerFactory;
		}

		public string Name { get; }
		public string ProcessName { get; }

		public async Task<TResult> SendMessageWithResponse<T, TResult>(string command, T model = null) where T : class where TResult : class {
			await CheckConnection();

			var message = new PipeCommandMessage { Command = command };

			if (model != null) {
				message.JsonModel = JsonConvert.SerializeObject(model);
			}

			// A fresh completion source for each call; OnServerPipeRead completes it with the
			// first data that arrives while the handler is attached.
			_tcs = new TaskCompletionSource<string>();

			_serverPipe.ReadDataEvent += OnServerPipeRead;
			string stringResult;
			try {
				await _serverPipe.SendCommandAsync(message);
				stringResult = await _tcs.Task;
			}
			finally {
				// Detached in finally, so a failed send does not leave the handler attached.
				_serverPipe.ReadDataEvent -= OnServerPipeRead;
			}

			// Empty text, or any reply whose Command is not "Response" or whose JsonModel is
			// empty, gives null.
			if (!string.IsNullOrEmpty(stringResult)) {
				var result = JsonConvert.DeserializeObject<PipeCommandMessage>(stringResult);
				if (result.Command == "Response" && !string.IsNullOrEmpty(result.JsonModel)) {
					return JsonConvert.DeserializeObject<TResult>(result.JsonModel);
				}
			}
			return default;
		}

		public async Task SendMessage<T>(string command, T model) {
			await CheckConnection();

			var message = new PipeCommandMessage { Command = command };

			if (model != null) {
				message.JsonModel = JsonConvert.SerializeObject(model);
			}

			await _serverPipe.SendCommandAsync(message);
		}

		private void OnServerPipeRead(object sender, PipeEventArgs e) {
			// Bytes are decoded with Encoding.Default, and reads that arrive after the request is
			// already completed are ignored.
			var result = Encoding.Default.GetString(e.Data);

			if (!_tcs.Task.IsCompleted) {
				_tcs.SetResult(result);
			}
		}

		private async Task CheckConnection() {
			if (_serverPipe == null) {
				_serverPipe = new ServerPipe(Name, _loggerFactory);
				// Attached once for the life of the pipe; it completes whichever connection source
				// is current.
				_serverPipe.GotConnectionEvent += (sender, args) => { _connectionTcs?.TrySetResult(); };
			}
			else if (!_serverPipe.IsConnected && _process != null) {
				KillProcess();
			}

			var connectionTcs = new TaskCompletionSource();
			_connectionTcs = connectionTcs;

			if (_process == null) {
				RunProcess();
			}

			if (!_serverPipe.IsConnected) {
				await connectionTcs.Task;
			}
		}

		public void Dispose() {
			KillProcess();
			_serverPipe?.Dispose();
		}

		private void RunProcess() {
			_process = new Process();
			_process.StartInfo.FileName = ProcessName;
			_process.StartInfo.UseShellExecute = false;
			// The child gets Name as its only argument, the same string the pipe was created with.
			_process.StartInfo.Arguments = Name;
			_process.StartInfo.CreateNoWindow = true;
			_process.Start();
		}

		private void KillProcess() {
			if (_process == null) return;

			try {
				_process.Kill();
			}
			catch (Exception ex) {
				Console.WriteLine(ex);
			}

			_process.Dispose();
			// Cleared so that the next CheckConnection starts a new process.
			_process = null;
		}
	}
}
