/*
 * Template-method bases for asynchronous commands, one taking a model and one taking none.
 * ExecuteAsync awaits the overridable guard and, only when it yields true, awaits the overridable
 * body. Neither hook is abstract, so a subclass that overrides nothing gets default(TResult) from
 * a passing guard.
 */
using System.Threading.Tasks;

namespace OMS.Managers.Core
{
	public abstract class AsyncCommandBase<T, TResult> : IAsyncCommand<T, TResult>
	{
		public async Task<TResult> ExecuteAsync(T model)
		{
			if (!await CanExecuteAsync(model))
			{
				// A refused guard looks the same to the caller as a body that returned default,
				// such as null or false.
				return default;
			}

			return await ExecuteInternalAsync(model);
		}

		protected Task<bool> CanExecuteAsync(T model)
		{
			return CanExecuteInternalAsync(model);
		}

		protected virtual Task<bool> CanExecuteInternalAsync(T model)
		{
			return Task.FromResult(true);
		}

		protected virtual Task<TResult> ExecuteInternalAsync(T model)
		{
			return Task.FromResult<TResult>(default);
		}
	}

	public abstract class AsyncCommandBase<TResult> : IAsyncCommand<TResult>
	{
		public async Task<TResult> ExecuteAsync()
		{
			if (!await CanExecuteAsync())
			{
				return default;
			}

			return await ExecuteInternalAsync();
		}

		protected Task<bool> CanExecuteAsync()
		{
			return CanExecuteInternalAsync();
		}

		protected virtual Task<bool> CanExecuteInternalAsync()
		{
			return Task.FromResult(true);
		}

		protected virtual Task<TResult> ExecuteInternalAsync()
		{
			return Task.FromResult<TResult>(default);
		}
	}
}
