/*
 * Keeps one ProcessCommunicationHelperItem for each pair of name and process name and routes every
 * send through it, so repeated calls with the same pair reuse the same child process and pipe.
 * Disposing the helper disposes every item it created.
 */
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common.Helpers;
using System;
using System.Collections.Generic;

namespace OMS.Managers.ProcessCommunication {
	public class ProcessCommunicationHelper : IDisposable {
		private readonly LoggerFactory _loggerFactory;
		private readonly IList<ProcessCommunicationHelperItem> _items = new List<ProcessCommunicationHelperItem>();

		public ProcessCommunicationHelper(LoggerFactory loggerFactory) {
			_loggerFactory = loggerFactory;
		}

		public async Task<TResult> SendMessageWithResponse<T, TResult>(string name, string processName, string command, T model = null) where T : class where TResult : class {
			return await GetCorrectItem(name, processName).SendMessageWithResponse<T, TResult>(command, model);
		}

		public async Task SendMessage<T>(string name, string processName, string command, T model = null) where T : class {
			await GetCorrectItem(name, processName).SendMessage<T>(command, model);
		}

		private ProcessCommunicationHelperItem GetCorrectItem(string name, string processName) {
			// Both strings must be equal, compared ordinally. The first call for a new pair
			// creates its item and caches it, and the item lives until Dispose.
			var item = _items.FirstOrDefault(x => x.Name == name && x.ProcessName == processName);

			if (item == null) {
				item = new ProcessCommunicationHelperItem(name, processName, _loggerFactory);
				_items.Add(item);
			}

			return item;
		}

		public void Dispose() {
			foreach (var item in _items) {
				item.Dispose();
			}
		}
	}
}
